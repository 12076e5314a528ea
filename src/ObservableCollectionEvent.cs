/// <summary>
/// Kinds of change that ObservableList reports through ChangedEventT.
/// </summary>
public enum ObservableCollectionEvent
{
	Add,
	Remove,
	Clear
}

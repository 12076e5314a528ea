/// <summary>
/// An inventory item type that adds a free-text Description field.
/// </summary>
public class InventoryItem : InventoryItemBase
{
	public string Description;
}

/// <summary>
/// Counts one match when the item in args[0] has this name.
/// </summary>
public class TakeObjectCondition : QuestCondition
{
	public string Item;

	public override int Check(object[] args)
	{
		return ((InventoryItemBase)args[0]).name == Item ? -1 : 0;
	}
}

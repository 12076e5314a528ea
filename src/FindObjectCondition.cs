/// <summary>
/// A quest condition that returns -1 when args[2] is the item named Item, otherwise 0.
/// </summary>
public class FindObjectCondition : QuestCondition
{
	public string Item;

	public override int Check(object[] args)
	{
		return ((InventoryItemBase)args[2]).name == Item ? -1 : 0;
	}
}

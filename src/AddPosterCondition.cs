/// <summary>
/// A quest condition: when args[0] is the item named Item, it returns args[1] as progress,
/// otherwise 0.
/// </summary>
public class AddPosterCondition : QuestCondition
{
	public string Item;

	public override int Check(object[] args)
	{
		return ((InventoryItemBase)args[0]).name == Item ? (int)args[1] : 0;
	}
}

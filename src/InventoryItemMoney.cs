/// <summary>
/// An inventory item type that adds an integer Nominal value.
/// </summary>
public class InventoryItemMoney : InventoryItemBase
{
	public int Nominal;
}

/// <summary>
/// An inventory item type with no members beyond those of the base.
/// </summary>
public class InventoryItemFurniture : InventoryItemBase
{
}

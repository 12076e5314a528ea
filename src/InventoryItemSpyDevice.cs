/// <summary>
/// A spy device item, either a camera or a tap, with a level.
/// </summary>
public class InventoryItemSpyDevice : InventoryItemBase
{
	public enum DeviceType
	{
		Camera,
		Tap
	}

	public DeviceType Type;
	public int Level;
}

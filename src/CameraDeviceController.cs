using UnityEngine;

// A place for a spy camera: holds the installed device.
public class CameraDeviceController : MonoBehaviour
{
	InventoryItemSpyDevice m_Device;

	public int CurrentLevel()
	{
		return m_Device == null ? -1 : m_Device.Level;
	}

	public bool SetCamera(InventoryItemSpyDevice device)
	{
		if (device.Type != InventoryItemSpyDevice.DeviceType.Camera)
			return false;
		m_Device = device;
		return true;
	}

	public InventoryItemSpyDevice RemCamera()
	{
		var device = m_Device;
		m_Device = null;
		return device;
	}
}

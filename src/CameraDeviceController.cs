/*
 * A camera spot that holds at most one installed spy device and saves it by asset name, or null
 * when the spot is empty. SetCamera accepts only Camera devices. RemCamera hands the device back
 * and leaves the spot empty, and CurrentLevel reports -1 while the spot is empty.
 */
using System.Collections.Generic;
using UnityEngine;

// A place for a spy camera: holds the installed device.
public class CameraDeviceController : MonoBehaviour, SaveLoadHandler
{
	InventoryItemSpyDevice m_Device;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(m_Device != null ? m_Device.name : null);
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		m_Device = (InventoryItemSpyDevice)InventoryItemBase.FindItem((string)data.Dequeue());
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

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

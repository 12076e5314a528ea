using System;
using UnityEngine;

public class InventoryItemBase : ScriptableObject
{
	public string Name;
	public int Price;
	public Sprite icon;
	public int count = 1;

	// Set by the inventory that holds this entry: it takes the entry out.
	internal Action m_Leave;

	public void RemCount(int n)
	{
		count -= n;
		if (count <= 0 && m_Leave != null)
			m_Leave();
	}

	// Object.name is the key; held copies carry it too.
	public static InventoryItemBase FindItem(string name)
	{
		foreach (InventoryItemBase item in Resources.FindObjectsOfTypeAll<InventoryItemBase>())
		{
			if (item.name == name)
				return item;
		}
		return null;
	}
}

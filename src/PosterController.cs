/*
 * Holds at most one poster item for a wall place and saves it by item name: OnSave enqueues the
 * name, or null when the place is empty, and OnLoad looks the item up by that name.
 */
using System.Collections.Generic;
using UnityEngine;

// A wall place for one poster; the scene may hang one at start.
public class PosterController : MonoBehaviour, SaveLoadHandler
{
	public InventoryItemFurniture m_Poster;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(m_Poster != null ? m_Poster.name : null);
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		m_Poster = (InventoryItemFurniture)InventoryItemBase.FindItem((string)data.Dequeue());
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

	public bool IsEmpty()
	{
		return m_Poster == null;
	}

	public InventoryItemFurniture TakePoster()
	{
		// Returns null when the place is empty.
		var poster = m_Poster;
		m_Poster = null;
		return poster;
	}

	public void AddPoster(InventoryItemFurniture poster)
	{
		m_Poster = poster;
	}
}

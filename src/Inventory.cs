using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Items keyed by Object.name; each entry is the inventory's own copy with its count.
public class Inventory<T> : IEnumerable<T> where T : InventoryItemBase
{
	public event Action<T> ItemAddedEvent;

	public ObservableList<T> sourceList { get; private set; }

	public Inventory()
	{
		sourceList = new ObservableList<T>();
	}

	public void Add(T item, int count = 1)
	{
		T held = Find(item.name);
		if (held != null)
			held.count += count;
		else
			held = Hold(item, count);

		if (ItemAddedEvent != null)
			ItemAddedEvent(held);
	}

	T Hold(T item, int count)
	{
		T held = UnityEngine.Object.Instantiate(item);
		held.name = item.name;
		held.count = count;
		held.m_Leave = () => sourceList.Remove(held);
		sourceList.Add(held);
		return held;
	}

	// notify: nothing listens to removals; the callers' flag is kept as they pass it.
	public void Remove(T item, bool notify = true)
	{
		T held = Find(item.name);
		if (held != null)
			sourceList.Remove(held);
	}

	public void Remove(T item, int count, bool notify)
	{
		Find(item.name).RemCount(count);
	}

	public T Find(string name)
	{
		foreach (T held in sourceList)
		{
			if (held.name == name)
				return held;
		}
		return null;
	}

	public bool Contains(T item)
	{
		return Find(item.name) != null;
	}

	public void Clear()
	{
		sourceList.Clear();
	}

	public void OnSave(Queue<object> data)
	{
		data.Enqueue(sourceList.Count);
		foreach (T held in sourceList)
		{
			data.Enqueue(held.name);
			data.Enqueue(held.count);
		}
	}

	// Loaded entries are held again without ItemAddedEvent: they were added before the save.
	public void OnLoad(Queue<object> data)
	{
		Clear();
		int n = (int)data.Dequeue();
		for (int i = 0; i < n; i++)
		{
			string name = (string)data.Dequeue();
			int count = (int)data.Dequeue();
			Hold((T)InventoryItemBase.FindItem(name), count);
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		return sourceList.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

/*
 * A list wrapper whose changes all go through Insert, RemoveAt or Clear, each raising
 * ChangedEventT after the inner list has changed; reading is by Count, the read-only indexer,
 * IndexOf and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ObservableList<T> : IEnumerable<T>
{
	List<T> m_Items = new List<T>();

	// Raised after each change with the items it concerns.
	public event Action<ObservableCollectionEvent, T[]> ChangedEventT = (e, items) => { };

	public int Count
	{
		get { return m_Items.Count; }
	}

	public T this[int index]
	{
		get { return m_Items[index]; }
	}

	public void Add(T item)
	{
		Insert(m_Items.Count, item);
	}

	public void Insert(int index, T item)
	{
		m_Items.Insert(index, item);
		ChangedEventT(ObservableCollectionEvent.Add, new T[] { item });
	}

	public bool Remove(T item)
	{
		// Only the first equal item is removed; an absent item raises no event.
		int index = m_Items.IndexOf(item);
		if (index == -1)
			return false;
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		T item = m_Items[index];
		m_Items.RemoveAt(index);
		ChangedEventT(ObservableCollectionEvent.Remove, new T[] { item });
	}

	public int IndexOf(T item)
	{
		return m_Items.IndexOf(item);
	}

	public void Clear()
	{
		// Copied before clearing so handlers receive the removed items; an empty list still raises
		// Clear, with an empty array.
		T[] items = m_Items.ToArray();
		m_Items.Clear();
		ChangedEventT(ObservableCollectionEvent.Clear, items);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return m_Items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

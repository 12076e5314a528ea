using System;
using System.Collections.Generic;
using UnityEngine;

public class ListView : MonoBehaviour
{
	// An inactive child: its copies are the rows, created beside it.
	public GameObject m_Template;

	List<GameObject> m_Rows = new List<GameObject>();
	Action m_Unsubscribe;

	public void Clear()
	{
		foreach (GameObject row in m_Rows)
		{
			row.SetActive(false);
			Destroy(row);
		}
		m_Rows.Clear();
	}

	public GameObject CreateItem()
	{
		GameObject row = Instantiate(m_Template, m_Template.transform.parent);
		row.name = m_Template.name;
		row.SetActive(true);
		m_Rows.Add(row);
		return row;
	}

	// Builds a row per item now and again whenever the source changes.
	public void SetDataSource<TView, TItem>(ObservableList<TItem> source, Action<TView, TItem> init)
	{
		if (m_Unsubscribe != null)
			m_Unsubscribe();

		Action<ObservableCollectionEvent, TItem[]> rebuild = (e, items) =>
		{
			Clear();
			foreach (TItem item in source)
				init(CreateItem().GetComponent<TView>(), item);
		};
		source.ChangedEventT += rebuild;
		m_Unsubscribe = () => source.ChangedEventT -= rebuild;
		rebuild(ObservableCollectionEvent.Add, null);
	}
}

using System.Collections.Generic;
using UnityEngine;

// Shows one of its elements at a time; the arrow buttons call Prev() and Next().
public class ValuesList : MonoBehaviour
{
	// An inactive child: its copies are the elements, created beside it.
	public GameObject m_Prefab;

	List<GameObject> m_Values = new List<GameObject>();
	int m_Current;

	public int valuesCount
	{
		get { return m_Values.Count; }
	}

	public GameObject currentObject
	{
		get { return m_Values[m_Current]; }
	}

	public void ClearValues()
	{
		foreach (GameObject value in m_Values)
			Destroy(value);
		m_Values.Clear();
		m_Current = 0;
	}

	public GameObject AddPrefabElement()
	{
		GameObject value = Instantiate(m_Prefab, m_Prefab.transform.parent);
		value.name = m_Prefab.name;
		m_Values.Add(value);
		Select(m_Current);
		return value;
	}

	public void Next()
	{
		Select(m_Current + 1);
	}

	public void Prev()
	{
		Select(m_Current - 1);
	}

	void Select(int index)
	{
		m_Current = Mathf.Clamp(index, 0, m_Values.Count - 1);
		for (int i = 0; i < m_Values.Count; i++)
			m_Values[i].SetActive(i == m_Current);
	}
}

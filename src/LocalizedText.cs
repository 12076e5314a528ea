using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
	// The key; the Text on this object shows LC.T of it.
	public string m_Key;

	public string text
	{
		get { return GetComponent<Text>().text; }
		set
		{
			m_Key = value;
			GetComponent<Text>().text = LC.T(value);
		}
	}

	public string savableText
	{
		get { return m_Key; }
	}

	void Start()
	{
		text = m_Key;
	}
}

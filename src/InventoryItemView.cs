using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemView : MonoBehaviour
{
	public Image m_Icon;
	public Text m_NameText;
	public Text m_CountText;
	public Text m_PriceText;
	public Toggle m_SelectButton;

	public InventoryItemBase item { get; private set; }

	public void Init(InventoryItemBase item)
	{
		this.item = item;
		// Rows are found by PATH: one per item name.
		name = item.name;
		m_Icon.sprite = item.icon;
		m_NameText.text = item.Name;
		m_PriceText.text = item.Price.ToString();
		m_SelectButton.group = SceneGui.instance.GetComponent<ToggleGroup>();
	}

	// The count changes without a change of the list.
	void Update()
	{
		m_CountText.text = item.count.ToString();
	}

	public void PulseImage(Action onComplete)
	{
		StartCoroutine(Pulse(onComplete));
	}

	// Unscaled: it runs in dialogues, while time is paused.
	IEnumerator Pulse(Action onComplete)
	{
		const float duration = 0.5f;
		for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
		{
			m_Icon.transform.localScale = Vector3.one * (1 + 0.3f * Mathf.Sin(t / duration * Mathf.PI));
			yield return null;
		}
		m_Icon.transform.localScale = Vector3.one;
		onComplete();
	}
}

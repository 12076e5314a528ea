using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The player's inventory: InventoryToggle shows m_Panel, whose ListView lists the items.
public class InventoryWindow : BehaviourSingleton<InventoryWindow>
{
	public Toggle InventoryToggle;
	public GameObject m_Panel;
	public ListView m_Items;

	public PropsInventoryWindow CurrentPropsWindow { get; set; }

	bool m_Bound;
	bool m_PriceShown;

	void Start()
	{
		InventoryToggle.onValueChanged.AddListener(Show);
	}

	// Bound on first show: the player's inventory exists only after Player.Start.
	void Show(bool show)
	{
		m_Panel.SetActive(show);
		if (show && !m_Bound)
		{
			m_Bound = true;
			m_Items.SetDataSource<InventoryItemView, InventoryItemBase>(Player.instance.inventory.sourceList, (view, item) =>
			{
				view.Init(item);
				view.m_PriceText.gameObject.SetActive(m_PriceShown);
			});
		}
	}

	public List<InventoryItemView> InventoryItems
	{
		get { return new List<InventoryItemView>(m_Items.GetComponentsInChildren<InventoryItemView>()); }
	}

	public void ShowPrice()
	{
		SetPriceShown(true);
	}

	public void HidePrice()
	{
		SetPriceShown(false);
	}

	// Hidden rows and the template too, so rows shown later agree.
	void SetPriceShown(bool shown)
	{
		m_PriceShown = shown;
		foreach (InventoryItemView view in m_Items.GetComponentsInChildren<InventoryItemView>(true))
			view.m_PriceText.gameObject.SetActive(shown);
	}
}

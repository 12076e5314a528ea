/*
 * One row in an NPC's shop. It prices the item, handles buying, and reports selection and hover to
 * the parent NpcShopWindow for the name and description panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcSaleItemView : MonoBehaviour {
	public Image m_Icon;
	public Image m_ToggleIcon;
	public Text m_PriceText;
	public Toggle m_Toggle;
	public Text m_NameText;
	public Text m_CountText;
	public GameObject m_CountImage;
	private InventoryItemBase m_Item;
	private Npc m_Npc;
	private NpcShopWindow m_Window;
	private bool m_Selected = false;
	private int m_Price;

	public void Init(InventoryItemBase item, Npc npc)
	{
		// Example: Price 10 and PriceCoef 2 give 20. If the item is forbidden by a directive and
		// ForbiddenPriceCoef is 3, they give 60. All the arithmetic is integer.
		int coef = BehaviourSingleton<Directives>.instance.IsItemForbidden(item) ? BalanceSingleton<GameSettings>.instance.ForbiddenPriceCoef : 1;
		m_Price = item.Price * BalanceSingleton<GameSettings>.instance.PriceCoef * coef;
		m_Icon.sprite = item.icon;
		m_ToggleIcon.sprite = item.icon;
		m_PriceText.text = m_Price.ToString();
		m_CountText.text = item.count.ToString();
		m_Item = item;
		m_Npc = npc;

		// The toggle joins the scene GUI's shared ToggleGroup, so only one row stays toggled at a
		// time.
		m_Toggle.group = BehaviourSingleton<SceneGui>.instance.GetComponent<ToggleGroup>();

		m_NameText.text = item.Name;

		// The parent window is cached here, so Init must run before any selection or hover
		// callback.
		m_Window = GetComponentInParent<NpcShopWindow>();
	}

	public void OnBuyClick()
	{
		// A purchase needs funds of at least the price. Otherwise a localized message box is shown
		// and nothing changes.
		if(m_Price <= BehaviourSingleton<Funds>.instance.money)
		{
			BehaviourSingleton<Player>.instance.inventory.Add(m_Item, 1);
			BehaviourSingleton<Funds>.instance.AddNpcSaleMoney(-m_Price);
			InventoryWindow.instance.ShowPrice();
			m_Npc.OnSaleItem(m_Item);
			// Stock goes down one at a time. The last unit removes the item from the NPC's sale
			// list, which the shop list is bound to.
			if (m_Item.count > 1)
				m_Item.count--;
			else
				m_Npc.SaleItems.Remove(m_Item);
		}
		else
		{
			MessageBox.Show("$574");
		}
	}

	/// <summary>
	/// Selecting an already selected row a second time unselects it. Toggles are cleared, the panel
	/// falls back to a hover preview, and the row is marked unselected.
	/// </summary>
	public void OnSelect(bool select)
	{
		m_Window.OnSelect(select ? m_Item : null);

		if (select && m_Selected)
		{
			BehaviourSingleton<SceneGui>.instance.DisableInventoryToggles();
			m_Window.OnSelect(null);
			OnPointerEnter();
			m_Selected = false;
		}
		else
			m_Selected = select;
	}

	public void OnPointerEnter()
	{
		// Hover only previews when nothing is locked in by a click. The brief flag keeps the
		// preview from counting as a selection.
		if (!m_Window.HasSelectedItem)
			m_Window.OnSelect(m_Item, true);
	}

	public void OnPointerExit()
	{
		if (!m_Window.HasSelectedItem)
			m_Window.OnSelect(null);
	}

	/// <summary>
	/// Count is refreshed every frame because buying changes it outside this view.
	/// </summary>
	public void Update()
	{
		m_CountText.text = m_Item.count.ToString();
		m_CountImage.SetActive(m_Item.count > 1);
	}
}

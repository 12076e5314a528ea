/*
 * Shop window for one NPC. Show binds the NPC's sale items to the list through NpcSaleItemView
 * rows and opens the inventory with prices. While the window is open, the NPC is paused every
 * frame. Disabling the window resumes the NPC and hides the inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcShopWindow : MonoBehaviour {	
	public ListView m_Items;
	public Text m_Title;
	
	public Text m_NameText;
	public Text m_Descr;

	public bool HasSelectedItem { get; private set; }

	private Npc m_Npc;

	public Npc npc
	{
		get
		{
			return m_Npc;
		}
	}

	public void Show(Npc npc)
	{
		// The inventory opens alongside the shop, and ShowPrice displays prices there.
		InventoryWindow.instance.InventoryToggle.isOn = true;
		gameObject.SetActive(true);
		GetComponent<CloseableWindow>().AddToStack();
		m_Title.text = npc.GetName();
		m_Items.Clear();
		// Rows are created from the NPC's observable sale list, each initialized with the same
		// NPC.
		m_Items.SetDataSource<NpcSaleItemView, InventoryItemBase>(npc.SaleItems.sourceList, (itemView, item) =>
		{
			itemView.Init(item, npc);
		});
		m_NameText.text = string.Empty;
		m_Descr.text = string.Empty;
		m_Npc = npc;
		InventoryWindow.instance.ShowPrice();
	}

	public void Close()
	{
		gameObject.SetActive(false);
		GetComponent<CloseableWindow>().RemoveFromStack();
		InventoryWindow.instance.HidePrice();
    }
	
	/// <summary>
	/// A null item clears the panel. Any other item type that is not an InventoryItem leaves the
	/// text unchanged.
	/// </summary>
	public void OnSelect(InventoryItemBase item, bool brief = false)
	{
		if (item == null)
		{
			m_NameText.text = string.Empty;
			m_Descr.text = string.Empty; 
		}
		else if (item is InventoryItem)
		{
			var i = item as InventoryItem;
			m_NameText.text = i.Name;
			m_Descr.text = i.Description; 			
		}

		// Only a non-brief call with an item counts as a held selection. Hover previews use brief,
		// so they never block later hovers.
		HasSelectedItem = !brief && item != null;
	}

	private void OnDisable()
	{
		InventoryWindow.instance.InventoryToggle.isOn = false;
		// This relies on Show having set the NPC before the window is disabled.
		m_Npc.Resume();
	}

	private void Update()
	{
		// The NPC is re-paused each frame while the shop is open, in case something resumes it.
		if (!m_Npc.IsPaused())
			m_Npc.Pause();
	}
}

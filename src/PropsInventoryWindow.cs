/*
 * Opens a prop's item list alongside the inventory: Show switches the inventory toggle on,
 * registers this window as InventoryWindow's CurrentPropsWindow, and binds each row to an item
 * whose button hands it to Player.TakeItem; Close unregisters the window.
 */
using UnityEngine;
using UnityEngine.UI;

// The searched prop's items: rows are InventoryItemView with a take Button.
public class PropsInventoryWindow : MonoBehaviour
{
	public ListView m_Items;

	public void Show(SearchableProps props)
	{
		gameObject.SetActive(true);
		InventoryWindow.instance.InventoryToggle.isOn = true;
		InventoryWindow.instance.CurrentPropsWindow = this;
		m_Items.SetDataSource<InventoryItemView, InventoryItemBase>(props.Inventory.sourceList, (view, item) =>
		{
			view.Init(item);
			view.GetComponentInChildren<Button>().onClick.AddListener(() => Take(item));
		});
	}

	public void Close()
	{
		gameObject.SetActive(false);
		InventoryWindow.instance.CurrentPropsWindow = null;
	}

	public void Take(InventoryItemBase item)
	{
		Player.instance.TakeItem(item);
	}
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DossierForbiddenItemView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public Text m_Name;
	public Image m_Icon;

	private DossierItem m_Item;

	public void Init(DossierItem item)
	{
		m_Item = item;
		m_Name.text = item.Item.Name;
		m_Icon.sprite = item.Item.icon;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		DropHandler<DossierItem>.draggingItem = m_Item;
	}

	// Unity starts a drag only on an object that handles IDragHandler.
	public void OnDrag(PointerEventData eventData)
	{
	}

	// A drop handler that took the item has cleared draggingItem: the item leaves the dossier.
	public void OnEndDrag(PointerEventData eventData)
	{
		if (DropHandler<DossierItem>.draggingItem == null)
			BehaviourSingleton<Dossier>.instance.GetDossier(m_Item.Npc).Remove(m_Item);
		DropHandler<DossierItem>.draggingItem = null;
	}
}

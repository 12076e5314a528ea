using UnityEngine;
using UnityEngine.EventSystems;

public abstract class DropHandler<T> : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler
{
	// Set by the drag source on begin drag and cleared on end drag; a taken drop clears it first,
	// so the source can tell.
	public static T draggingItem;

	protected abstract void OnDrop(T item);
	protected abstract bool CanDrop(T item);
	protected abstract void OnDragEnter();
	protected abstract void OnDragExit();

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		if (draggingItem != null)
			OnDragEnter();
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		if (draggingItem != null)
			OnDragExit();
	}

	void IDropHandler.OnDrop(PointerEventData eventData)
	{
		T item = draggingItem;
		if (item == null)
			return;

		OnDragExit();
		if (CanDrop(item))
		{
			draggingItem = default(T);
			OnDrop(item);
		}
	}
}

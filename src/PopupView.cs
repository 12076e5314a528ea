/*
 * Base for popup contents. The Popup controller sends every event to each view, reads the active
 * one's size, and forwards shown and press notifications to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class PopupView : MonoBehaviour {
	public abstract void OnShown();

	public abstract void OnMouseDown();

	public abstract void OnNewEvent(object o);

	public Vector2 size { get { return GetComponent<RectTransform>().sizeDelta;} }
}

/*
 * Shows a plain text popup. The popup controller passes each event to every view, and this view
 * turns itself on only for CommonPopupData, keeping that data's click action for a later mouse
 * press.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CommonPopupData
{
	public string Text;
	public Action ClickAction;
}

public class CommonPopup : PopupView {

	public Text m_Text;
	private Action m_ClickAction;

	public override void OnShown()
	{
		return;
	} 

	public override void OnMouseDown()
	{
		// The click action is optional, so with a null action a press does nothing here.
		if (m_ClickAction != null)
			m_ClickAction();
		return;
	}

	public override void OnNewEvent(object o)
	{
		if (o is CommonPopupData)
		{
			gameObject.SetActive(true);
			var popupData = o as CommonPopupData;
			m_Text.text = popupData.Text;
			m_ClickAction = popupData.ClickAction;
		}
		else
			gameObject.SetActive(false);
		return;
	}
}

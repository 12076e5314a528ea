/*
 * Popup view for a published directive. It turns on only for Directive events, and a press opens
 * the book on its directives page.
 */
using UnityEngine;

public class DirectivePopup : PopupView
{
	private Directive m_Directive;

	public override void OnMouseDown()
	{
		if (m_Directive != null) {
			BehaviourSingleton<Book>.instance.OpenDirectivesPage();
			BehaviourSingleton<Book>.instance.Show(true);				
		}
		return;
	}

	public override void OnNewEvent(object o)
	{
		if (o is Directive) {
			gameObject.SetActive(true);
			m_Directive = o as Directive;
		} else {
			// Clearing the directive makes a later press on this view do nothing.
			m_Directive = null;
			gameObject.SetActive(false);
		}
		return;
	}

	public override void OnShown ()
	{
		return;
	}
}

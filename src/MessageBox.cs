/*
 * Shows a localized message and runs its callback once, on OK.
 */
using System;
using UnityEngine.UI;

public class MessageBox : BehaviourSingleton<MessageBox>
{
	public Text m_Text;

	Action m_OnOk;

	public static void Show(string key, Action onOk = null)
	{
		instance.m_Text.text = LC.T(key);
		instance.m_OnOk = onOk;
		instance.gameObject.SetActive(true);
	}

	public void OnOk()
	{
		gameObject.SetActive(false);
		// Cleared first, so a callback calling Show again keeps its new callback.
		Action onOk = m_OnOk;
		m_OnOk = null;
		if (onOk != null)
			onOk();
	}
}

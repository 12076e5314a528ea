/*
 * Lists every delivered letter, one per line, each time the window opens; the text is not
 * refreshed while the window stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailboxWindow : MonoBehaviour
{
	public Text m_Letters;

	public void Show()
	{
		var text = string.Empty;
		foreach (var letter in BehaviourSingleton<MailboxController>.instance.delivered)
			text += LC.T(letter.Text) + "\n";
		m_Letters.text = text;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}

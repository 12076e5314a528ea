/*
 * Popup view for quest changes. It turns on only for Quest events, shows a title and text that fit
 * the quest's state, and a press opens the book's quests page.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPopup : PopupView
{
	public Text m_NewQuestTitle;
	public Text m_CompleteQuestTitle;
	public Text m_ExpiredQuestTitle;
	public Text m_QuestText;
	public Image m_GiverImage;
	public Toggle m_Toggle;

	private Quest m_Quest;

	public override void OnNewEvent(object o)
	{
		if (o is Quest)
		{
			gameObject.SetActive(true);
			m_Quest = o as Quest;

			// The new title shows for active, unfinished quests, and the complete title for
			// finished ones. In other cases neither title is shown.
			m_NewQuestTitle.gameObject.SetActive(m_Quest.active && !m_Quest.complete);
			m_CompleteQuestTitle.gameObject.SetActive(m_Quest.complete);

			// An empty header falls back to the quest description.
			m_QuestText.text = m_Quest.Header.Length == 0 ? m_Quest.Description : m_Quest.Header;
			// Without a giver, the image keeps whatever sprite it already had.
			if (m_Quest.Giver)
			{
				m_GiverImage.sprite = m_Quest.Giver.Photo;
			}
		}
		else
		{
			m_Quest = null;
			gameObject.SetActive(false);
		}
		return;
	}

	public override void OnShown ()
	{
		return;
	}

	public override void OnMouseDown()
	{
		if (m_Quest != null)
		{
			// The toggle is switched on before the quests page opens.
			m_Toggle.isOn = true;
			BehaviourSingleton<Book>.instance.OpenQuestsPage();
		}
		return;
	}
}

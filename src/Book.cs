/*
 * The book window, with three pages that are each a Text filled with one line per entry. Open
 * shows only the chosen page. Both Show and Open rebuild all three texts from the Directives,
 * QuestManager and ReportChecker singletons, so the pages show their state at that moment.
 */
using UnityEngine.UI;

public class Book : BehaviourSingleton<Book>
{
	// A page each: its Text lists the entries, one a line.
	public Text m_DirectivesPage;
	public Text m_QuestsPage;
	public Text m_ReportResultsPage;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
		Refresh();
	}

	public void OpenDirectivesPage()
	{
		Open(m_DirectivesPage);
	}

	public void OpenQuestsPage()
	{
		Open(m_QuestsPage);
	}

	public void OpenReportResultsPage()
	{
		Open(m_ReportResultsPage);
	}

	private void Open(Text page)
	{
		m_DirectivesPage.gameObject.SetActive(page == m_DirectivesPage);
		m_QuestsPage.gameObject.SetActive(page == m_QuestsPage);
		m_ReportResultsPage.gameObject.SetActive(page == m_ReportResultsPage);
		Refresh();
	}

	private void Refresh()
	{
		var text = string.Empty;
		foreach (var dir in BehaviourSingleton<Directives>.instance.publishedDirectives)
			text += string.Format("{0}. {1} {2}\n", dir.number, Misc.ToString(dir.Date), LC.T(dir.Text));
		m_DirectivesPage.text = text;

		text = string.Empty;
		// Only active quests are listed, marked x when complete; a quest with an empty Header
		// shows its Description instead.
		foreach (var quest in BehaviourSingleton<QuestManager>.instance.m_Quests)
			if (quest.active)
				text += string.Format("[{0}] {1}\n", quest.complete ? "x" : " ", quest.Header.Length == 0 ? quest.Description : quest.Header);
		m_QuestsPage.text = text;

		text = string.Empty;
		var raports = BehaviourSingleton<ReportChecker>.instance.raports;
		// Reports are numbered from 1; for example, the first correct one reads "1. name date: +".
		for (int i = 0; i < raports.Count; i++)
			text += string.Format("{0}. {1} {2}: {3}\n", i + 1, raports[i].npc.GetName(), raports[i].date, raports[i].right ? "+" : "-");
		m_ReportResultsPage.text = text;
	}
}

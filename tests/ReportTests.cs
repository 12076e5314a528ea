using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReportTests : Harness
{
	const string W = "gui/worktable/", R = W + "raport(Clone)/", Drop = "drag " + W + "dossier/list/row#1 " + W + "raport(Clone)";

	// At the worktable with Ivan's dossier (vodka, leaflet) shown, a new report opened.
	static RaportWindow Open()
	{
		Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1", "tap 8 1", "click gui/actions/list/open_worktable", "wait 6",
			"click " + W + "dossier/ivan", "click " + W + "new_report");
		return Get<RaportWindow>(W + "raport(Clone)");
	}

	static string Fill(int apartment = 1) => Run("choose " + R + "npc 1", "choose " + R + "apartment " + apartment, "choose " + R + "directive 1", "choose " + R + "date 1");

	static bool On(string step) => Find(W + "tutorial/" + step).activeSelf;

	// Evidence dragged in, every field chosen, Send files a right report and opens the book at the results page.
	[Fact]
	public void SentReportIsJudgedAndShownInTheBook()
	{
		Open();
		var vodka = Dossier.instance.GetDossier(Get<Npc>("world/apartment_1/ivan"))[0];
		Assert.Equal("", Run(Drop) + Fill() + Run("click " + R + "send"));
		var report = Assert.Single(ReportChecker.instance.raports);
		Assert.Equal(("$ivan", "$department", 0, 1, "01.03.1984", true), (report.npc.GetName(), report.department, report.apartment, report.directive, report.date, report.right));
		Assert.Equal(new[] { vodka }, report.items);
		Assert.Null(Host.Find(W + "raport(Clone)"));
		Assert.True(Find("gui/book/results").activeInHierarchy);
		Assert.Equal("1. $ivan 01.03.1984: +\n", Get<Text>("gui/book/results").text);
		Assert.True(On("result") && !On("report_info") && !On("send"));
	}

	// Title and dropdowns: an unset first option, roomers with evidence only, apartments, directive numbers, each date once.
	[Fact]
	public void DropdownsListChoicesAfterAnUnsetOne()
	{
		Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1");
		Directives.instance.publishedDirectives.Add(new Directive { number = 3, Day = 1 });
		var window = Open();
		Assert.Equal("$589", window.m_Title.text);
		string[] Options(Dropdown d) => d.options.Select(o => o.text).ToArray();
		Assert.Equal(new[] { "-", "$ivan" }, Options(window.m_NpcList));
		Assert.Equal(new[] { "-", "apartment_1", "apartment_2" }, Options(window.m_ApartmentsList));
		Assert.Equal(new[] { "-", "1", "3" }, Options(window.m_DirectivesList));
		Assert.Equal(new[] { "-", "01.03.1984" }, Options(window.m_DatesList));
	}

	// Dragging: outline while a droppable item is over, the same item not twice, drop text hidden; Send needs all fields and evidence.
	[Fact]
	public void EvidenceDropAndSendEnabling()
	{
		var window = Open();
		var vodka = Dossier.instance.GetDossier(Get<Npc>("world/apartment_1/ivan"))[0];
		Fill();
		Assert.False(window.m_SendButton.interactable || On("send"));
		DropHandler<DossierItem>.draggingItem = vodka;
		Run("enter " + W + "raport(Clone)");
		Assert.True(window.m_SelectEffect.enabled);
		Run("exit " + W + "raport(Clone)", Drop);
		Assert.False(window.m_SelectEffect.enabled || window.m_DropText.activeSelf || On("move_evidence"));
		Assert.True(window.m_SendButton.interactable && On("send"));
		DropHandler<DossierItem>.draggingItem = vodka;
		Run("enter " + W + "raport(Clone)", "drag " + R + "items/row#1 " + W + "raport(Clone)");
		Assert.False(window.m_SelectEffect.enabled);
		Assert.Null(Host.Find(R + "items/row#2"));
		Run("choose " + R + "date 0");
		Assert.False(window.m_SendButton.interactable);
	}

	// Reports are kept and counted, wrong ones judged wrong; closing returns the evidence to the dossier.
	[Fact]
	public void WrongReportsCountAndCloseReturnsEvidence()
	{
		Open();
		var dossier = Dossier.instance.GetDossier(Get<Npc>("world/apartment_1/ivan"));
		Run(Drop); Fill(2); Run("click " + R + "send", "click " + W + "new_report", Drop);
		Fill(); Run("click " + R + "send");
		Assert.Equal(2, ReportChecker.instance.reportNumber);
		Assert.Equal("1. $ivan 01.03.1984: -\n2. $ivan 01.03.1984: -\n", Get<Text>("gui/book/results").text);
		Run("click " + W + "new_report", Drop);
		Assert.Single(dossier);
		Run("click " + R + "close");
		Assert.Equal(2, dossier.Count);
		Assert.Null(Host.Find(W + "raport(Clone)"));
	}
}

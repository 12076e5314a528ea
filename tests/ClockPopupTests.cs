using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClockPopupTests : Harness
{
	static TimeManager Start()
	{
		Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 2");
		return TimeManager.instance;
	}

	static bool Shown(string view) => Find("gui/popup/" + view).activeSelf;

	// Day 1 at the start date's start hour, 60 game s per real s times the scale; day end, then day 2 on the next date.
	[Fact]
	public void ClockCountsDaysFromTheStartDate()
	{
		var time = Start();
		string events = "";
		time.DayStartedEvent += d => events += " start" + d;
		time.DayCompleteEvent += d => events += " end" + d;
		Assert.Equal((1, true, new DateTime(1984, 3, 1, 8, 0, 0)), (time.day, time.dayNow, time.GetDate(1)));
		Assert.Equal(time.GetDate(1).Date, time.DateTime.Date);
		var at = time.DateTime;
		Run("wait 10");
		Assert.Equal(602, Math.Round((time.DateTime - at).TotalSeconds));

		Run("click gui/acceleration_toggle", "wait 85");
		Assert.Equal((" end1", 22, false), (events, time.DateTime.Hour, time.dayNow));
		Run("wait 60");
		Assert.Equal((" end1 start2", 2, time.GetDate(2).Date), (events, time.day, time.DateTime.Date));
		Assert.Equal(new DateTime(1984, 3, 2, 8, 0, 0), time.GetDate(2));
		Assert.Equal(2, Directives.instance.publishedDirectives.Count);
	}

	// Pauses nest and restore the scale at the last release; SpeedUp does nothing while paused.
	[Fact]
	public void PauseNestsAndBlocksSpeedUp()
	{
		var time = Start();
		Run("click gui/acceleration_toggle");
		Assert.Equal(10, Time.timeScale);
		Run("click gui/pause_toggle");
		time.Pause(true);
		time.SpeedUp(false);
		var at = time.DateTime;
		Run("wait 1", "click gui/pause_toggle");
		Assert.Equal((true, 0f, at), (time.paused, Time.timeScale, time.DateTime));
		time.Pause(false);
		Assert.Equal((false, 10f), (time.paused, Time.timeScale));
	}

	// GameTime whole hours, minutes, real time; RealTime.gameTime; GameTimer fires once at exactly zero, Stop cancels.
	[Fact]
	public void GameTimeAndTimer()
	{
		var t = new GameTime { seconds = 5430 };
		Assert.Equal((1f, 30f, 90.5f), (t.hours, t.minutes, t.realTime));
		Assert.Equal(120f, new RealTime { seconds = 2 }.gameTime);
		int runs = 0;
		var timer = new GameTimer(1, () => runs++);
		timer.Tick(0.7f);
		Assert.Equal((0, false), (runs, timer.isComplete));
		timer.Tick(0.7f);
		timer.Tick(1);
		Assert.Equal((1, true), (runs, timer.isComplete));
		var stopped = new GameTimer(1, () => runs++);
		stopped.Stop();
		stopped.Tick(1);
		Assert.Equal(1, runs);
	}

	// The day's directive slides in; its click opens the book at the directives page; the mail follows, stays, fades.
	[Fact]
	public void DirectivePopupOpensTheBookThenMailFollows()
	{
		Start();
		Assert.True(Shown("directive"));
		Assert.False(Shown("common"));
		Assert.Equal(-80, Find("gui/popup").transform.localPosition.y);
		Run("click gui/popup/directive", "wait 1.5");
		Assert.Equal((true, false), (Find("gui/book/directives").activeInHierarchy, Find("gui/book/quests").activeSelf));
		Assert.Equal("1. 01.03.1984 $directive_1\n", Get<Text>("gui/book/directives").text);
		Assert.Equal((false, true, "$5163"), (Shown("directive"), Shown("common"), Get<Text>("gui/popup/common/text").text));
		Run("wait 14");
		Assert.Equal(-60, Find("gui/popup").transform.localPosition.y);
		Run("wait 2");
		Assert.Equal(0, Find("gui/popup").transform.localPosition.y);
	}

	// A quest change hides the directive; the quest comes before the earlier mail; its click turns the toggle on and opens the quests page.
	[Fact]
	public void QuestPopupOpensTheQuestsPage()
	{
		Start();
		Run("tap 2 3", "click gui/actions/list/search", "wait 12", "click gui/props/list/wrench/take", "wait 2");
		Assert.Equal((false, true, false), (Shown("directive"), Shown("quest"), Shown("common")));
		Assert.Equal((true, false), (Find("gui/popup/quest/new_title").activeSelf, Find("gui/popup/quest/complete_title").activeSelf));
		Assert.Equal(("$quest_neighbours", "ivan"), (Get<Text>("gui/popup/quest/text").text, Get<Image>("gui/popup/quest/giver").sprite.name));
		Run("click gui/popup/quest", "wait 1.5");
		Assert.True(Get<Toggle>("gui/book_toggle").isOn);
		Assert.Equal((true, false), (Find("gui/book/quests").activeInHierarchy, Find("gui/book/directives").activeSelf));
		Assert.Equal("[ ] $quest_neighbours\n", Get<Text>("gui/book/quests").text);
		Assert.True(Shown("common"));
	}

	// Queued together, a directive comes before a quest; a finished quest shows the complete title and, without header, its description.
	[Fact]
	public void DirectiveBeforeQuestAndCompleteQuest()
	{
		Start();
		var quest = QuestManager.instance.m_Quests[0];
		quest.Header = "";
		quest.Conditions.RemoveRange(0, 2);
		QuestManager.instance.InvokeCondition<GetToInventoryObjectCondition>(InventoryItemBase.FindItem("wrench"));
		TimeManager.instance.DayStartedEvent(2);
		Run("wait 2.5");
		Assert.Equal((true, false), (Shown("directive"), Shown("quest")));
		Run("click gui/popup/directive", "wait 1.5");
		Assert.Equal((false, true, false), (Shown("directive"), Shown("quest"), Shown("common")));
		Assert.Equal((false, true), (Find("gui/popup/quest/new_title").activeSelf, Find("gui/popup/quest/complete_title").activeSelf));
		Assert.Equal("$quest_neighbours_text", Get<Text>("gui/popup/quest/text").text);
	}
}

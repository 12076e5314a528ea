/*
 * Tracks the scene's quests. InvokeCondition passes game events to the matching conditions of
 * active, incomplete quests, marks a quest complete when all its conditions are met, and refreshes
 * the static ActiveQuest header. Save and load walk the quests in list order, so the scene's
 * quests and conditions must match those a save was made with.
 */
using System;
using System.Collections.Generic;

public class QuestManager : BehaviourSingleton<QuestManager>, SaveLoadHandler
{
	public static string ActiveQuest = string.Empty;

	public List<Quest> m_Quests = new List<Quest>();

	public event Action<Quest> QuestChangedEvent;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		// The quests and their conditions are the scene's: each gives its flags and counts in order.
		foreach (var quest in m_Quests)
		{
			data.Enqueue(quest.active);
			data.Enqueue(quest.complete);
			foreach (var condition in quest.Conditions)
				data.Enqueue(condition.Count);
		}
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		foreach (var quest in m_Quests)
		{
			quest.active = (bool)data.Dequeue();
			quest.complete = (bool)data.Dequeue();
			foreach (var condition in quest.Conditions)
				condition.Count = (int)data.Dequeue();
		}
		UpdateActiveQuest();
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

	void Start()
	{
		UpdateActiveQuest();
	}

	public void InvokeCondition<T>(params object[] args) where T : QuestCondition
	{
		foreach (var quest in m_Quests)
		{
			if (!quest.active || quest.complete)
				continue;
			bool changed = false;
			foreach (var condition in quest.Conditions)
			{
				if (!(condition is T) || condition.IsMet)
					continue;
				// For example, a condition with Count 2 reaches 0 after two matches that each give
				// -1, and is then skipped as met.
				int delta = condition.Check(args);
				condition.Count += delta;
				changed |= delta != 0;
			}
			if (!changed)
				continue;
			quest.complete = quest.Conditions.TrueForAll(c => c.IsMet);
			UpdateActiveQuest();
			if (QuestChangedEvent != null)
				QuestChangedEvent(quest);
		}
	}

	private void UpdateActiveQuest()
	{
		// Empty when no quest is both active and incomplete; otherwise the first such quest's
		// header.
		ActiveQuest = string.Empty;
		foreach (var quest in m_Quests)
			if (quest.active && !quest.complete)
			{
				ActiveQuest = quest.Header;
				return;
			}
	}
}

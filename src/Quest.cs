/*
 * A quest's texts, giver, active and complete flags, and the conditions QuestManager counts down.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Quest
{
	public string Header = string.Empty;
	public string Description = string.Empty;
	public NpcData Giver;
	public bool active;
	public bool complete;
	public List<QuestCondition> Conditions = new List<QuestCondition>();
}

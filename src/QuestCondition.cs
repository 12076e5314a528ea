using System;

[Serializable]
public abstract class QuestCondition
{
	// Matches still needed. A match changes it by Check's result: -1, or the ±1 its caller passes
	// (an undone install or poster gives +1).
	public int Count = 1;

	public bool IsMet
	{
		get { return Count <= 0; }
	}

	// The arguments of InvokeCondition; 0 when they do not match.
	public abstract int Check(object[] args);
}

/*
 * Delivers each letter whose Day matches the day that starts, raising OnNewMail once per letter,
 * and keeps the delivered letters in order. Saving writes their indexes into m_Letters. Loading
 * clears delivered first and rebuilds it from those indexes, so the saved list replaces whatever
 * the fresh scene has already delivered.
 */
using System;
using System.Collections.Generic;

public class MailboxController : BehaviourSingleton<MailboxController>, SaveLoadHandler
{
	[Serializable]
	public class Letter
	{
		public int Day;
		public string Text;
	}

	public List<Letter> m_Letters = new List<Letter>();
	public List<Letter> delivered = new List<Letter>();

	public event Action OnNewMail;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(delivered.Count);
		foreach (var letter in delivered)
			data.Enqueue(m_Letters.IndexOf(letter));
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		delivered.Clear();
		for (int n = (int)data.Dequeue(); n > 0; n--)
			delivered.Add(m_Letters[(int)data.Dequeue()]);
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
		TimeManager.instance.DayStartedEvent += OnDayStarted;
	}

	private void OnDayStarted(int day)
	{
		foreach (var letter in m_Letters)
		{
			if (letter.Day != day)
				continue;
			delivered.Add(letter);
			if (OnNewMail != null)
				OnNewMail();
		}
	}
}

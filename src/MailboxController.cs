using System;
using System.Collections.Generic;

public class MailboxController : BehaviourSingleton<MailboxController>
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

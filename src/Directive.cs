/*
 * A directive published on its Day; Date turns that day into a calendar date through TimeManager.
 */
using System;

[Serializable]
public class Directive
{
	public int number;
	public int Day;
	public bool active;
	public string Text;
	public string[] ForbiddenItems = new string[0];

	public DateTime Date
	{
		get { return TimeManager.instance.GetDate(Day); }
	}
}

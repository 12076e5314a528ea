using System;
using System.Collections.Generic;

public class Directives : BehaviourSingleton<Directives>
{
	public List<Directive> m_Directives = new List<Directive>();
	public List<Directive> publishedDirectives = new List<Directive>();

	public event Action<Directive> DirectivePublishedEvent;

	void Start()
	{
		TimeManager.instance.DayStartedEvent += OnDayStarted;
	}

	// Listeners see the directive before it turns active: Popup queues only inactive ones.
	private void OnDayStarted(int day)
	{
		foreach (var dir in m_Directives)
		{
			if (dir.Day != day)
				continue;
			publishedDirectives.Add(dir);
			if (DirectivePublishedEvent != null)
				DirectivePublishedEvent(dir);
			dir.active = true;
		}
	}

	public bool IsItemForbidden(InventoryItemBase item)
	{
		foreach (var dir in publishedDirectives)
			if (Array.IndexOf(dir.ForbiddenItems, item.name) >= 0)
				return true;
		return false;
	}
}

using System;
using System.Collections.Generic;

public class Directives : BehaviourSingleton<Directives>, SaveLoadHandler
{
	public List<Directive> m_Directives = new List<Directive>();
	public List<Directive> publishedDirectives = new List<Directive>();

	public event Action<Directive> DirectivePublishedEvent;

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(publishedDirectives.Count);
		foreach (var dir in publishedDirectives)
			data.Enqueue(m_Directives.IndexOf(dir));
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		// The fresh scene's first day has published its own directives already: the saved ones replace them.
		publishedDirectives.Clear();
		for (int n = (int)data.Dequeue(); n > 0; n--)
		{
			var dir = m_Directives[(int)data.Dequeue()];
			dir.active = true;
			publishedDirectives.Add(dir);
		}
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

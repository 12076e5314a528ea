using System;
using System.Collections.Generic;

public class ReportChecker : BehaviourSingleton<ReportChecker>, SaveLoadHandler
{
	// In the order of the report's apartment list (its options after the unset one).
	public Apartment[] m_Apartments = new Apartment[0];
	public List<Raport> raports = new List<Raport>();

	public int reportNumber
	{
		get { return raports.Count; }
	}

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		data.Enqueue(raports.Count);
		foreach (var raport in raports)
		{
			data.Enqueue(raport.npc.gameObject.GetUID());
			data.Enqueue(raport.department);
			data.Enqueue(raport.apartment);
			data.Enqueue(raport.directive);
			data.Enqueue(raport.date);
			data.Enqueue(raport.right);
			data.Enqueue(raport.items.Length);
			foreach (var item in raport.items)
			{
				data.Enqueue(item.Npc.gameObject.GetUID());
				data.Enqueue(item.Item.name);
			}
		}
	}

	// A loaded report keeps the judgement it was sent with.
	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		raports.Clear();
		for (int n = (int)data.Dequeue(); n > 0; n--)
		{
			var raport = new Raport(Npc.FindByUID((string)data.Dequeue()), (string)data.Dequeue(), (int)data.Dequeue(), (int)data.Dequeue(), (string)data.Dequeue(), null);
			raport.right = (bool)data.Dequeue();
			raport.items = new DossierItem[(int)data.Dequeue()];
			for (int i = 0; i < raport.items.Length; i++)
				raport.items[i] = new DossierItem { Npc = Npc.FindByUID((string)data.Dequeue()), Item = InventoryItemBase.FindItem((string)data.Dequeue()) };
			raports.Add(raport);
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

	public bool AvailableForRaport(Npc npc)
	{
		return BehaviourSingleton<Dossier>.instance.GetDossier(npc).Count > 0;
	}

	public void AddRaport(Raport raport)
	{
		raport.right = Judge(raport);
		raports.Add(raport);
	}

	// Right when the NPC lives in the apartment named, and the directive named is published and
	// forbids every evidence item.
	private bool Judge(Raport raport)
	{
		if (m_Apartments[raport.apartment] != raport.npc.apartment)
			return false;
		var dir = BehaviourSingleton<Directives>.instance.publishedDirectives.Find(d => d.number == raport.directive);
		if (dir == null)
			return false;
		foreach (var item in raport.items)
			if (Array.IndexOf(dir.ForbiddenItems, item.Item.name) < 0)
				return false;
		return true;
	}
}

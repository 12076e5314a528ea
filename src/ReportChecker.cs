using System;
using System.Collections.Generic;

public class ReportChecker : BehaviourSingleton<ReportChecker>
{
	// In the order of the report's apartment list (its options after the unset one).
	public Apartment[] m_Apartments = new Apartment[0];
	public List<Raport> raports = new List<Raport>();

	public int reportNumber
	{
		get { return raports.Count; }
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

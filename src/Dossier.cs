/*
 * Keeps a list of evidence for each NPC, creating it on first request, and fills those lists in
 * Start from m_Evidence. Show binds m_Items to the chosen NPC's list, so the rows follow later
 * additions and removals.
 */
using System.Collections.Generic;

public class Dossier : BehaviourSingleton<Dossier>
{
	// The evidence the scene starts with; Start files each item under its NPC.
	public List<DossierItem> m_Evidence = new List<DossierItem>();
	public ListView m_Items;

	private Dictionary<Npc, ObservableList<DossierItem>> m_Dossiers = new Dictionary<Npc, ObservableList<DossierItem>>();

	void Start()
	{
		foreach (var item in m_Evidence)
			GetDossier(item.Npc).Add(item);
	}

	public ObservableList<DossierItem> GetDossier(Npc npc)
	{
		ObservableList<DossierItem> dossier;
		if (!m_Dossiers.TryGetValue(npc, out dossier))
			m_Dossiers[npc] = dossier = new ObservableList<DossierItem>();
		return dossier;
	}

	public void Show(Npc npc)
	{
		// SetDataSource drops the previous NPC's binding before it subscribes to this one.
		m_Items.SetDataSource<DossierForbiddenItemView, DossierItem>(GetDossier(npc), (view, item) => {
			view.Init(item);
		});
	}
}

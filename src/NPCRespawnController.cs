using System.Collections.Generic;

public class NPCRespawnController : BehaviourSingleton<NPCRespawnController>
{
	public List<NpcAd> ads = new List<NpcAd>();

	public void RemFromList(NpcAd ad)
	{
		ads.Remove(ad);
	}
}

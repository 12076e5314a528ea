using System.Collections.Generic;

public class NPCRespawnController : BehaviourSingleton<NPCRespawnController>, SaveLoadHandler
{
	public List<NpcAd> ads = new List<NpcAd>();

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		// An ad is known by its first NPC, as RemFromList shifts the indices of those left.
		data.Enqueue(ads.Count);
		foreach (var ad in ads)
			data.Enqueue(ad.Npc[0].gameObject.GetUID());
	}

	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		var left = new List<string>();
		for (int n = (int)data.Dequeue(); n > 0; n--)
			left.Add((string)data.Dequeue());
		ads.RemoveAll(ad => !left.Contains(ad.Npc[0].gameObject.GetUID()));
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

	public void RemFromList(NpcAd ad)
	{
		ads.Remove(ad);
	}
}

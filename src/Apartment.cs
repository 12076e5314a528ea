/*
 * An apartment that keeps its roomers and saves them by UID through SaveLoadHandler, registering
 * itself in Awake. Rent appends new NPCs, makes this apartment their home and their current
 * action, and writes the new roomer count to the child Door. Loading rents again only the saved
 * roomers that are not already in the scene's list. GetBoundedNpcs counts an NPC as at home when
 * its CurrentAction is this apartment.
 */
using System.Collections.Generic;
using UnityEngine;

public class Apartment : MonoBehaviour, SaveLoadHandler
{
	public Npc[] roomers = new Npc[0];
	public bool rented;
	public bool AlwaysOpen;
	public bool FullAccess;
	[HideInInspector] public bool Access;
	[HideInInspector] public Transform Target;
	[HideInInspector] public List<SearchableProps> SomethingLost = new List<SearchableProps>();

	void SaveLoadHandler.OnSave(Queue<object> data)
	{
		// The count is written first, so OnLoad knows how many UIDs follow it.
		data.Enqueue(roomers.Length);
		foreach (Npc npc in roomers)
			data.Enqueue(npc.gameObject.GetUID());
	}

	// The scene's roomers live here already: those rented in play move in again.
	void SaveLoadHandler.OnLoad(Queue<object> data)
	{
		var npcs = new List<Npc>();
		for (int n = (int)data.Dequeue(); n > 0; n--)
		{
			Npc npc = Npc.FindByUID((string)data.Dequeue());
			// Roomers placed in the scene are skipped, so only those rented during play are added
			// again.
			if (System.Array.IndexOf(roomers, npc) < 0)
				npcs.Add(npc);
		}
		if (npcs.Count > 0)
			Rent(npcs.ToArray());
	}

	string SaveLoadHandler.HandlerID()
	{
		return gameObject.GetUID();
	}

	void Awake()
	{
		this.Handle();
	}

	// The roomers at home: busy with their apartment.
	public List<Npc> GetBoundedNpcs()
	{
		var bounded = new List<Npc>();
		foreach (Npc npc in roomers)
		{
			if (npc.CurrentAction == this)
				bounded.Add(npc);
		}
		return bounded;
	}

	public bool IsChildrenDoor(Door door)
	{
		return door.GetComponentInParent<Apartment>() == this;
	}

	public bool IsEmpty()
	{
		return roomers.Length == 0;
	}

	// The new roomers move in: this is their home, and they are at home.
	public void Rent(Npc[] npcs)
	{
		var all = new List<Npc>(roomers);
		foreach (Npc npc in npcs)
		{
			npc.apartment = this;
			npc.CurrentAction = this;
			all.Add(npc);
		}
		roomers = all.ToArray();
		rented = true;
		GetComponentInChildren<Door>().Settlers = roomers.Length;
	}

	public static IEnumerable<Npc> GetAllRoomers()
	{
		foreach (Apartment apartment in FindObjectsOfType<Apartment>())
		{
			foreach (Npc npc in apartment.roomers)
				yield return npc;
		}
	}
}

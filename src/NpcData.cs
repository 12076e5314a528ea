/*
 * Asset holding an NPC's fixed profile; Npc.GetName localizes Name.
 */
using UnityEngine;

public class NpcData : ScriptableObject
{
	public string Name;
	public int Age;
	public string RentDescription;
	public Sprite Photo;
	public string AudioTag;
	public string defaultDialog;
}

/*
 * An ad's NPCs and rented flag; saved by its first NPC's UID.
 */
using System;

[Serializable]
public class NpcAd
{
	public Npc[] Npc;
	public bool rented;
}

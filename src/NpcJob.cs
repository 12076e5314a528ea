/*
 * Asset holding a single integer identifier for an NPC's job.
 */
using UnityEngine;

public class NpcJob : ScriptableObject
{
	public int SreId;
}

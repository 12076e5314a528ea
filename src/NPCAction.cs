/*
 * An empty asset type; Npc.ApplyAction stores one as CurrentAction.
 */
using UnityEngine;

public class NPCAction : ScriptableObject
{
}

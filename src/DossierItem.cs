/*
 * Pairs an evidence item with the NPC whose dossier holds it.
 */
using System;

[Serializable]
public class DossierItem
{
	public Npc Npc;
	public InventoryItemBase Item;
}

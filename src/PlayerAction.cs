using System;
using UnityEngine;

[Serializable]
public class PlayerAction
{
	// The row's name in PlayerActionsUI.
	public string Name;
	// Set in code, e.g. new Player.Search().
	public Player.PlayerActionCallback Callback;
	// Needed in the inventory, unless IsVisible offers the action without it.
	public InventoryItemBase Item;
	public bool IsVisible;
	public bool BlockClicks;
	public Player.ActivityState Action;
	public Player.ActivityState State;
	public float Duration;
	public bool Loop = true;
	public ActionAudioSettings Audio;
	public ActionAudioSettings CompleteAudio;
	public GameObject Waypoint;
	public bool Guilty;
}

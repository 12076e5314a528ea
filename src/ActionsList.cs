using UnityEngine;

// The actions an object offers to the player.
public class ActionsList : MonoBehaviour
{
	public PlayerAction[] Actions = new PlayerAction[0];
}

using UnityEngine;

public class SpyPhone : MonoBehaviour
{
	// True while the player talks on it.
	[HideInInspector] public bool InUse;
}

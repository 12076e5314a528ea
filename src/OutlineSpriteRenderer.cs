using UnityEngine;

// Draws the outline of its object's sprites while enabled; scenes add it disabled.
public class OutlineSpriteRenderer : MonoBehaviour
{
	public static void Select(GameObject go)
	{
		go.GetComponent<OutlineSpriteRenderer>().enabled = true;
	}

	public static void Unselect(GameObject go)
	{
		go.GetComponent<OutlineSpriteRenderer>().enabled = false;
	}
}

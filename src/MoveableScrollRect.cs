using UnityEngine;
using UnityEngine.UI;

// A vertical ScrollRect that can bring a row to its centre.
public class MoveableScrollRect : ScrollRect
{
	public void CenterOnItem(InventoryItemView view)
	{
		Vector3 offset = transform.position - view.transform.position;
		content.localPosition += new Vector3(0, offset.y, 0);
	}
}

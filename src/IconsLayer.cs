/*
 * Parents screen icons under this layer and, in each LateUpdate, moves every icon to its target's
 * screen position through the main camera. Adding an icon that is already here only changes its
 * target, and RemoveIcon both forgets the icon and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

// Holds icons that follow world objects on the screen.
public class IconsLayer : BehaviourSingleton<IconsLayer>
{
	Dictionary<RectTransform, Transform> m_Icons = new Dictionary<RectTransform, Transform>();

	public void AddIcon(RectTransform icon, Transform target)
	{
		icon.SetParent(transform, false);
		m_Icons[icon] = target;
	}

	public void RemoveIcon(RectTransform icon)
	{
		m_Icons.Remove(icon);
		Destroy(icon.gameObject);
	}

	void LateUpdate()
	{
		foreach (KeyValuePair<RectTransform, Transform> icon in m_Icons)
			icon.Key.position = Camera.main.WorldToScreenPoint(icon.Value.position);
	}
}

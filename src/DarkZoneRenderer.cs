using UnityEngine;

// Redraws the dark-zone mask once after a door or peep cone changed it; there is no renderer
// here, so a redraw only clears the flag.
public class DarkZoneRenderer : BehaviourSingleton<DarkZoneRenderer>
{
	public bool NeedRefresh;

	void LateUpdate()
	{
		NeedRefresh = false;
	}
}

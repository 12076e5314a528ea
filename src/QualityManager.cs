/*
 * Switches VSync between every vertical blank (1) and off (0).
 */
using UnityEngine;

public static class QualityManager
{
	public static void EnableVSync(bool on)
	{
		QualitySettings.vSyncCount = on ? 1 : 0;
	}
}

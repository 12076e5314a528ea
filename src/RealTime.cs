/*
 * Holds real seconds and converts them to game seconds with the settings' time coefficient.
 */
using UnityEngine;

[System.Serializable]
public class RealTime
{
    public float seconds = 0.0f;

    public float gameTime
    {
        get
        {
            return seconds * BalanceSingleton<GameSettings>.instance.timeKoefficient;
        }
    }
}

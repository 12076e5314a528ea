/*
 * Wraps a whole count of game seconds, reads hours and minutes from it, converts it to real
 * seconds through the game settings' time coefficient, and compares two values by their seconds.
 */
using UnityEngine;

[System.Serializable]
public class GameTime
{
    public int seconds = 0;

    public float hours
    {
        get
        {
            // Integer division happens before the result becomes a float, so hours are whole: 5400
            // seconds gives 1, not 1.5.
            return seconds / 3600;
        }
    }

    public float minutes
    {
        get
        {
            // Minutes within the hour: 3725 seconds gives 62 whole minutes, and 62 % 60 is 2.
            return (seconds / 60) % 60;
        }
    }

    public float realTime
    {
        get
        {
            return seconds / BalanceSingleton<GameSettings>.instance.timeKoefficient;
        }
    }

    public static bool operator > (GameTime x, GameTime y)
    {
        return x.seconds > y.seconds;
    }

    public static bool operator < (GameTime x, GameTime y)
    {
        return x.seconds < y.seconds;
    }

    public static bool operator >= (GameTime x, GameTime y)
    {
        return x.seconds >= y.seconds;
    }

    public static bool operator <= (GameTime x, GameTime y)
    {
        return x.seconds <= y.seconds;
    }
}

/*
 * Runs the game clock. Each unpaused frame, a DateTimeOffset advances by frame time times the
 * settings' time coefficient, and a day counter starts a day when the clock reaches the day-start
 * hour and ends it at the day-end hour, raising the matching event with the day number. Pauses are
 * counted, so nested Pause calls restore the time scale only when the last one is released. The
 * clock ticks, dayNow and day are saved and restored as three queue entries in that order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TimeManager : BehaviourSingleton<TimeManager>, SaveLoadHandler
{
    /// <summary>
    /// Number of Pause(true) calls not yet matched by Pause(false); the clock advances only while
    /// it is zero.
    /// </summary>
    int m_PauseCount = 0;
    /// <summary>
    /// Time scale saved by the first pause and restored when the count returns to zero.
    /// </summary>
    float m_TempScale = 0.0f;
    DateTimeOffset m_Clock;

    public Action<int> DayStartedEvent;
    public Action<int> DayCompleteEvent;

    public float m_SpeedUpValue = 10.0f;
    
    void SaveLoadHandler.OnSave(Queue<object> data)
    {
        // OnLoad reads these three entries back in the same order.
        data.Enqueue(m_Clock.Ticks);
        data.Enqueue(dayNow);
        data.Enqueue(day);
    }

    void SaveLoadHandler.OnLoad(Queue<object> data)
    {
        m_Clock = new DateTimeOffset((long)data.Dequeue(), TimeSpan.FromTicks(0));
        dayNow = (bool)data.Dequeue();
        day = (int)data.Dequeue();
    }

    string SaveLoadHandler.HandlerID()
    {
        return this.gameObject.GetUID();
    }

    private void Awake()
    {
        this.Handle();
    }

    private void Start()
    {
        Time.timeScale = 1.0f;

        // The clock starts on the configured start date at the day-start hour, with day 0 and
        // dayNow false, so the first Update starts day 1.
        m_Clock = new DateTimeOffset(BalanceSingleton<GameSettings>.instance.m_StartYear, BalanceSingleton<GameSettings>.instance.m_StartMonth, BalanceSingleton<GameSettings>.instance.m_StartDay, BalanceSingleton<GameSettings>.instance.m_DayStartHour, 0, 0, TimeSpan.FromTicks(0));
    }

    public System.DateTime DateTime
    {
        get
        {
            return m_Clock.DateTime;
        }
    }

    public int seconds
    {
        get
        {
            // Seconds since midnight of the clock's date: 14:05:30 gives 14*3600 + 5*60 + 30 =
            // 50730.
            return DateTime.Hour * 3600 + DateTime.Minute * 60 + DateTime.Second;
        }
    }

    public int day
    {
        get;
        private set;
    }

    public bool dayNow
    {
        get;
        private set;
    }

    public float gameTimeDelta
    {
        get
        {
            return Time.deltaTime * BalanceSingleton<GameSettings>.instance.timeKoefficient;
        }
    }

    public bool paused
    {
        get
        {
            return m_PauseCount > 0;
        }
    }

    public void Pause(bool pause)
    {
        if (pause)
        {
            // Only the first pause saves and zeroes the time scale: after two Pause(true) calls
            // and one Pause(false), the count is 1 and the game stays paused.
            if (m_PauseCount++ == 0)
            {
                m_TempScale = Time.timeScale;
                Time.timeScale = 0.0f;
            }
        }
        else
        {
            if (--m_PauseCount == 0)
            {
                Time.timeScale = m_TempScale;
            }
        }
    }

    public void SpeedUp(bool on)
    {
        // Ignored while paused, so it can't replace the zero time scale that Pause set.
        if (m_PauseCount == 0)
        {
            if (on)
            {
                Time.timeScale = m_SpeedUpValue;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
    }
    public bool speedUp
    {
        get
        {
            return Time.timeScale > 1;
        }
    }

    // Amount of days from the start before, not counting current day. So i.e. DateTime for 1 day is = date of the start.
    public DateTime GetDate(int day)
    {
        var date = new DateTimeOffset(BalanceSingleton<GameSettings>.instance.m_StartYear, BalanceSingleton<GameSettings>.instance.m_StartMonth, BalanceSingleton<GameSettings>.instance.m_StartDay, BalanceSingleton<GameSettings>.instance.m_DayStartHour, 0, 0, TimeSpan.FromTicks(0));
        var dateNew = date.AddDays(day - 1); // '-1' - because there is No day 0.
        return dateNew.DateTime;
    }
    
    void Update()
    {
        if (m_PauseCount == 0)
        {
            // Game time advances even at a zero time scale, since deltaTime is then zero. Example:
            // deltaTime 0.02 with a coefficient of 60 gives 1.2 game seconds, or 12,000,000 ticks.
            m_Clock = m_Clock.AddTicks((long)(Time.deltaTime * BalanceSingleton<GameSettings>.instance.timeKoefficient * TimeSpan.TicksPerSecond));

            if (!dayNow)
            {
                // The day starts on the first frame in the start hour; dayNow then keeps it from
                // counting again during that hour.
                if (DateTime.Hour == BalanceSingleton<GameSettings>.instance.m_DayStartHour)
                {
                    ++day;
                    dayNow = true;

                    if (DayStartedEvent != null)
                    {
						DayStartedEvent(day);
                    }
                }
            }

            if (dayNow)
            {
                // The day ends on the first frame in the end hour, and the next one can't start
                // until the clock reaches the start hour again.
                if (DateTime.Hour == BalanceSingleton<GameSettings>.instance.m_DayEndHour)
                {
                    dayNow = false;

                    if (DayCompleteEvent != null)
                    {
						DayCompleteEvent(day);
                    }
                }
            }
        }
    }
}

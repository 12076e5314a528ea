/*
 * A countdown that Tick lowers by the elapsed amount; on reaching zero the timeout action runs
 * once and is dropped, while Stop zeroes it without running the action.
 */
using System;
using UnityEngine;

public class GameTimer
{
    private float m_Time;
    private Action m_Action;

    public GameTimer(float time, Action timeoutAction)
    {
        m_Time = time;
        m_Action = timeoutAction;
    }
    
    public bool isComplete
    {
        get
        {
            return m_Time == 0.0f;
        }
    }

    public void Stop()
    {
        m_Time = 0.0f;
        m_Action = null;
    }

    public void Tick(float ticks)
    {
        // Clamping to the remaining time makes it land on exactly zero, which isComplete compares
        // against.
        m_Time -= Mathf.Min(ticks, m_Time);

        if (m_Time == 0.0f && m_Action != null)
        {
            m_Action();
            m_Action = null;
        }
    }
}

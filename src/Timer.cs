/*
 * Counts a float down by the time passed to Update and reports the call on which it reaches zero,
 * also invoking the optional callback. An auto-start timer reloads setTime on its first Update.
 * After each expiry, a Loop timer reloads, while a ManualReset timer stays expired until Reset is
 * called.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Timer
{
    public enum TimerType
    {
        ManualReset,
        Loop,
    }

    public enum StartType
    {
        AutomaticStart,
        ManualStart,
    }

    private float currentTime;

    [SerializeField]
    private float setTime;

    [SerializeField]
    private TimerType myType;

    [SerializeField]
    private StartType startType;

    private System.Action callback;

    private bool hasStarted;

    public Timer(float time, TimerType type, System.Action a_callback = null)
    {
        setTime = time;
        currentTime = time;
        myType = type;
        callback = a_callback;
    }

    public bool Update(float dt)
    {
        if (!hasStarted && startType == StartType.AutomaticStart)
        {
            Reset();
        }

        // Example: setTime 2 and dt 0.5 fire on the fourth call. Any overshoot below zero is
        // dropped when a Loop timer reloads.
        if (currentTime > 0)
        {
            currentTime -= dt;

            if (currentTime <= 0)
            {
                if (callback != null)
                    callback();

                if (myType == TimerType.Loop)
                    currentTime = setTime;
                return true;
            }
        }
        return false;
    }

    public void Reset()
    {
        currentTime = setTime;
        hasStarted = true;
    }

    public void SetCallback(System.Action a_callback)
    {
        callback = a_callback;
    }
}

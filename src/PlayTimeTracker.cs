using System;
using UnityEngine;

/// <summary>
/// Counts the real time played.
/// </summary>
public class PlayTimeTracker : MonoBehaviour
{
    public static TimeSpan GlobalPlayTime;

    void Update()
    {
        GlobalPlayTime += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
    }
}

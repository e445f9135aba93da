using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Makes the game's timers and checks them every frame; one timer per name.
/// </summary>
public class TimeManagerWrapper : MonoBehaviour
{
    private readonly List<TimeManager> timeManagers = new List<TimeManager>();

    /// <summary>
    /// A timer called saveName, started now with writeNew; it replaces an earlier one of that name.
    /// </summary>
    public TimeManager CreateNewTimeManager(string saveName, TimeSpan duration, UnityAction<string> onTimeExpired, bool writeNew = true)
    {
        TimeManager timeManager = new TimeManager(saveName, duration, onTimeExpired, writeNew);
        timeManagers.RemoveAll(t => t.name == saveName);
        timeManagers.Add(timeManager);
        return timeManager;
    }

    private void Update()
    {
        // A callback may create timers, so the list is walked over a copy.
        foreach (TimeManager timeManager in timeManagers.ToArray())
        {
            timeManager.Tick();
        }
    }
}

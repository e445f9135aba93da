using UnityEngine;

/// <summary>
/// Design events ("Shop:Failed" ...) for the game's statistics, written to the log.
/// </summary>
public class Analytics
{
    public void NewDesignEvent(string eventName)
    {
        Debug.Log("Analytics design event: " + eventName);
    }
}

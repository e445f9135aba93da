using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A named real-time countdown, saved (key = name, end as DateTime ticks) so it outlives restarts.
/// </summary>
public class TimeManager
{
    public readonly string name;
    private readonly UnityAction<string> onTimeExpired;
    private DateTime endTime;
    private bool running;

    /// <summary>
    /// writeNew starts the countdown now and saves it; otherwise the saved one is left as it is.
    /// </summary>
    public TimeManager(string name, TimeSpan duration, UnityAction<string> onTimeExpired, bool writeNew)
    {
        this.name = name;
        this.onTimeExpired = onTimeExpired;
        if (writeNew)
        {
            endTime = DateTime.Now + duration;
            PlayerPrefs.SetString(name, endTime.Ticks.ToString());
            PlayerPrefs.Save();
            running = true;
        }
    }

    /// <summary>
    /// True while a saved countdown has time left; one that ran out meanwhile is removed.
    /// </summary>
    public bool CheckIfExistInSave()
    {
        if (!PlayerPrefs.HasKey(name))
        {
            return false;
        }
        if (ReadSavedEnd() <= DateTime.Now)
        {
            TimeExipre();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Resumes the saved countdown.
    /// </summary>
    public void InitWriteInSave()
    {
        if (PlayerPrefs.HasKey(name))
        {
            endTime = ReadSavedEnd();
            running = true;
        }
    }

    /// <summary>
    /// Reads the end time written last.
    /// </summary>
    public void Reload()
    {
        InitWriteInSave();
    }

    /// <summary>
    /// Ends the countdown and removes it from the save, without the callback.
    /// </summary>
    public void TimeExipre()
    {
        running = false;
        PlayerPrefs.DeleteKey(name);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Time left as hours:minutes:seconds (hours may pass 24).
    /// </summary>
    public string GetRemainingTime()
    {
        TimeSpan left = GetRemaining();
        return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    public int GetRemainingHours()
    {
        return (int)GetRemaining().TotalHours;
    }

    /// <summary>
    /// Called each frame: when the time is up the countdown ends and the callback gets the name.
    /// </summary>
    public void Tick()
    {
        if (running && DateTime.Now >= endTime)
        {
            TimeExipre();
            if (onTimeExpired != null)
            {
                onTimeExpired(name);
            }
        }
    }

    private TimeSpan GetRemaining()
    {
        TimeSpan left = (running ? endTime : ReadSavedEnd()) - DateTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    private DateTime ReadSavedEnd()
    {
        long ticks;
        return long.TryParse(PlayerPrefs.GetString(name), out ticks) ? new DateTime(ticks) : DateTime.Now;
    }
}

using UnityEngine;

/// <summary>
/// The game clock: the hour of day (0-24), running gameSecondsPerSecond times faster than real time.
/// </summary>
public class GameTimeManager : MonoBehaviour
{
    public float hourOfDay = 12f;
    public float gameSecondsPerSecond = 60f;

    private void Update()
    {
        hourOfDay = (hourOfDay + GetDeltaTime() / 3600f) % 24f;
    }

    /// <summary>
    /// Game seconds that passed during this frame.
    /// </summary>
    public float GetDeltaTime()
    {
        return Time.deltaTime * gameSecondsPerSecond;
    }

    public float GetHourOfDay()
    {
        return hourOfDay;
    }
}

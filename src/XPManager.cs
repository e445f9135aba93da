using UnityEngine;

/// <summary>
/// XP of the running mission, paid by GameStatusTracker.CompleteMission, and the level XP gives.
/// </summary>
public class XPManager : Singleton<XPManager>
{
    /// <summary>
    /// XP needed for each level.
    /// </summary>
    private const int XPPerLevel = 1000;

    public int BonusXP { get; set; }
    public int MissionXP { get; set; }

    /// <summary>
    /// The mission's XP must outlive the scene loads of the flight.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Level 1 at 0 XP, one level more for every XPPerLevel.
    /// </summary>
    public static int GetLevel(int totalXP)
    {
        return 1 + Mathf.Max(0, totalXP) / XPPerLevel;
    }
}

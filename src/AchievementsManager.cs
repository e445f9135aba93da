using UnityEngine;

/// <summary>
/// Unlocks achievements once each; unlocked ones are kept in PlayerPrefs ("Achievement_&lt;name&gt;").
/// </summary>
public class AchievementsManager
{
    public void SumbitAchievement(AchievementName achievement)
    {
        string key = "Achievement_" + achievement;
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
            Debug.Log("Achievement unlocked: " + achievement);
        }
    }
}

using UnityEngine;

/// <summary>
/// Turns game data (a player's plane) into text for Photon's custom properties and back.
/// </summary>
public static class MultiplayerSerialization
{
    public static string Serialize(object data)
    {
        return JsonUtility.ToJson(data);
    }

    public static T Deserialize<T>(string text)
    {
        return JsonUtility.FromJson<T>(text);
    }
}

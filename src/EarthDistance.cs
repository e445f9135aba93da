using UnityEngine;

/// <summary>
/// The world map is a Mercator projection: a length on it times cos(latitude) is the length on earth.
/// </summary>
public static class EarthDistance
{
    /// <summary>
    /// The mean scale between two places; the tile rows are given by the latitudes already.
    /// </summary>
    public static float GetEarthCoefficient(int tileJ1, float latitude1, int tileJ2, float latitude2)
    {
        return (Mathf.Cos(latitude1 * Mathf.Deg2Rad) + Mathf.Cos(latitude2 * Mathf.Deg2Rad)) / 2f;
    }
}

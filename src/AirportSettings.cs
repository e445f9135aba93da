using System;
using UnityEngine;

/// <summary>
/// An airport: its name (an AirportsEnum name), prefab, map tile, position inside the tile and latitude.
/// </summary>
[Serializable]
public class AirportSettings
{
    /// <summary>
    /// Side of a map tile (x grows with tileIIndex, z with tileJIndex).
    /// </summary>
    public const float TileSize = 100000f;

    public string airportName;
    public string airportPrefab;
    public int tileIIndex;
    public int tileJIndex;
    public Vector3 airportLocalPosition;
    public float airportLatitude;

    /// <summary>
    /// This airport's position as seen from the origin of tile (tileI, tileJ).
    /// </summary>
    public Vector3 GetDistance(int tileI, int tileJ)
    {
        return airportLocalPosition + new Vector3((tileIIndex - tileI) * TileSize, 0, (tileJIndex - tileJ) * TileSize);
    }
}

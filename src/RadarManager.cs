using UnityEngine;

/// <summary>
/// Single-player radar: knows where the mission's destination lies in the level's world space and
/// tells how far the plane is from it.
/// </summary>
public class RadarManager
{
    public Vector3 destination;

    public void SetDestination(Vector3 destination)
    {
        this.destination = destination;
    }

    /// <summary>
    /// Ground distance from the given world-space position, in the chosen unit with its name; world
    /// units count as the airport list's, a thousandth of a mission's distance unit.
    /// </summary>
    public string GetDistanceToDestination(Vector3 planePosition)
    {
        Vector3 offset = destination - planePosition;
        offset.y = 0;
        return (int)GeneralFunctions.GetDistance(offset.magnitude / 1000f) + " " + GeneralFunctions.GetDistanceUnit();
    }
}

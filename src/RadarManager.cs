using UnityEngine;

/// <summary>
/// Single-player radar: knows where the mission's destination lies in the level's world space.
/// </summary>
public class RadarManager
{
    public Vector3 destination;

    public void SetDestination(Vector3 destination)
    {
        this.destination = destination;
    }
}

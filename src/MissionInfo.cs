using System;

/// <summary>
/// A job offered at the current airport.
/// </summary>
[Serializable]
public class MissionInfo
{
    public AirportsEnum airportName;
    public float distance;
    public int prize;
    public int passengers;

    /// <summary>
    /// 2 to 100 passengers, as in the job that is saved when one is chosen.
    /// </summary>
    public MissionInfo()
    {
        passengers = UnityEngine.Random.Range(2, 101);
    }
}

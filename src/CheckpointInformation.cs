using System;

/// <summary>
/// Where the active mission was chosen.
/// </summary>
[Serializable]
public class CheckpointInformation
{
    public string selectMissionAirport;
}

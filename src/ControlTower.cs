/// <summary>
/// Hands the route of a newly chosen mission to the radar.
/// </summary>
public class ControlTower
{
    public void UpdateRequired(RadarManager radar, PathToDestination path)
    {
        radar.SetDestination(path.destinationPosition);
    }
}

/// <summary>
/// Hands the route of a newly chosen mission to the radar.
/// </summary>
public class ControlTower
{
    public PathToDestination path;

    public void UpdateRequired(RadarManager radar, PathToDestination path)
    {
        this.path = path;
        radar.SetDestination(path.destinationPosition);
    }
}

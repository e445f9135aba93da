using System.Linq;
using UnityEngine;

/// <summary>
/// The active mission's route: the destination's position in the start airport's tile.
/// </summary>
public class PathToDestination
{
    public Vector3 destinationPosition;

    public PathToDestination(string startAirport, string destinationAirport)
    {
        AirportProperties airports = Resources.Load<AirportProperties>("AirportsProperties");
        AirportSettings start = airports.airportList.First(a => a.airportName == startAirport);
        AirportSettings destination = airports.airportList.First(a => a.airportName == destinationAirport);
        destinationPosition = destination.GetDistance(start.tileIIndex, start.tileJIndex);
    }
}

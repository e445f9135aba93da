using System.Linq;
using UnityEngine;

/// <summary>
/// The route of the active mission: from the airport the plane is at to the destination, whose
/// position is given in the start airport's tile (the level's world space).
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

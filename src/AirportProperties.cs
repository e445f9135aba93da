using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The airports of the world (Resources/AirportsProperties).
/// </summary>
public class AirportProperties : ScriptableObject
{
    public List<AirportSettings> airportList;
}

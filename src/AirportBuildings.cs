/*
 * Serializable record of one airport's scene content: buildings, props and colliders, each split
 * into low, medium and high lists, every entry a saved transform plus prefab name.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class AirportBuildings
{
    public string airportName;
    public List<Building> lowBuildings;
    public List<Building> mediumBuildings;
    public List<Building> highBuildings;
    public List<Building> lowProps;
    public List<Building> mediumProps;
    public List<Building> highProps;
    public List<SerializableCollider> lowColliders;
    public List<SerializableCollider> mediumColliders;
    public List<SerializableCollider> highColliders;

    /// <summary>
    /// Creates all nine lists empty, so callers can add entries straight away.
    /// </summary>
    public AirportBuildings(string airportName)
    {
        this.airportName = airportName;
        lowBuildings = new List<Building>();
        mediumBuildings = new List<Building>();
        highBuildings = new List<Building>();
        lowProps = new List<Building>();
        mediumProps = new List<Building>();
        highProps = new List<Building>();

        lowColliders = new List<SerializableCollider>();
        mediumColliders = new List<SerializableCollider>();
        highColliders = new List<SerializableCollider>();
    }

    /// <summary>
    /// Leaves the name and every list null.
    /// </summary>
    public AirportBuildings()
    {
    }
}

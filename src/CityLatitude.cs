/*
 * Holds a latitude value set per object for other components to read.
 */
using UnityEngine;

public class CityLatitude : MonoBehaviour {
	public float latitude;
}

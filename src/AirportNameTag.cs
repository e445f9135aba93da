/*
 * Shows an airport name in the label, spaced by AddSpaceInString and uppercased.
 */
using UnityEngine;
using UnityEngine.UI;
public class AirportNameTag: MonoBehaviour {
	[SerializeField] Text nameTag;
	public void SetAirportName(string name)
	{
		nameTag.text = GeneralFunctions.AddSpaceInString(name).ToUpper();
	}
	
}

/*
 * Fills one room row in a room list: keeps the room name for GetRoomName, shows the player name
 * and the plane icon, and the xp label shows players as "2/4".
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceRoom : MonoBehaviour {
	public Text playerName;
	public Image plane;
	public Text xp;
	string roomName;
	public void Initialize(string roomName,string playerName, string plane, int currentPlayers , int maxPlayers)
	{
		this.roomName = roomName;
		this.playerName.text = playerName;
		Debug.Log("PlaneImages/" + plane+"_Icon");
		// Icons are loaded from Resources as PlaneImages/<plane>_Icon.
		this.plane.sprite = Resources.Load<Sprite>("PlaneImages/" + plane+"_Icon");
		xp.text = currentPlayers+"/"+maxPlayers;
	}
	public string GetRoomName()
	{
		return roomName;
	}
}

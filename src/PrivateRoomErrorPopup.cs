/*
 * Shows the private room error popup with localized title and body, copies the room name from the
 * parent MultiplayerInterface, and closes on CloseButton.
 */
using UnityEngine;
using UnityEngine.UI;


public class PrivateRoomErrorPopup: GenericPopup {
	public Text title;
	public Text body;
	public Text roomName;
	public override void Start () {
		base.Start();
		title.text = TextLoaderManager.GetText(TextIds.NotConnectingPrivateRoom.ToString(), true);
		body.text = TextLoaderManager.GetText(TextIds.PrivateRoomErrorText.ToString(), true);

		roomName.text = parent.GetComponent<MultiplayerInterface>().roomNameText.text;
	}

	public override void PerformClickActionsPopup (GameObject button, int id)
	{
		base.PerformClickActionsPopup (button, id);

		if (button.name == "CloseButton") {
			ClosePopup(true);
		} 
	}
}

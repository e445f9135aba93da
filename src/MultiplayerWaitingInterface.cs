/*
 * Runs the waiting screen inside a Photon room before a multiplayer race. Start fills localized
 * texts, finds the PhotonView and LoadMultiplayerGame on the scene object
 * MultiplayerScriptsHolder, shows the local plane in slot 0 and opponents in slots 1 onward. Each
 * client marks itself with the Waiting player property; the master polls the others and unlocks
 * Play only when all of them are waiting. Join, leave and master-switch callbacks rebuild the
 * opponent list, reassign colors by player order and move the Play button and share panel to
 * whoever is master.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Photon;
using ExitGames.Client.Photon;
[System.Serializable]
public class MultiplayerWaitingInterface: GenericInterfaceController {
	[System.Serializable]
	public struct UIPlayer
	{
		public Text playerName;
		public Image playerColor;	
	}
	/// <summary>
	/// Entry 0 is the local player; otherPlayers[i] is shown in entry i + 1.
	/// </summary>
	public UIPlayer[] playerUI;
	/// <summary>
	/// Indexed by each player's Color property, which the master sets to 0 for itself and i + 1 for
	/// the i-th other player.
	/// </summary>
	public Sprite[] supportedColors;
	public Text roomNameText;
	public Text playerRoomNameText;
	public Text shareButtonText;
	public GameObject sharePannel;
	public Text waitingText;
	public Text playText;
	public MyButton playButton;
	string textToShare;
	PhotonView view;
	LoadMultiplayerGame loadMultiplayerGame;
	bool allPlayersRedy;
	public override void Start() {
		base.Start();
		Advertisements.Instance.HideBanner();
		roomNameText.text = TextLoaderManager.GetText(TextIds.RoomName.ToString(), true);
		shareButtonText.text = TextLoaderManager.GetText(TextIds.ShareRoom.ToString(), true);
		textToShare = TextLoaderManager.GetText(TextIds.RoomShareText.ToString(), true);
		playText.text = TextLoaderManager.GetText(TextIds.Play.ToString(), true);
		MultiplayerInterface.inRoom = true;
		GameObject multiplayerScripts = GameObject.Find("MultiplayerScriptsHolder");
		view = multiplayerScripts.GetComponent<PhotonView>();
		loadMultiplayerGame = multiplayerScripts.GetComponent<LoadMultiplayerGame>();
		InstantiatePlayer();

		HideAllOponents();
		// A room whose visible property is false is treated as private, so only its master gets
		// the share panel with the room name to send.
		if(PhotonNetwork.isMasterClient && !(bool)PhotonNetwork.room.CustomProperties["visible"])
		{
			sharePannel.SetActive(true);
			playerRoomNameText.text = PhotonNetwork.room.Name;
		}
		else
			sharePannel.SetActive(false);
		
		if(!PhotonNetwork.isMasterClient)
			playButton.gameObject.SetActive(false);
		else 
			playButton.gameObject.SetActive(true);
		UpdateOtherPlayers();
		// Asks the master to push a color refresh to every other client.
		view.RPC("ColorRequested", PhotonTargets.MasterClient, PhotonNetwork.player.NickName);
		IAmReady();
		StartCoroutine(WaitForPlayers());
	}
	void IAmReady()
	{
		// The master's WaitForPlayers reads this Waiting flag from every other player.
		ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable { { "Waiting", true }
		};
		PhotonNetwork.player.SetCustomProperties(customProperties);
	}
	/// <summary>
	/// Keeps Play non-interactable until the loop ends. Only the master sets allPlayersRedy, so on
	/// other clients the loop runs every 0.1 seconds until that client becomes master. With no
	/// other players the master unlocks Play after the first wait.
	/// </summary>
	IEnumerator WaitForPlayers() {
		Debug.Log("Wait for players " + PhotonNetwork.otherPlayers.Length);
		allPlayersRedy = false;
		playButton.interactable =false;
		while(!allPlayersRedy)
		{
			yield return new WaitForSeconds(0.1f);
			if(PhotonNetwork.isMasterClient)
			{
				allPlayersRedy = true;
				for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++) {
					bool otherPlayerIsWaiting = false;
					// A player whose Waiting property is missing or not a bool lands in the catch
					// and counts as not ready.
					try {
						otherPlayerIsWaiting = (bool)PhotonNetwork.otherPlayers[i].CustomProperties["Waiting"];
						Debug.Log(PhotonNetwork.otherPlayers[i].NickName + " is ready " + otherPlayerIsWaiting);
					} catch {
						Debug.Log("Player " + PhotonNetwork.otherPlayers[i].NickName + " is not ready");
					}
						
					if(!otherPlayerIsWaiting)
						allPlayersRedy = false;
				}
			}
		}
		playButton.interactable =true;
	}
	void HideAllOponents()
	{
		// Starts at 1 so the local player's entry and plane in slot 0 stay; only the first child
		// of each other position is destroyed.
		for (int i = 1; i < playerUI.Length; i++) {
			playerUI[i].playerName.transform.parent.gameObject.SetActive(false); 
		}
		for (int i = 1; i < loadMultiplayerGame.planePositions.Length; i++) {
			if(loadMultiplayerGame.planePositions[i].childCount>0)
				DestroyObject(loadMultiplayerGame.planePositions[i].GetChild(0).gameObject);
		}
	}
	void StartRace()
	{
		// A one-player room is logged as a bot race; every branch sends GameOn to all clients, and
		// only the analytics event differs.
		if(PhotonNetwork.room.MaxPlayers == 1)
		{
			Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Multiplayer:Bot");
			view.RPC("GameOn", PhotonTargets.All);
		}
		else{
			if(!(bool)PhotonNetwork.room.CustomProperties["visible"])
				Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Multiplayer:Private");
			else 
				Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Multiplayer:Public");
			view.RPC("GameOn", PhotonTargets.All);
		}
	}
	/// <summary>
	/// Same steps as the BackButton click; leaving the room later reaches OnLeftRoom, which reloads
	/// the multiplayer interface.
	/// </summary>
	public override void BackButtonPresssed() {
		base.BackButtonPresssed();
		MultiplayerInterface.inRoom = false;		
		CancelInvoke();
		SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
		PhotonNetwork.LeaveRoom();
		DisableButtons();
	}
	public override void PerformClickActions(GameObject button, int id) {
		base.PerformClickActions(button, id);

		if (button.name == "BackButton") {
			MultiplayerInterface.inRoom = false;
			CancelInvoke();
			SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
			PhotonNetwork.LeaveRoom();
			DisableButtons();
		}
		 if (button.name == "PlayButton") {
			// Closing the room first keeps new players from joining once the race is started.
			PhotonNetwork.room.IsOpen =false;
			StartRace();
		}
		 if (button.name == "ShareButton") {

			// The shared text is the localized share message, a space, then the room name shown on
			// the panel.
			string finalText = textToShare + " " + playerRoomNameText.text;
			Debug.Log(finalText);
			NativeShare nativeShare = new NativeShare();
			nativeShare.SetText(finalText);
			nativeShare.Share();
		}
	}
	void InstantiatePlayer()
	{
		// Runs before the plane is spawned, so the Color property must already be set for the
		// local player.
		SetPlayerColor();

		GameObject playerPlane = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + GameStatus.SelectedPlane +"-Graphics"));
		
		// Passing false keeps the prefab's local transform, so the plane takes the pose of slot 0.
		playerPlane.transform.SetParent(loadMultiplayerGame.planePositions[0],false);
		playerPlane.GetComponent<PlaneVisuals>().PreparePlaneToShow();
		playerPlane.GetComponent<PlaneVisuals>().UpdateVisualUpgrades(Singleton<GameManager>.Instance.GameStatus.GetMyPlaneVisualUpgrade(Singleton<GameManager>.Instance.GameStatus.SelectedPlane));
		
		Destroy(playerPlane.GetComponent<PhotonView>());
		Destroy(playerPlane.GetComponent<TransformSync>());
	}
	void InstantiateOpponent(int position, PlaneName name, UpgradeVisual planeUpgrades)
	{

		GameObject playerPlane = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + name +"-Graphics"));
		
		playerPlane.transform.SetParent(loadMultiplayerGame.planePositions[position],false);
		playerPlane.GetComponent<PlaneVisuals>().PreparePlaneToShow();
		playerPlane.GetComponent<PlaneVisuals>().UpdateVisualUpgrades(planeUpgrades);

		Destroy(playerPlane.GetComponent<PhotonView>());
		Destroy(playerPlane.GetComponent<TransformSync>());
		
	}
	/// <summary>
	/// Also enables the UI entry of each other player, so it needs as many playerUI entries as
	/// players in the room.
	/// </summary>
	public void SetPlayerColor()
	{
		int color = (int)PhotonNetwork.player.CustomProperties["Color"];
		playerUI[0].playerColor.sprite = supportedColors[color];
		playerUI[0].playerName.text = PhotonNetwork.player.NickName;
		for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++) {
			color = (int)PhotonNetwork.otherPlayers[i].CustomProperties["Color"];
			playerUI[i+1].playerName.transform.parent.gameObject.SetActive(true);
			playerUI[i+1].playerName.text = PhotonNetwork.otherPlayers[i].NickName;
			playerUI[i+1].playerColor.sprite = supportedColors[color];
		}
	}
	/// <summary>
	/// Rebuilds every opponent from scratch: old planes are removed, then each other player's Plane
	/// property is deserialized into MyPlane and spawned in slot i + 1. On the master it also
	/// reassigns colors, and it refreshes the waiting text and room visibility from the player
	/// count.
	/// </summary>
	void UpdateOtherPlayers()
	{
		StartCoroutine(WaitForPlayers());
		HideAllOponents();
		for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++) {
			Debug.Log(PhotonNetwork.otherPlayers[i].NickName);
			MyPlane plane = MultiplayerSerialization.Deserialize<MyPlane>((string)PhotonNetwork.otherPlayers[i].CustomProperties["Plane"]);
			InstantiateOpponent(i+1,plane.name, plane.upgradeVisual);

			if(PhotonNetwork.isMasterClient)
			{
				// Colors follow the current otherPlayers order, so after a player leaves the
				// remaining players can get a new number.
				ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable { { "Color", i+1 }
				};
				PhotonNetwork.otherPlayers[i].SetCustomProperties(customProperties);
			}
		}
	
		// A full room is hidden from listings; below capacity it is shown again only if its
		// visible property is true, and the text reads like "Waiting 2/4", counting the local
		// player.
		if(PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
		{
			PhotonNetwork.room.IsVisible = false;
			if(PhotonNetwork.isMasterClient)
				waitingText.text = "Room full, press Play to start";
			else 
				waitingText.text = "Room full, Waiting for owner to start!";
		}
		else {

			if((bool)PhotonNetwork.room.CustomProperties["visible"])
				PhotonNetwork.room.IsVisible = true;
			waitingText.text = TextLoaderManager.GetText(TextIds.Waiting.ToString(), true)+ " " + (PhotonNetwork.room.PlayerCount) + "/" + PhotonNetwork.room.MaxPlayers;
		}

		SetPlayerColor();
		view.RPC("ColorRequested", PhotonTargets.MasterClient, PhotonNetwork.player.NickName);

	}
	public void ColorRequested(string playerName)
	{
		// Only the master answers, forwarding the request to every other client.
		if(PhotonNetwork.isMasterClient)
			view.RPC("SetPlayerColor", PhotonTargets.Others, playerName);
	}
	void OnLeftRoom() {
		Debug.Log("LEFT ROOM");
		// Reloads the multiplayer interface behind a loading screen once Photon reports that the
		// room has been left.
		AssetsLoader.Load(GUIInterfaceNames.MultiplayerInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen, false);
	}
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		Debug.Log("PHOTON PLAYER CONNECTED");
		UpdateOtherPlayers();
	}
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		// Rebuilding removes the departed player's slot and plane and can make a full room visible
		// again.
		UpdateOtherPlayers();
		Disconnected();
	}
	public void ShowPannel()
	{
		try
		{

		}
		catch{
			Disconnected();
		}
	}
	void Disconnected()
	{

	}
	void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		// Built on every client, but only the new master writes it into the room properties.
		ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable { { "xp", GameStatus.TotalXP },
			{ "plane", GameStatus.SelectedPlane.ToString() },
			{ "player", GameStatus.PlayerName } };
		
		if(PhotonNetwork.isMasterClient)
		{
			
			playButton.gameObject.SetActive(true);
			// The new master takes color 0, matching the slot 0 it already uses for itself.
			ExitGames.Client.Photon.Hashtable colorProperties = new ExitGames.Client.Photon.Hashtable { { "Color", 0 }
			};
			PhotonNetwork.player.SetCustomProperties(colorProperties);
			PhotonNetwork.room.SetCustomProperties(customProperties);

			if(!(bool)PhotonNetwork.room.CustomProperties["visible"])
			{
				sharePannel.SetActive(true);
				playerRoomNameText.text = PhotonNetwork.room.Name;
			}
		}
		else 
		{
			
			playButton.gameObject.SetActive(false);
		}
	}
}

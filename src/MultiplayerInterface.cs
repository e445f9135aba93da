/*
 * Drives the multiplayer lobby screen. On Start it fills the localized labels, wires the name and
 * private-room inputs, disables the action buttons and connects to Photon; if already connected,
 * it goes straight to joining the lobby. Photon callbacks then update the status log and its
 * colour, enable the buttons once the lobby is joined, and rebuild the room list. Clicks route
 * through PerformClickActions to create, join or random-join calls, and each of those first sends
 * the player's name and properties through SetPlayerData. The isVisible and joinButton fields
 * carry the last click's intent into CreateRoom and into the join-failure callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerInterface : GenericInterfaceController
{
    /// <summary>
    /// Static, so the value outlives this screen; ConnectToPhoton leaves it false on both of its
    /// branches.
    /// </summary>
    public static bool inRoom;
    
    public Text log;
    public Image logImage;
    public InputField playerNameText;
    public InputField roomNameText;
    public MyButton[] buttons;
    public Transform roomHolder;
    public GameObject roomElement;
    public Text yourNameTitleText;
    public Text yourNameText;

    public Text createRoomText;
    public Text joinRandomText;
    public Text createPrivateText;
    public Text joinPrivateTitleText;
    public Text joinPrivateText;

    public Button joinPrivateButton;

    public Sprite enableJoinPrivateButtonSprite;
    public Sprite disableJoinPrivateButtonSprite;

    /// <summary>
    /// Counts create attempts rejected because the room name was taken, and GenerateRoomName
    /// appends it from the first clash on. Nothing here resets it, so it keeps growing for the life
    /// of this component.
    /// </summary>
    private int nrOffails;

    /// <summary>
    /// True from OnJoinedLobby until OnLeftLobby; UpdateButtons copies it onto every entry of
    /// buttons.
    /// </summary>
    private bool joinedLobby;

    private InputField.SubmitEvent submitEvent;
    private InputField.SubmitEvent submitRoomNameEvent;

    /// <summary>
    /// Set by the CreateRoom, JoinRandom and CreatePrivate clicks and read by CreateRoom for both
    /// the room's IsVisible option and its "visible" property.
    /// </summary>
    private bool isVisible;
    /// <summary>
    /// True only when the last join came from the private-room field, so OnPhotonJoinRoomFailed
    /// shows its popup for that path alone.
    /// </summary>
    private bool joinButton = false;

    /// <summary>
    /// Height of one list row, taken as the element height plus the layout spacing and recomputed
    /// for each room shown.
    /// </summary>
    private float roomRowHeight;

    /// <summary>
    /// Caps created rooms and is also passed as the expected size when joining a random room.
    /// </summary>
    private const int maxRoomPlayers = 6;
    
    public override void Start()
    {
        Advertisements.Instance.HideBanner(); // Hide banner on Multiplayer screen
        
        base.Start();
        playerNameText.text = GameStatus.PlayerName;

        // Update name when input end
        submitEvent = new InputField.SubmitEvent();
        submitEvent.AddListener(UpdateName);
        playerNameText.onEndEdit = submitEvent;

        // Update button join when input end in join room private input
        submitRoomNameEvent = new InputField.SubmitEvent();
        submitRoomNameEvent.AddListener(UpdateJoinButton);
        roomNameText.onEndEdit = submitRoomNameEvent;

        // At this point joinedLobby is still false, so UpdateButtons disables every button, and
        // the empty string disables the private join button until text is entered.
        UpdateTextLanguage();
        UpdateButtons();
        UpdateJoinButton(string.Empty);
        // Runs last because its already-connected branch writes to the log and starts the lobby
        // join at once.
        ConnectToPhoton();
    }

    private void UpdateTextLanguage()
    {
        yourNameTitleText.text = TextLoaderManager.GetText(TextIds.Your.ToString()) + " " + TextLoaderManager.GetText(TextIds.Name.ToString());
        yourNameText.text = TextLoaderManager.GetText(TextIds.Your.ToString()) + " " + TextLoaderManager.GetText(TextIds.Name.ToString());
        createRoomText.text = TextLoaderManager.GetText(TextIds.Create.ToString()) + "\n" + TextLoaderManager.GetText(TextIds.Room.ToString());
        joinRandomText.text = TextLoaderManager.GetText(TextIds.Join.ToString()) + "\n" + TextLoaderManager.GetText(TextIds.Random.ToString());
        createPrivateText.text = TextLoaderManager.GetText(TextIds.Create.ToString()) + "\n" + TextLoaderManager.GetText(TextIds.Private.ToString());
        joinPrivateTitleText.text = TextLoaderManager.GetText(TextIds.Join.ToString()) + " " + TextLoaderManager.GetText(TextIds.Private.ToString());
        joinPrivateText.text = TextLoaderManager.GetText(TextIds.Room.ToString()) + " " + TextLoaderManager.GetText(TextIds.Name.ToString());
    }

    /// <summary>
    /// Runs when the name field finishes editing, and from GenerateRoomName with a random fallback
    /// name; the name is saved to persistent status each time.
    /// </summary>
    private void UpdateName(string name)
    {
        Debug.Log("UPDATE NAME " + name);
        GameStatus.PlayerName = name;
        GameStatus.SaveGameStatus(false);
    }

    /// <summary>
    /// Any non-empty text, even whitespace, enables the button and swaps in the enabled sprite; an
    /// empty string disables it.
    /// </summary>
    private void UpdateJoinButton(string roomName)
    {
        if (roomName != string.Empty)
        {
            joinPrivateButton.interactable = true;
            joinPrivateButton.GetComponent<Image>().sprite = enableJoinPrivateButtonSprite;
        }
        else
        {
            joinPrivateButton.interactable = false;
            joinPrivateButton.GetComponent<Image>().sprite = disableJoinPrivateButtonSprite;
        }
    }

    public override void BackButtonPresssed()
    {
        base.BackButtonPresssed();

        SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

        // The title scene is loaded before Disconnect is called.
        AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.TitleScreenInterface.ToString(),
            InterfaceLoadingType.UseLoadingScreen);

        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Each branch matches the clicked object's name on its own, so only the matching action runs.
    /// </summary>
    public override void PerformClickActions(GameObject button, int id)
    {
        base.PerformClickActions(button, id);

        // back button
        if (button.name == "BackButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);

            AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.TitleScreenInterface.ToString(),
                InterfaceLoadingType.UseLoadingScreen);

            PhotonNetwork.Disconnect();
        }

        // Create room button
        if (button.name == "CreateRoom")
        {
            isVisible = true;
            CreateRoom(false);
        }

        // Join random room
        if (button.name == "JoinRandom")
        {
            isVisible = true;
            JoinRandomRoom();
        }

        // Join button
        if (button.name == "Join")
        {
            joinButton = false;
            // A Join button sits inside a room row, so the room name comes from the RaceRoom
            // component on its parent.
            JoinRoom(button.transform.parent.GetComponent<RaceRoom>().GetRoomName());
        }

        // Create private
        if (button.name == "CreatePrivate")
        {
            isVisible = false;
            CreateRoom(false);
        }

        // Join private
        if (button.name == "JoinPrivate")
        {
            joinButton = true;
            // A click on an empty field does nothing, although joinButton has already been set.
            if (roomNameText.text != string.Empty)
            {
                JoinRoom(roomNameText.text);
            }
        }
    }

    /// <summary>
    /// Generate a room name if server is not created by user
    /// </summary>
    /// <returns>Return the room name</returns>
    private string GenerateRoomName()
    {
        // An empty name becomes "Player_" plus a number from 1000 to 9998, since the int overload
        // of Random.Range excludes its upper bound, and it is saved through UpdateName.
        if (string.IsNullOrEmpty(GameStatus.PlayerName))
        {
            UpdateName("Player_" + UnityEngine.Random.Range(1000, 9999));
        }

        // For a player named "Ace", the first try is "Ace_Room", and after two name clashes it is
        // "Ace_Room_2".
        if (nrOffails == 0)
            return GameStatus.PlayerName + "_Room";
        else
            return GameStatus.PlayerName + "_Room_" + nrOffails;
    }

    private void SetPlayerData()
    {
        // Called first so an empty player name is filled in before it is sent to Photon.
        GenerateRoomName();
        PhotonNetwork.playerName = GameStatus.PlayerName;

        // set custom properties for plane type and multi-room player count
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable
        {
            { "Plane", MultiplayerSerialization.Serialize(new MyPlane(GameStatus.SelectedPlane, GameStatus.GetMyPlaneVisualUpgrade(GameStatus.SelectedPlane))) },
            { "Color", 0 },
            { "Ready", false },
            { "Waiting", false }
        };
        // Every create or join resets Color, Ready and Waiting and sends the currently selected
        // plane in serialized form.
        PhotonNetwork.player.SetCustomProperties(customProp);
    }

    /// <summary>
    /// Connect to multiplayer game
    /// </summary>
    private void ConnectToPhoton()
    {
        // When already connected no connect callback follows, so the log is set to connected and
        // the lobby is joined here instead.
        if (!PhotonNetwork.connected)
        {
            Debug.Log("photon is connecting");
            PhotonNetwork.ConnectUsingSettings(GameManager.version);
            GameManager.Instance.Analytics.NewDesignEvent("Multiplayer:NotPlaying");
            logImage.color = Color.white;
            log.text = TextLoaderManager.GetText(TextIds.Connecting.ToString());

            inRoom = false;
        }
        else
        {
            Debug.Log("Photon already connected");
            logImage.color = Color.green;
            log.text = TextLoaderManager.GetText(TextIds.Connected.ToString());
            // Calls the master-server callback directly, which starts the lobby join.
            OnConnectedToMaster();
            if (inRoom)
            {
                inRoom = false;
            }
        }
    }

    /// <summary>
    /// Create room
    /// </summary>
    private void CreateRoom(bool isRandom)
    {
        // isRandom is true only on the fallback after a random join fails. That room always gets a
        // GUID name, so it cannot clash, and it is always visible.
        SetPlayerData();

        // options for creating room
        RoomOptions options = new RoomOptions()
        {
            MaxPlayers = maxRoomPlayers,
            IsVisible = isRandom || isVisible,
            CustomRoomPropertiesForLobby = new[] { "xp", "plane", "player", "visible" } // Custom properties of room
        };

        // custom room properties
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable
        {
            { "xp", GameStatus.TotalXP },
            { "plane", GameStatus.SelectedPlane.ToString() },
            { "player", GameStatus.PlayerName },
            { "visible", isVisible }
        };
        // The four keys above are listed for the lobby, so the room list can read "player" and
        // "plane" and random joins can filter on "xp" and "visible".
        options.CustomRoomProperties = customProp;
        
        // create new room
        if (isRandom)
        {
            PhotonNetwork.CreateRoom(Guid.NewGuid().ToString(), options, TypedLobby.Default);
        }
        else
        {
            PhotonNetwork.CreateRoom(GenerateRoomName(), options, TypedLobby.Default);
        }
    }

    /// <summary>
    /// Join multiplayer room with specific name
    /// </summary>
    /// <param name="roomName">Room name where you want to join</param>
    private void JoinRoom(string roomName)
    {
        SetPlayerData();

        PhotonNetwork.JoinRoom(roomName);
    }

    /// <summary>
    /// Join random room
    /// </summary>
    private void JoinRandomRoom()
    {
        SetPlayerData();

        // properties for room that we want to join random
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();

        // Photon matches these properties by equality, so only rooms with exactly this XP and
        // visible set to true qualify; when none match, OnPhotonRandomJoinFailed creates one.
        roomProperties.Add("xp", GameStatus.TotalXP);
        roomProperties.Add("visible", true); // add is visible

        // join the random room
        PhotonNetwork.JoinRandomRoom(roomProperties, maxRoomPlayers);
    }

    /// <summary>
    /// Update all to buttons to enable or disable
    /// </summary>
    private void UpdateButtons()
    {
        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = joinedLobby;
        }
    }

    /// <summary>
    /// Clear all existing rooms
    /// </summary>
    private void ClearRooms()
    {
        // Only active children are destroyed, so an inactive template stays. Destroy takes effect
        // after the frame, so childCount does not shrink while the loop runs.
        for(int i = 0; i < roomHolder.childCount; i++)
        {
            if (roomHolder.GetChild(i).gameObject.activeSelf)
                Destroy(roomHolder.GetChild(i).gameObject);
        }
        // Reset rooms list
        roomHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(roomHolder.GetComponent<RectTransform>().sizeDelta.x, 0);
    }

    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);

        // Retry connecting after a delay
        Invoke("ConnectToPhoton", 10f);
    }

    /// <summary>
    /// Photon callback that rebuilds the list from scratch and adds one row and one row of height
    /// for each open, visible room.
    /// </summary>
    private void OnReceivedRoomListUpdate()
    {
        Debug.Log(PhotonNetwork.countOfPlayersOnMaster);
        ClearRooms();
        foreach (var room in PhotonNetwork.GetRoomList())
        {
            // only show rooms that are open and visible
            if (room.IsOpen == true && room.IsVisible == true)
            {
                // With an element height of 80 and spacing of 10, each shown room adds 90, so
                // three rooms give the holder a height of 270 after ClearRooms reset it to 0.
                SetScroolRectDimmension();
                GameObject go = Instantiate(roomElement);
                go.transform.SetParent(roomElement.transform.parent, false);
                go.SetActive(true);
                Debug.Log("ASTA CITESC " + (string)room.CustomProperties["player"]);
                // The string casts rely on every listed room carrying "player" and "plane", which
                // CreateRoom always sets.
                go.GetComponent<RaceRoom>().Initialize(room.Name, (string)room.CustomProperties["player"],
                    (string)room.CustomProperties["plane"], room.PlayerCount, room.MaxPlayers);
            }
        }
    }

    private void SetScroolRectDimmension()
    {
        float roomElementHeight = roomElement.GetComponent<RectTransform>().rect.height;
        float spacing = roomHolder.GetComponent<VerticalLayoutGroup>().spacing;
        roomRowHeight = roomElementHeight + spacing;
        roomHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(roomHolder.GetComponent<RectTransform>().sizeDelta.x, roomHolder.GetComponent<RectTransform>().sizeDelta.y + roomRowHeight);
    }

    private void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonRandomJoinFailed  cause: " + codeAndMsg[1]);
        // No matching room was found, so a visible, GUID-named room is created instead.
        CreateRoom(true);
    }

    // failed to create room because of duplicate namess
    private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        // Only a taken name is retried, under a new name.
        if ((short)codeAndMsg[0] != ErrorCode.GameIdAlreadyExists)
            return;
        // A clash on "Ace_Room" raises the count to 1 and retries as "Ace_Room_1"; any other
        // failure code is ignored.
        nrOffails++;
        CreateRoom(false);
    }

    // show popup that could not join private room because not found the room
    private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        if (joinButton == true)
        {
            // The flag is cleared so later failures from list joins show no popup.
            AssetsLoader.Load(PopupNames.PrivateRoomErrorPopup.ToString(), this);
            joinButton = false;
        }
    }

    private void OnCreatedRoom()
    {
    }

    private void OnJoinedRoom()
    {
        // Any successful join, from a list row, a private name or a random match, moves to the
        // waiting scene.
        AssetsLoader.Load(SceneNames.MultiplayerWaiting.ToString(), GUIInterfaceNames.MultiplayerWaitingInterface.ToString(), InterfaceLoadingType.UseLoadingScreen, true);
    }

    private void OnConnectedToPhoton()
    {
    }

    private void OnJoinedLobby()
    {
        logImage.color = Color.green;
        log.text = TextLoaderManager.GetText(TextIds.Connected.ToString());
        joinedLobby = true;
        // The buttons become usable only from here on, because create and join calls need the
        // lobby.
        UpdateButtons();
    }

    private void OnLeftLobby()
    {
        joinedLobby = false;
        UpdateButtons();
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("ON FAILED");
        logImage.color = Color.red;
        log.text = TextLoaderManager.GetText(TextIds.FailedToConnect.ToString());

        // Closing this popup triggers PopupWasClosed, which schedules a reconnect.
        AssetsLoader.Load(PopupNames.MultiplayerErrorPopup.ToString(), this);
        ClearRooms();
    }

    private void OnConnectedToMaster()
    {
        // Reached both from Photon after connecting to the master server and directly from
        // ConnectToPhoton; a successful join leads to OnJoinedLobby.
        PhotonNetwork.JoinLobby(new TypedLobby("aaa", LobbyType.Default));
    }

    private void OnPhotonMaxCccuReached()
    {
        logImage.color = Color.red;
        log.text = "Reached max number of users";
    }

    private void OnDisconnectedFromPhoton()
    {
        Debug.Log("DISCONNECTED");
        logImage.color = Color.red;
        log.text = TextLoaderManager.GetText(TextIds.Disconnected.ToString());
        ClearRooms();
    }

    private void OnConnectionFail(DisconnectCause cause)
    {
        logImage.color = Color.red;
        log.text = TextLoaderManager.GetText(TextIds.FailedToConnect.ToString());
    }

    public override void OnDestroy()
    {
        // On destroy cancel all recurrent actions
        CancelInvoke();

        // On destroy remove all virtual methods for update name
        submitEvent.RemoveAllListeners();
        submitRoomNameEvent.RemoveAllListeners();

        base.OnDestroy();
    }
}

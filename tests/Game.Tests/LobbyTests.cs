/*
 * Checks the multiplayer lobby and the waiting room against a test Photon server: connecting,
 * listing rooms, creating and joining them, changing the master and starting a race. Lobby builds
 * the needed interface and popup prefabs in code and registers the MultiplayerWaiting scene, whose
 * holder carries a PhotonView, before it loads the lobby. Enter clicks a button, steps once, and
 * returns the waiting room if one opened. Player and AddRoom fill in other clients' properties
 * under the same keys the game sets, so the lobby and the waiting room read them as they would a
 * real peer's.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : GameTest
{
    // The title screen opens the lobby (the prefabs and the waiting scene in place); it connects unless told not to.
    static MultiplayerInterface Lobby(string playerName = "Ann", bool connect = true)
    {
        Prefabs.StartGame();
        Singleton<GameManager>.Instance.GameStatus.PlayerName = playerName;
        Prefabs.Make<MultiplayerInterface>("Interfaces/MultiplayerInterface", lobby =>
        {
            // The three room actions, which the lobby enables once connected. Index 0 is
            // CreateRoom.
            lobby.buttons = new[] { Prefabs.Button(lobby, "CreateRoom"), Prefabs.Button(lobby, "JoinRandom"), Prefabs.Button(lobby, "CreatePrivate") };
            lobby.joinPrivateButton = Prefabs.Button(lobby, "JoinPrivate");
            lobby.joinPrivateButton.gameObject.AddComponent<Image>();
            Prefabs.Button(lobby, "BackButton");
            // The hidden room template is 90 high and the layout spacing is 10, so each listed
            // room adds 100 to the holder: 100 for one room, 200 for two.
            lobby.roomHolder = Prefabs.Child(lobby.transform, "Rooms").AddComponent<RectTransform>();
            lobby.roomHolder.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 10;
            lobby.roomElement = Prefabs.Child(lobby.roomHolder, "RaceRoom");
            lobby.roomElement.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 90);
            Prefabs.Fill(lobby.roomElement.AddComponent<RaceRoom>());
            Prefabs.Child(lobby.roomElement.transform, "Join").AddComponent<MyButton>();
            lobby.roomElement.SetActive(false);
        });
        Prefabs.Make<MultiplayerWaitingInterface>("Interfaces/MultiplayerWaitingInterface", room =>
        {
            // Four player slots, each with a name text and a color image.
            room.playerUI = new MultiplayerWaitingInterface.UIPlayer[4];
            for (int i = 0; i < 4; i++)
            {
                Transform slot = Prefabs.Child(room.transform, "Player" + i).transform;
                room.playerUI[i].playerName = Prefabs.Child(slot, "Name").AddComponent<Text>();
                room.playerUI[i].playerColor = Prefabs.Child(slot, "Color").AddComponent<Image>();
            }
            room.sharePannel = Prefabs.Child(room.transform, "SharePanel");
            Prefabs.Button(room.sharePannel.transform, "ShareButton");
            Prefabs.Button(room, "BackButton");
        }, "playButton=PlayButton");
        // The waiting scene's holder is named MultiplayerScriptsHolder and carries the PhotonView
        // that the guest test's RPC targets.
        Host.RegisterScene("MultiplayerWaiting", () => Prefabs.Make<LoadMultiplayerGame>(null).gameObject.AddComponent<PhotonView>().name = "MultiplayerScriptsHolder");
        foreach (string name in new[] { "Bombardier", "Fokker" })
        {
            // Graphics for both planes, so the waiting room can place each player's plane.
            Prefabs.Make<PlaneVisuals>("Airplanes/Graphics/" + name + "-Graphics").name = name;
        }
        // Other issues' screens: placeholders.
        Prefabs.Make<GenericInterfaceController>("Interfaces/TitleScreenInterface");
        Prefabs.Make<GenericInterfaceController>("Interfaces/MultiplayerInGameInterface");
        Prefabs.Make<MultiplayerErrorPopup>("Popups/MultiplayerErrorPopup", popup => Prefabs.Button(popup, "CloseButton"));
        Prefabs.Make<PrivateRoomErrorPopup>("Popups/PrivateRoomErrorPopup", popup => Prefabs.Button(popup, "CloseButton"));
        Singleton<GameManager>.Instance.AssetsLoader.Load("MultiplayerInterface", LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen);
        // With connect false no step is taken, so the caller still sees the CONNECTING state.
        Host.Steps(connect ? 0.1f : 0);
        return Prefabs.Current<MultiplayerInterface>();
    }

    // What another client's game sets on its player and its room.
    static Hashtable Player(bool waiting)
    {
        // A serialized Fokker, color 0 and a waiting flag. With waiting false, the master's Play
        // button stays disabled.
        return new Hashtable { { "Plane", MultiplayerSerialization.Serialize(new MyPlane(PlaneName.Fokker, null)) }, { "Color", 0 }, { "Waiting", waiting } };
    }

    static void AddRoom(string name, int xp = 0, bool open = true, bool visible = true)
    {
        // Six seats. The xp property is what JoinRandom matches on, so a 500-xp room is passed
        // over by a player with 0 xp.
        PhotonServer.AddRoom(name, "Bob", 6, open, visible, new Hashtable { { "xp", xp }, { "plane", "Fokker" }, { "player", "Bob" }, { "visible", visible } }, Player(true));
    }

    static void Type(InputField field, string text)
    {
        field.text = text;
        // Setting text does not raise onEndEdit, so it is invoked here, as a user finishing the
        // edit would.
        field.onEndEdit.Invoke(text);
    }

    static MultiplayerWaitingInterface Enter(Component screen, string button)
    {
        Prefabs.Click(screen, button);
        // One step lets the waiting scene load. The result is null if no waiting room opened.
        Host.Step();
        return Prefabs.Current<MultiplayerWaitingInterface>();
    }

    [Fact]
    public void LobbyConnectsJoinsItsLobbySavesTheNameAndGoesBack()
    {
        MultiplayerInterface lobby = Lobby("Ann", false);
        Host.Step();
        Assert.False(Advertisements.Instance.BannerShown);
        Assert.Equal("Ann", lobby.playerNameText.text);
        Assert.Equal("CONNECTING...", lobby.log.text);
        Assert.False(lobby.buttons[0].interactable);
        Host.Steps(0.1f);
        Assert.Equal("CONNECTED", lobby.log.text);
        Assert.True(lobby.buttons[0].interactable);
        // Opened again while connected, it joins the lobby itself.
        Singleton<GameManager>.Instance.AssetsLoader.Load("MultiplayerInterface", LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen);
        Host.Steps(0.1f);
        lobby = Prefabs.Current<MultiplayerInterface>();
        Assert.True(lobby.buttons[0].interactable);
        Type(lobby.playerNameText, "Bea");
        Assert.Equal("Bea", new GameStatusTracker().PlayerName);
        Prefabs.Click(lobby, "BackButton");
        // Back loads TitleScreen and disconnects.
        Assert.Equal("TitleScreen", Host.LoadedScenes[^1]);
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void FailedConnectionShowsTheErrorAndRetriesTenSecondsAfterThePopupCloses()
    {
        PhotonServer.FailNextConnect = true;
        MultiplayerInterface lobby = Lobby();
        Assert.Equal("FAILED TO CONNECT", lobby.log.text);
        MultiplayerErrorPopup error = Prefabs.Open<MultiplayerErrorPopup>();
        Assert.Equal((TextLoaderManager.GetText("ConnectionErrorTitle"), TextLoaderManager.GetText("ConnectionErrorBody")), (error.title.text, error.body.text));
        Prefabs.Click(error, "CloseButton");
        Assert.Null(Prefabs.Open<MultiplayerErrorPopup>());
        // The retry comes 10 seconds after the popup closes: the client is still disconnected
        // after 9.5 and connected after 10.5.
        Host.Steps(9.5f);
        Assert.False(PhotonNetwork.connected);
        Host.Steps(1f);
        Assert.Equal("CONNECTED", lobby.log.text);
    }

    [Fact]
    public void RoomListShowsOpenVisibleRoomsAndJoinsOne()
    {
        Sprite icon = new Sprite();
        Host.Assets["PlaneImages/Fokker_Icon"] = icon;
        AddRoom("Bob_Room");
        // Closed and hidden rooms are left out of the list.
        AddRoom("Closed", open: false);
        AddRoom("Hidden", visible: false);
        MultiplayerInterface lobby = Lobby();
        RaceRoom[] entries = lobby.roomHolder.GetComponentsInChildren<RaceRoom>();
        Assert.Single(entries);
        // The entry's xp text shows the player count, 1 of 6.
        Assert.Equal(("Bob", icon, "1/6"), (entries[0].playerName.text, entries[0].plane.sprite, entries[0].xp.text));
        Assert.Equal(100, ((RectTransform)lobby.roomHolder).sizeDelta.y);
        AddRoom("Cy_Room");
        Host.Step();
        entries = lobby.roomHolder.GetComponentsInChildren<RaceRoom>();
        Assert.Equal(2, entries.Length);
        Assert.Equal(200, ((RectTransform)lobby.roomHolder).sizeDelta.y);
        Assert.NotNull(Enter(entries[0], "Join"));
        Assert.Equal("Bob_Room", PhotonNetwork.room.Name);
    }

    [Fact]
    public void CreateRoomNamesTheRoomAfterANewPlayerNameAndOpensTheWaitingRoom()
    {
        // An empty name is replaced with Player_ and four digits, saved, and used for the room
        // name.
        Assert.NotNull(Enter(Lobby(""), "CreateRoom"));
        string name = new GameStatusTracker().PlayerName;
        Assert.Matches("^Player_[0-9]{4}$", name);
        Room room = PhotonNetwork.room;
        Assert.Equal((name + "_Room", true, 6), (room.Name, room.IsVisible, room.MaxPlayers));
        Assert.Equal(new Hashtable { { "xp", 0 }, { "plane", "Bombardier" }, { "player", name }, { "visible", true } }, room.CustomProperties);
        Hashtable player = PhotonNetwork.player.CustomProperties;
        Assert.Equal(PlaneName.Bombardier, MultiplayerSerialization.Deserialize<MyPlane>((string)player["Plane"]).name);
        Assert.Equal(0, player["Color"]);
        Assert.Equal(false, player["Ready"]);
        Assert.Equal("MultiplayerWaiting", Host.LoadedScenes[^1]);
    }

    [Fact]
    public void TakenRoomNameRetriesWithANumberARefusedCreateIsNotRetried()
    {
        AddRoom("Ann_Room");
        MultiplayerInterface lobby = Lobby();
        // A refused create is not retried, so no room is made. The next create finds Ann_Room
        // taken and adds _1.
        PhotonServer.RefuseNextCreate = true;
        Prefabs.Click(lobby, "CreateRoom");
        Host.Steps(0.1f);
        Assert.Null(PhotonNetwork.room);
        Enter(lobby, "CreateRoom");
        Assert.Equal("Ann_Room_1", PhotonNetwork.room.Name);
    }

    [Fact]
    public void CreatePrivateMakesAHiddenRoomWhoseNameTheMasterShares()
    {
        MultiplayerWaitingInterface waiting = Enter(Lobby(), "CreatePrivate");
        Assert.False(PhotonNetwork.room.IsVisible);
        Assert.True(waiting.sharePannel.activeSelf);
        Assert.Equal("Ann_Room", waiting.playerRoomNameText.text);
        Prefabs.Click(waiting, "ShareButton");
        Assert.Equal("JOIN MY FLIGHT ROOM: Ann_Room", Assert.Single(NativeShare.Shared));
    }

    [Fact]
    public void JoinRandomWithNoMatchCreatesAVisibleRoom()
    {
        AddRoom("Pro_Room", 500);
        Enter(Lobby(), "JoinRandom");
        // No room fits a player with 0 xp, so a visible room is created with a GUID as its name.
        Assert.True(System.Guid.TryParse(PhotonNetwork.room.Name, out _));
        Assert.True(PhotonNetwork.room.IsVisible);
    }

    [Fact]
    public void JoinPrivateJoinsTheTypedRoomAndNamesAMissingOne()
    {
        AddRoom("Secret", visible: false);
        MultiplayerInterface lobby = Lobby();
        // Stays disabled until a room name is typed.
        Assert.False(lobby.joinPrivateButton.interactable);
        Type(lobby.roomNameText, "Nope");
        Prefabs.Click(lobby, "JoinPrivate");
        Host.Step();
        PrivateRoomErrorPopup error = Prefabs.Open<PrivateRoomErrorPopup>();
        Assert.Equal(("Nope", TextLoaderManager.GetText("PrivateRoomErrorText")), (error.roomName.text, error.body.text));
        Prefabs.Click(error, "CloseButton");
        Type(lobby.roomNameText, "Secret");
        Enter(lobby, "JoinPrivate");
        Assert.Equal("Secret", PhotonNetwork.room.Name);
    }

    [Fact]
    public void MasterSeesAJoiningPlayerAndStartsTheRace()
    {
        MultiplayerWaitingInterface waiting = Enter(Lobby(), "CreateRoom");
        LoadMultiplayerGame load = Prefabs.Open<LoadMultiplayerGame>();
        // The master takes color 0 and slot 0. A player who joins later gets color 1, and that
        // player's Fokker is placed at position 1.
        Assert.Equal(("Ann", "supportedColors0"), (waiting.playerUI[0].playerName.text, waiting.playerUI[0].playerColor.sprite.name));
        Assert.Equal("Bombardier(Clone)", load.planePositions[0].GetChild(0).name);
        Assert.Equal("WAITING 1/6", waiting.waitingText.text);
        PhotonPlayer bob = PhotonServer.AddPlayer("Bob", Player(true));
        Host.Steps(0.2f);
        Assert.Equal(1, bob.CustomProperties["Color"]);
        Assert.Equal(("Bob", "supportedColors1"), (waiting.playerUI[1].playerName.text, waiting.playerUI[1].playerColor.sprite.name));
        Assert.Equal("Fokker(Clone)", load.planePositions[1].GetChild(0).name);
        Assert.Equal("WAITING 2/6", waiting.waitingText.text);
        Prefabs.Click(waiting, "PlayButton");
        // Play closes the room, then loads the race scene and its interface.
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.Equal("MultiplayerGame", Host.LoadedScenes[^1]);
        Assert.Equal("MultiplayerInGameInterface", Prefabs.Current<GenericInterfaceController>().name);
    }

    [Fact]
    public void PlayStaysDisabledWhileAnotherPlayerIsNotWaiting()
    {
        MultiplayerWaitingInterface waiting = Enter(Lobby(), "CreateRoom");
        PhotonPlayer bob = PhotonServer.AddPlayer("Bob", Player(false));
        Host.Steps(0.5f);
        Assert.False(waiting.playButton.interactable);
        bob.SetCustomProperties(new Hashtable { { "Waiting", true } });
        Host.Steps(0.2f);
        Assert.True(waiting.playButton.interactable);
    }

    [Fact]
    public void GuestJoinsARandomRoomOfItsXpTakesOverWhenTheMasterLeavesAndGoesBack()
    {
        AddRoom("Pro_Room", 500);
        AddRoom("Bob_Room");
        MultiplayerWaitingInterface waiting = Enter(Lobby(), "JoinRandom");
        Assert.Equal("Bob_Room", PhotonNetwork.room.Name);
        Assert.False(waiting.playButton.gameObject.activeSelf);
        Assert.Equal("Bob", waiting.playerUI[1].playerName.text);
        PhotonPlayer bob = PhotonNetwork.otherPlayers[0];
        // With its color property at 1 and SetPlayerColor received for Ann, slot 0 shows color 1.
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Color", 1 } });
        PhotonServer.SendRpc(Prefabs.Open<PhotonView>(), "SetPlayerColor", PhotonTargets.Others, "Ann");
        Host.Step();
        Assert.Equal("supportedColors1", waiting.playerUI[0].playerColor.sprite.name);
        // When Bob, the master, leaves, this client takes over: Play appears, its own color
        // returns to 0, and Bob's slot is hidden.
        PhotonServer.RemovePlayer(bob);
        Host.Step();
        Assert.True(waiting.playButton.gameObject.activeSelf);
        Assert.Equal("supportedColors0", waiting.playerUI[0].playerColor.sprite.name);
        Assert.False(waiting.playerUI[1].playerName.transform.parent.gameObject.activeSelf);
        // Back leaves the room and returns to the lobby, which shows CONNECTED and enables its
        // buttons one step later.
        Prefabs.Click(waiting, "BackButton");
        Host.Step();
        Assert.Null(PhotonNetwork.room);
        MultiplayerInterface lobby = Prefabs.Current<MultiplayerInterface>();
        Assert.Equal("CONNECTED", lobby.log.text);
        Host.Step();
        Assert.True(lobby.buttons[0].interactable);
    }
}

/*
 * Runs a multiplayer race started by Prefabs.Race with a chosen input. The PhotonServer helper
 * adds remote players, feeds their synced state and publishes chat. Go takes an arrows race
 * through its five-second countdown to "GO!". Touch feeds one frame of a single touch, and Chat
 * ends a line in the local field before Bob posts on the same channel. The tests cover the
 * countdown and its throttle lock, the screen's readouts and switches, the message box, the chat,
 * remote plane syncing, and both the finish and crash endings.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Prefabs;

public class RaceTests : GameTest
{
    /// <summary>
    /// Each test sets this before F or Label read fields from it.
    /// </summary>
    MultiplayerInGameInterface screen;

    MultiplayerLevelManager Level => Singleton<MultiplayerLevelManager>.Instance;

    GameStatusTracker Status => Singleton<GameManager>.Instance.GameStatus;

    /// <summary>
    /// "Paused" here means the local plane's rigidbody is kinematic, that is, frozen.
    /// </summary>
    bool Paused => Level.planeEngine.GetComponent<Rigidbody>().isKinematic;

    /// <summary>
    /// Reads a field of the race screen by name.
    /// </summary>
    T F<T>(string field) => Get<T>(screen, field);

    string Label(string field) => Prefabs.Text(screen, field);

    void Go()
    {
        screen = Race(InputOptions.Arrows);
        // Five seconds of frames take the countdown from "5" to "GO!".
        Host.Steps(5f);
        Assert.Equal("GO!", screen.goText.text);
    }

    static void Touch(TouchPhase phase, int taps, float swipe)
    {
        // The touch lives for one frame and is then cleared, so later frames see no touch.
        Input.SetTouches(new Touch { phase = phase, tapCount = taps, deltaPosition = new Vector2(swipe, 0) });
        Host.Step();
        Input.SetTouches();
    }

    // Ann ends a line in the chat field, then Bob writes.
    void Chat(string text)
    {
        screen = Race(InputOptions.Arrows);
        // Sets the field's text and passes the same string to onEndEdit, as happens when editing
        // ends. The 0.1 s of frames lets both messages arrive.
        F<InputField>("inputField").onEndEdit.Invoke(F<InputField>("inputField").text = text);
        PhotonServer.PublishChat("Bob", "Race", "Go!");
        Host.Steps(0.1f);
    }

    [Fact]
    public void TiltIsCalibratedFirstThenTheCountdownEndsOnGoAndPlayStarts()
    {
        screen = Race(InputOptions.Tilt);
        // With tilt input, the countdown waits at "5" while the calibration is open.
        Assert.Equal("5", screen.goText.text);
        Click(Open<CalibrateTiltPopup>(), "OkButton");
        Host.Steps(4f);
        // Four seconds after OK the countdown reads "1". The plane is still frozen with its
        // buttons off, and the calibration is closed.
        Assert.Equal(("1", false, true, null), (screen.goText.text, screen.buttonsAreEnabled, Paused, Open<CalibrateTiltPopup>()));
        Host.Steps(1f);
        Assert.Equal(("GO!", true, false), (screen.goText.text, screen.buttonsAreEnabled, Paused));
        Host.Steps(1.1f);
        // The "GO!" label hides about a second after it appears.
        Assert.False(screen.goText.gameObject.activeSelf);
    }

    [Fact]
    public void ALastStepPastTheStartEndsOnGo()
    {
        screen = Race(InputOptions.Arrows);
        Host.Steps(2f);
        // The throttle lever is locked until GO.
        Throttle(1);
        // Two seconds in, the count reads "3", and the throttle stays at 0 despite the input.
        Assert.Equal(("3", 0f), (screen.goText.text, Singleton<AccelerationScript>.Instance.Throttle));
        Host.Steps(2.6f);
        Assert.Equal("1", screen.goText.text);
        // One 0.7 s step moves from 4.6 s to 5.3 s, past the start. The label must still land on
        // "GO!" and free the plane.
        Host.Step(0.7f);
        Assert.Equal(("GO!", false), (screen.goText.text, Paused));
        Throttle(1);
        Assert.Equal(1f, Singleton<AccelerationScript>.Instance.Throttle);
    }

    [Fact]
    public void ScreenShowsTheFlightTheSwitchesEachThrottlePhaseAndTheControls()
    {
        Go();
        Click(screen, "LightsButton");
        Host.Step();
        Assert.Equal((BannerPosition.TOP, "H-SPEED", "SEA LEVEL"), (Advertisements.Instance.BannerPosition, Label("hSpeedText"), Label("seaAltitudeText")));
        // These are the readouts at the start: both speeds 0, altitude 1 M, ground 0 M and a 30 KM
        // distance.
        Assert.Equal(("0KM/H", "0KM/H", "1M", "0M", "30 KM"), (Label("hSpeed"), Label("vSpeed"), Label("altitude"), Label("ground"), Label("distanceToDestination")));
        Assert.Equal(new Vector3(0, 3000, 0), Find(screen.transform, "destinationMark").localPosition);
        Sprite on = F<Sprite>("onButton"), off = F<Sprite>("offButton");
        Assert.Equal((on, off, on, false), (F<Image>("landingOnImage").sprite, F<Image>("seatBeltOnImage").sprite, F<Image>("lightsOnImage").sprite, F<MyButton>("landingGearButton").interactable));
        for (int phase = 0; phase < 3; phase++)
        {
            // Throttle levels 0, 0.5 and 0.7 must pick engine-light sprites 0, 1 and 2 in turn.
            Throttle(new[] { 0f, 0.5f, 0.7f }[phase]);
            Host.Step();
            Assert.Equal(F<Sprite[]>("accelerationSprites")[phase], F<Image[]>("mainEngineLight")[0].sprite);
        }
        // Arrow input shows the arrow buttons and hides the tilt buttons.
        Assert.Equal((true, false), (F<GameObject[]>("arrowsButtons")[0].activeSelf, F<GameObject[]>("tiltButtons")[0].activeSelf));
    }

    [Fact]
    public void TextEventShowsTheBoxWithStarsIgnoresALowerPriorityAndHidesAfterFiveSeconds()
    {
        screen = Race(InputOptions.Arrows);
        // The bonus is shown first, so the lower-priority "Low" text is ignored while the box is
        // up.
        Level.AddLandingBonus(4);
        InGameInterface.TriggerShowTextEvent("Low", 10, SoundNames.Announcement, 0);
        Host.Steps(0.5f);
        Transform box = F<GameObject>("messageBox").transform, stars = F<Transform>("starsHolder");
        Assert.Equal(("Landing bonus", 106f), (Label("messageText"), box.position.y));
        // Four stars: the fourth child (index 3) is full and the fifth (index 4) is empty.
        Assert.Equal((F<Sprite>("fullSprite"), F<Sprite>("emptySprite")), (stars.GetChild(3).GetComponent<Image>().sprite, stars.GetChild(4).GetComponent<Image>().sprite));
        Host.Steps(5f);
        InGameInterface.TriggerShowTextEvent("Low", 10, SoundNames.Announcement, 0);
        // After five seconds the box has hidden, so the same text now shows, at a different height
        // and with no stars.
        Assert.Equal(("Low", 115f, false), (Label("messageText"), box.position.y, stars.gameObject.activeSelf));
    }

    [Fact]
    public void ButtonsSwitchCameraPauseOpenTheMapToggleChatAndADoubleTapResetsTheCamera()
    {
        Go();
        Transform orbit = Object.FindObjectOfType<ExteriorCamera>().rotateAroundTransform;
        // A 7-pixel swipe turns the orbiting camera. A double tap (tapCount 2) returns it to
        // identity within three seconds.
        Touch(TouchPhase.Moved, 0, 7);
        Host.Steps(0.5f);
        Assert.False(orbit.localRotation == Quaternion.identity);
        Touch(TouchPhase.Began, 2, 0);
        Host.Steps(3f);
        Assert.True(orbit.localRotation == Quaternion.identity);
        Click(screen, "CameraButton");
        // The camera button switches to camera "2", the nose camera.
        Assert.Equal(("2", true), (Label("cameraNumberText"), Object.FindObjectOfType<CameraNose>().myCamera.enabled));
        Click(screen, "MenuButton");
        // The menu freezes the plane, and Resume unfreezes it.
        Assert.True(Paused);
        Click(Open<InGameMenuPopup>(), "ResumeButton");
        Assert.False(Paused);
        Click(screen, "RadarButton");
        Assert.Equal("MultiplayerMapPopup", Open<GenericPopup>().name);
        Open<GenericPopup>().ClosePopup();
        Click(screen, "ChatButton");
        // Opening the chat hides the in-game chat text. A second tap closes the chat.
        Assert.Equal((true, false), (F<GameObject>("chatHolder").activeSelf, F<Text>("inGameText").gameObject.activeSelf));
        Click(screen, "ChatButton");
        Assert.False(F<GameObject>("chatHolder").activeSelf);
    }

    [Fact]
    public void ChatSendsALineOnTheRoomChannelShowsAllMessagesAndDisconnectsOnLeaving()
    {
        Chat("Hi");
        // After sending, the field is cleared. Both chat views list Ann's line and then Bob's, one
        // per line.
        Assert.Equal(("", "Ann: Hi\nBob: Go!", "Ann: Hi\nBob: Go!"), (F<InputField>("inputField").text, Label("chatText"), Label("inGameText")));
        ChatClient chat = Get<ChatClient>(screen.GetComponent<ChatManager>(), "chatClient");
        // Leaving for the title screen's lobby must disconnect the chat client.
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.TitleScreen.ToString(), "MultiplayerInterface");
        Host.Step();
        Assert.Equal(ChatState.Disconnected, chat.State);
    }

    [Fact]
    public void AnEmptyChatLineIsNotSent()
    {
        Chat("");
        // Only Bob's message appears because the empty line was never sent.
        Assert.Equal("Bob: Go!", Label("chatText"));
    }

    [Fact]
    public void RemotePlaneTakesItsOwnersLookAndEasesToItsStateWhileOursWritesItsOwn()
    {
        screen = Race(InputOptions.Arrows);
        CustomColor c = new CustomColor(1, 1, 1, 1);
        MyPlane plane = new MyPlane(PlaneName.Fokker, new UpgradeVisual(new List<CustomColor>(), c, c, c, c, "", "", "BOB", ""));
        // Bob's player properties carry his serialized plane and colour index 1. The radar mark
        // later uses that index into supportedColors.
        PhotonPlayer bob = PhotonServer.AddPlayer("Bob", new Hashtable { { "Plane", MultiplayerSerialization.Serialize(plane) }, { "Color", 1 } });
        Host.Step();
        GameObject remote = PhotonServer.Instantiate(bob, "Airplanes/Graphics/Bombardier-Graphics", Vector3.zero, Quaternion.identity);
        Host.Step();
        PlaneVisuals look = remote.GetComponent<PlaneVisuals>();
        // The remote plane takes Bob's name tag, the "BOB" body text from his UpgradeVisual, and
        // the level as its parent.
        Assert.Equal(("Bob_1", "Bob", "BOB", Level.transform), (remote.name, Get<TextMeshPro>(look, "multiplayerName").text, look.bodyLeftText.text, remote.transform.parent));
        PhotonServer.Feed(remote.GetComponent<PhotonView>(), new Vector3(0, 0, 60), Quaternion.Euler(0, 90, 0), 3000f, false);
        Host.Steps(0.05f);
        // After 0.05 s the remote plane is partway to z 60, not snapped there. After 3 s it
        // matches the fed position, rotation, RPM and gear exactly.
        Assert.InRange(remote.transform.position.z, 1, 59);
        Host.Steps(3f);
        Assert.True(remote.transform.position == new Vector3(0, 0, 60) && remote.transform.rotation == Quaternion.Euler(0, 90, 0));
        Assert.Equal((3000f, false), (look.GetRPM(), look.GetLandingGearStatus()));
        Transform mine = Level.planeEngine.transform;
        // The local plane sends its own position and rotation with 1000 RPM and the gear down.
        Assert.Equal(new object[] { mine.position, mine.rotation, 1000f, true }, PhotonServer.LastState(mine.GetComponentInChildren<PhotonView>()));
        // A second after the GO the radar shows Bob in his colour.
        Host.Steps(3f);
        Assert.Equal(F<Sprite[]>("supportedColors")[1], Get<List<Image>>(F<MultiplayerRadarManager>("radarManager"), "marks")[0].sprite);
    }

    [Fact]
    public void FinishStopsThePlaneAndPaysOnceAVideoPaysTheDollarsAgainAndContinueGoesToTheLobby()
    {
        Go();
        (int dollars, int coins, int xp) = (Status.TotalDollars, Status.TotalCoins, Status.TotalXP);
        Click(screen, "EngineButton");
        Throttle(0.3f);
        Host.Step();
        Host.Steps(5f);
        // With the engine on at 0.3 throttle, the plane is moving forward after five seconds.
        Assert.True(Level.planeEngine.GetComponent<Rigidbody>().velocity.z > 0);
        // A landing of 5 stars on the way doubles the race's XP (30 km: 3).
        Level.AddLandingBonus(5);
        // Places the plane 1.5 units short of the destination on z, which is close enough to
        // finish.
        Level.planeEngine.transform.position = Level.destination.position - new Vector3(0, 0, 1.5f);
        Host.Steps(1f);
        Assert.Equal((true, Vector3.zero, 6), (Paused, Level.planeEngine.GetComponent<Rigidbody>().velocity, Status.TotalXP - xp));
        int prize = Status.TotalDollars - dollars;
        // The exact prize varies, so only its range is checked: dollars from 10000 to 14999 and
        // coins from 10 to 19.
        Assert.InRange(prize, 10000, 14999);
        Assert.InRange(Status.TotalCoins - coins, 10, 19);
        MultiplayerLevelComplete complete = Assert.Single(screen.GetComponentsInChildren<MultiplayerLevelComplete>());
        Click(complete, "RewardVideoButton");
        // The reward video pays the same dollar prize a second time.
        Assert.Equal(2 * prize, Status.TotalDollars - dollars);
        Click(complete, "ContinueButton");
        Host.Step();
        // Continue leaves the room and loads the title screen with the multiplayer interface as
        // the current screen.
        Assert.Equal((null, "TitleScreen", "MultiplayerInterface"), (PhotonNetwork.room, Host.LoadedScenes[^1], Current<GenericInterfaceController>().name));
    }

    [Fact]
    public void ACrashFailsTheRaceWithoutPayAndContinueGoesToTheLobby()
    {
        Go();
        int dollars = Status.TotalDollars;
        GameObject tower = new GameObject("Tower");
        tower.transform.position = Level.planeEngine.transform.position;
        // A 3-unit box placed on the plane makes it crash within 0.1 s.
        tower.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        Host.Steps(0.1f);
        Click(Open<MultiplayerLevelFailed>(), "ContinueButton");
        Host.Step();
        // Continue after the crash leaves the room and loads the title screen, and the dollars
        // stay as they were.
        Assert.Equal((null, "TitleScreen", dollars), (PhotonNetwork.room, Host.LoadedScenes[^1], Status.TotalDollars));
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
    const string Graphics = "Airplanes/Graphics/Bombardier-Graphics";
    MultiplayerLevelManager level;
    MultiplayerInGameInterface screen;
    PhotonPlayer bob;

    // Ann (master, colour 1) races Bob (colour 0) in room "Race": the MultiplayerGame scene (runway, plane, start
    // places, the finish 3 km ahead, the Sync view, two cameras) and its screen, loaded as the waiting room's GameOn does.
    void Race(InputOptions input = InputOptions.Arrows)
    {
        Prefabs.StartGame();
        Singleton<GameManager>.Instance.SettingsManager.SelectedInput = input;
        PhotonNetwork.playerName = "Ann";
        PhotonNetwork.ConnectUsingSettings("1");
        Host.Step();
        PhotonNetwork.CreateRoom("Race", new RoomOptions(), null);
        Host.Step();
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Color", 1 } });
        CustomColor c = new CustomColor(1, 1, 1, 1);
        MyPlane plane = new MyPlane(PlaneName.Fokker, new UpgradeVisual(new List<CustomColor>(), c, c, c, c, "", "", "BOB", ""));
        bob = PhotonServer.AddPlayer("Bob", new Hashtable { { "Plane", MultiplayerSerialization.Serialize(plane) }, { "Color", 0 } });
        Prefabs.Make<MultiplayerInGameInterface>("Interfaces/MultiplayerInGameInterface", s =>
        {
            foreach (string name in new[] { "arrowsButtons", "tiltButtons", "joystickButtons" })
            {
                Set(s, name, new[] { Prefabs.Child(s.transform, name) });
            }
            MultiplayerRadarManager radar = Prefabs.Child(s.transform, "Radar").AddComponent<MultiplayerRadarManager>();
            Prefabs.Fill(radar);
            Prefabs.Get<Image>(radar, "playerMark").gameObject.SetActive(false);
            Set(s, "radarManager", radar);
            Set(s, "displayManager", Display(s.transform));
            Transform stars = Prefabs.Child(s.transform, "Stars").transform;
            for (int i = 0; i < 5; i++)
            {
                Prefabs.Child(stars, "Star").AddComponent<Image>();
            }
            Set(s, "starsHolder", stars);
            foreach (string name in new[] { "CameraButton", "MenuButton", "RadarButton", "ChatButton", "LightsButton", "EngineButton" })
            {
                Prefabs.Button(s, name);
            }
        }, "landingGearButton=LandingGearButton");
        Prefabs.Make<PlaneVisuals>(Graphics, v =>
        {
            Prefabs.Fill(v.planeSounds = Prefabs.Child(v.transform, "Sounds").AddComponent<PlaneSounds>());
            v.gameObject.AddComponent<PhotonView>();
            v.gameObject.AddComponent<TransformSync>();
        });
        Prefabs.Make<MultiplayerLevelComplete>("Popups/MultiplayerLevelCompletePopup", p =>
        {
            Set(p, "videoRewardButton", Prefabs.Button(p, "RewardVideoButton"));
            Prefabs.Button(p, "ContinueButton");
        });
        Prefabs.Make<MultiplayerLevelFailed>("Popups/MultiplayerLevelFailPopup", p => Prefabs.Button(p, "ContinueButton"));
        Prefabs.Make<CalibrateTiltPopup>("Popups/CalibrateTiltPopup", p => Prefabs.Button(p, "OkButton"));
        Prefabs.Make<InGameMenuPopup>("Popups/MultiplayerPausePopup", p => Prefabs.Button(p, "ResumeButton"));
        Prefabs.Make<GenericPopup>("Popups/MultiplayerMapPopup");
        Prefabs.Make<GenericInterfaceController>("Interfaces/MultiplayerInterface");
        Host.RegisterScene("MultiplayerGame", () =>
        {
            Transform runway = Spot("Runway", 0, -1, 0);
            runway.tag = "Airport";
            runway.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 1, 10000);
            GameObject root = new GameObject("MultiplayerLevelManager");
            root.SetActive(false);
            level = root.AddComponent<MultiplayerLevelManager>();
            level.planeEngine = Plane();
            level.destination = Spot("Finish", 0, 0, 3000);
            level.destination.gameObject.AddComponent<MultiplayerCompleteMissionPoint>();
            Set(level, "startPositions", new[] { Spot("Start", -20, 0, 0), Spot("Start", 0, 0, 0) });
            GameObject sync = new GameObject("Sync");
            sync.AddComponent<Sync>();
            Set(level, "syncView", sync.AddComponent<PhotonView>());
            Set(level, "planeCameras", new[] { Camera<ExteriorCamera>(null), Camera<CameraNose>(level.planeEngine.transform) });
            Set(level, "audioListener", new GameObject("AudioListener").transform);
            root.SetActive(true);
        });
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.MultiplayerGame.ToString(), "MultiplayerInGameInterface", InterfaceLoadingType.UseLoadingScreen, true);
        Host.Steps(0.1f);
        screen = Prefabs.Current<MultiplayerInGameInterface>();
    }

    static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }

    // A place in the scene, at the height of a plane standing on the runway (y = 0).
    static Transform Spot(string name, float x, float y, float z)
    {
        Transform spot = new GameObject(name).transform;
        spot.position = new Vector3(x, y + 0.5f, z);
        return spot;
    }

    // A body box, a steering front wheel and two driven back wheels level with the centre of mass.
    static PlaneEngine Plane()
    {
        PlaneEngine plane = new GameObject("Plane").AddComponent<PlaneEngine>();
        plane.gameObject.AddComponent<Rigidbody>().mass = 100;
        BoxCollider box = plane.gameObject.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(1, 0.4f, 2);
        AxleInfo[] wheels = new AxleInfo[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject wheel = Prefabs.Child(plane.transform, "Wheel");
            wheel.transform.localPosition = new Vector3(i == 0 ? 0 : i - 1.5f, 0, i == 0 ? 1 : -0.5f);
            wheels[i] = new AxleInfo { collider = wheel.AddComponent<WheelCollider>(), motor = i > 0, steering = i == 0, wheelPosition = (Wheels)i };
        }
        Prefabs.Fill(plane);
        Set(plane, "wheels", wheels);
        Set(plane, "planeProperties", ScriptableObject.CreateInstance<PlaneProperties>());
        Set(plane, "cameraProperties", ScriptableObject.CreateInstance<CameraProperties>());
        return plane;
    }

    static PlaneCamera Camera<T>(Transform parent) where T : GenericCameraScript
    {
        return new PlaneCamera { camera = Prefabs.Make<T>("Cameras/" + typeof(T).Name).gameObject, parentObject = parent };
    }

    // Each scale: a holder with a layout and a row whose side carries the label (the pitch row: two sides, each a label).
    static DisplayManager Display(Transform parent)
    {
        DisplayManager display = Prefabs.Child(parent, "Display").AddComponent<DisplayManager>();
        Prefabs.Fill(display);
        foreach (string name in new[] { "gradationSpeed", "gradationAltitude", "gradationPitch" })
        {
            GameObject holder = Prefabs.Child(Prefabs.Child(display.transform, name).transform, "Holder");
            holder.AddComponent<RectTransform>();
            holder.AddComponent<VerticalLayoutGroup>();
            GameObject row = Prefabs.Child(holder.transform, "Row");
            for (int i = 0; i < (name == "gradationPitch" ? 2 : 1); i++)
            {
                GameObject side = Prefabs.Child(row.transform, "Side");
                (name == "gradationPitch" ? Prefabs.Child(side.transform, "Label") : side).AddComponent<Text>();
            }
            Set(display, name, new DisplayManager.Gradations { holder = holder.transform, prefab = row, indicatorText = Prefabs.Child(display.transform, "Readout").AddComponent<Text>() });
        }
        return display;
    }

    bool Paused { get { return level.planeEngine.GetComponent<Rigidbody>().isKinematic; } }

    T F<T>(string field) { return Prefabs.Get<T>(screen, field); }

    string Label(string field) { return Prefabs.Text(screen, field); }

    void Go()
    {
        Host.Steps(5f);
        Assert.Equal("GO!", screen.goText.text);
    }

    static void Lever(float throttle)
    {
        AccelerationScript lever = Singleton<AccelerationScript>.Instance;
        lever.OnDrag(new PointerEventData(null) { delta = new Vector2(0, (throttle - lever.Throttle) * 200) });
    }

    static void Touch(int taps, float swipe = 0)
    {
        Input.SetTouches(new Touch { phase = taps == 0 ? TouchPhase.Moved : TouchPhase.Began, tapCount = taps, deltaPosition = new Vector2(swipe, 0) });
        Host.Step();
        Input.SetTouches();
    }

    void Type(string text)
    {
        F<InputField>("inputField").text = text;
        F<InputField>("inputField").onEndEdit.Invoke(text);
    }

    [Fact]
    public void TiltIsCalibratedFirstThenTheCountdownEndsOnGoAndPlayStarts()
    {
        Race(InputOptions.Tilt);
        Assert.Equal("5", screen.goText.text);
        Prefabs.Click(Prefabs.Open<CalibrateTiltPopup>(), "OkButton");
        Assert.Null(Prefabs.Open<CalibrateTiltPopup>());
        Host.Steps(4f);
        Assert.Equal(("1", false, true), (screen.goText.text, screen.buttonsAreEnabled, Paused));
        Host.Steps(1f);
        Assert.Equal(("GO!", true, false), (screen.goText.text, screen.buttonsAreEnabled, Paused));
        Host.Steps(1.1f);
        Assert.False(screen.goText.gameObject.activeSelf);
    }

    [Fact]
    public void ALastStepPastTheStartTimeStillEndsOnGo()
    {
        Race();
        Host.Steps(4.6f);
        Assert.Equal("1", screen.goText.text);
        Host.Step(0.7f);
        Assert.Equal(("GO!", false), (screen.goText.text, Paused));
    }

    [Fact]
    public void ScreenShowsTheReadoutsTheSwitchesTheControlsAndEachThrottlePhase()
    {
        Race();
        Assert.Equal((BannerPosition.TOP, "H-SPEED", "GROUND"), (Advertisements.Instance.BannerPosition, Label("hSpeedText"), Label("groundAltitudeText")));
        Assert.Equal((true, false), (F<GameObject[]>("arrowsButtons")[0].activeSelf, F<GameObject[]>("tiltButtons")[0].activeSelf));
        Assert.Equal(new Vector3(0, 300, 0), Prefabs.Get<Transform>(F<MultiplayerRadarManager>("radarManager"), "destinationMark").localPosition);
        Go();
        Prefabs.Click(screen, "LightsButton");
        Host.Step();
        Assert.Equal(("0KM/H", "0KM/H", "1M", "0M", "3 KM"), (Label("hSpeed"), Label("vSpeed"), Label("altitude"), Label("ground"), Label("distanceToDestination")));
        Sprite on = F<Sprite>("onButton"), off = F<Sprite>("offButton");
        Assert.Equal((on, off, on), (F<Image>("landingOnImage").sprite, F<Image>("seatBeltOnImage").sprite, F<Image>("lightsOnImage").sprite));
        Assert.False(F<MyButton>("landingGearButton").interactable);
        for (int phase = 0; phase < 3; phase++)
        {
            Lever(new[] { 0f, 0.5f, 0.7f }[phase]);
            Host.Step();
            Assert.Equal(F<Sprite[]>("accelerationSprites")[phase], F<Image[]>("mainEngineLight")[0].sprite);
        }
    }

    [Fact]
    public void TextEventShowsTheBoxWithItsStarsIgnoresALowerPriorityAndHidesAfterFiveSeconds()
    {
        Race();
        level.AddLandingBonus(4);
        Host.Steps(0.5f);
        InGameInterface.TriggerShowTextEvent("Low", 10, SoundNames.Announcement, 0);
        Transform box = F<GameObject>("messageBox").transform, stars = F<Transform>("starsHolder");
        Assert.Equal(("Landing bonus", 106f), (Label("messageText"), box.position.y));
        Sprite full = F<Sprite>("fullSprite"), empty = F<Sprite>("emptySprite");
        Assert.Equal(new[] { full, full, full, full, empty }, stars.GetComponentsInChildren<Image>().Select(i => i.sprite));
        Host.Steps(5f);
        Assert.Equal(115f, box.position.y);
        InGameInterface.TriggerShowTextEvent("Low", 10, SoundNames.Announcement, 0);
        Assert.Equal(("Low", false), (Label("messageText"), stars.gameObject.activeSelf));
    }

    [Fact]
    public void ScreenButtonsResetAndSwitchTheCameraPauseOpenTheMapAndToggleChat()
    {
        Race();
        Go();
        Transform orbit = Object.FindObjectOfType<ExteriorCamera>().rotateAroundTransform;
        Touch(0, 7);
        Host.Steps(0.5f);
        Assert.False(orbit.localRotation == Quaternion.identity);
        Touch(2);
        Host.Steps(3f);
        Assert.True(orbit.localRotation == Quaternion.identity);
        Prefabs.Click(screen, "CameraButton");
        Assert.Equal(("2", true), (Label("cameraNumberText"), Object.FindObjectOfType<CameraNose>().myCamera.enabled));
        Prefabs.Click(screen, "MenuButton");
        Assert.True(Paused);
        Prefabs.Click(Prefabs.Open<InGameMenuPopup>(), "ResumeButton");
        Assert.False(Paused);
        Prefabs.Click(screen, "RadarButton");
        Assert.Equal("MultiplayerMapPopup", Prefabs.Open<GenericPopup>().name);
        Prefabs.Open<GenericPopup>().ClosePopup();
        for (int i = 1; i >= 0; i--)
        {
            Prefabs.Click(screen, "ChatButton");
            Assert.Equal((i == 1, i == 0), (F<GameObject>("chatHolder").activeSelf, F<Text>("inGameText").gameObject.activeSelf));
        }
    }

    [Fact]
    public void ChatSendsTheTypedLineOnTheRoomChannelShowsEveryMessageAndDisconnectsOnLeaving()
    {
        Race();
        Type("Hi");
        Assert.Equal("", F<InputField>("inputField").text);
        PhotonServer.PublishChat("Bob", "Race", "Go!");
        Host.Steps(0.1f);
        Assert.Equal(("Ann: Hi\nBob: Go!", "Ann: Hi\nBob: Go!"), (Label("chatText"), Label("inGameText")));
        ChatClient chat = Prefabs.Get<ChatClient>(screen.GetComponent<ChatManager>(), "chatClient");
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.TitleScreen.ToString(), "MultiplayerInterface");
        Host.Step();
        Assert.Equal(ChatState.Disconnected, chat.State);
    }

    [Fact]
    public void AnEmptyChatLineIsNotSent()
    {
        Race();
        Type("");
        PhotonServer.PublishChat("Bob", "Race", "Go!");
        Host.Steps(0.1f);
        Assert.Equal("Bob: Go!", Label("chatText"));
    }

    [Fact]
    public void RemotePlaneTakesItsOwnersLookAndEasesToItsStateWhileOursWritesItsOwn()
    {
        Race();
        GameObject remote = PhotonServer.Instantiate(bob, Graphics, Vector3.zero, Quaternion.identity);
        Host.Steps(1f);
        PlaneVisuals look = remote.GetComponent<PlaneVisuals>();
        Assert.Equal(("Bob_0", "Bob", "BOB"), (remote.name, Prefabs.Get<TextMeshPro>(look, "multiplayerName").text, look.bodyLeftText.text));
        Assert.Same(level.transform, remote.transform.parent);
        // Bob's arrival refreshed the radar a second later.
        Assert.Equal(F<Sprite[]>("supportedColors")[0], Prefabs.Get<List<Image>>(F<MultiplayerRadarManager>("radarManager"), "marks")[0].sprite);
        PhotonServer.Feed(remote.GetComponent<PhotonView>(), new Vector3(0, 0, 60), Quaternion.Euler(0, 90, 0), 3000f, false);
        Host.Steps(0.05f);
        Assert.InRange(remote.transform.position.z, 1, 59);
        Host.Steps(3f);
        Assert.True(remote.transform.position == new Vector3(0, 0, 60) && remote.transform.rotation == Quaternion.Euler(0, 90, 0));
        Assert.Equal((3000f, false), (look.GetRPM(), look.GetLandingGearStatus()));
        Transform mine = level.planeEngine.transform;
        Assert.Equal(new object[] { mine.position, mine.rotation, 1000f, true }, PhotonServer.LastState(mine.GetComponentInChildren<PhotonView>()));
    }

    [Fact]
    public void FinishStopsThePlaneAndPaysTheRaceOnceAVideoPaysTheDollarsAgainAndContinueGoesToTheLobby()
    {
        Race();
        GameStatusTracker status = Singleton<GameManager>.Instance.GameStatus;
        (int dollars, int coins, int xp) = (status.TotalDollars, status.TotalCoins, status.TotalXP);
        Go();
        Prefabs.Click(screen, "EngineButton");
        Lever(0.3f);
        Host.Steps(5f);
        level.planeEngine.transform.position = level.destination.position - new Vector3(0, 0, 1.5f);
        Host.Steps(1f);
        Assert.Equal((true, Vector3.zero), (Paused, level.planeEngine.GetComponent<Rigidbody>().velocity));
        int prize = status.TotalDollars - dollars;
        Assert.InRange(prize, 10000, 14999);
        Assert.InRange(status.TotalCoins - coins, 10, 19);
        Assert.Equal(300, status.TotalXP - xp);
        MultiplayerLevelComplete complete = Assert.Single(screen.GetComponentsInChildren<MultiplayerLevelComplete>());
        Prefabs.Click(complete, "RewardVideoButton");
        Assert.Equal(2 * prize, status.TotalDollars - dollars);
        Prefabs.Click(complete, "ContinueButton");
        Host.Step();
        Assert.Equal((null, "TitleScreen", "MultiplayerInterface"), (PhotonNetwork.room, Host.LoadedScenes[^1], Prefabs.Current<GenericInterfaceController>().name));
    }

    [Fact]
    public void ACrashFailsTheRaceWithoutPayAndContinueGoesToTheLobby()
    {
        Race();
        int dollars = Singleton<GameManager>.Instance.GameStatus.TotalDollars;
        Go();
        Spot("Tower", 0, 0, 0).gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        Host.Steps(0.1f);
        Prefabs.Click(Prefabs.Open<MultiplayerLevelFailed>(), "ContinueButton");
        Host.Step();
        Assert.Equal((null, "TitleScreen", dollars), (PhotonNetwork.room, Host.LoadedScenes[^1], Singleton<GameManager>.Instance.GameStatus.TotalDollars));
    }
}

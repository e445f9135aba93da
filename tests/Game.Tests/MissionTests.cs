/*
 * Drives the mission flow on a small hand-built level. Scene creates the game manager, builds the
 * level and loads a chosen screen through the assets loader. Fly adds the jobs popup's prefab to
 * that scene. Pad places service pads whose names carry their type and airport, and Taxi moves the
 * plane onto a pad and runs a second of frames so the pad can react. The tests check which pads
 * show, what the jobs popup lists, and what choosing or completing a job saves. They also check
 * how the garage's rescue charges the player and restarts the flight.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Point = ServicesPointType;

public class MissionTests : GameTest
{
    /// <summary>
    /// Level sets status, world and level, and Fly sets flight. A test that touches flight,
    /// OpenJobs or Taxi must run Fly or Scene first.
    /// </summary>
    GameStatusTracker status;
    LevelManager level;
    InGameInterface flight;
    Transform world;

    // The least of the "Game" scene the missions need: the plane on one wheel with its graphics and camera, the world
    // root, a weather prefab and the level (it flies at once without a garage).
    void Level()
    {
        // Reads the GameManager singleton, so Scene has to create that object before it calls
        // Level.
        status = Singleton<GameManager>.Instance.GameStatus;
        world = new GameObject("World").transform;
        // The box is centred on the world root and is 1 unit tall, so its top lies at y 0.5. Pad
        // places every pad at that height.
        Prefabs.Child(world, "Ground").AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        PlaneEngine plane = new GameObject("Plane").AddComponent<PlaneEngine>();
        plane.transform.position = new Vector3(0, 1, 0);
        plane.gameObject.AddComponent<Rigidbody>().mass = 100;
        Prefabs.Fill(plane);
        // The plane gets one axle, whose WheelCollider sits on a child object named "Wheel".
        Prefabs.Set(plane, "wheels", new[] { new AxleInfo { collider = Prefabs.Child(plane.transform, "Wheel").AddComponent<WheelCollider>() } });
        Prefabs.Set(plane, "planeProperties", ScriptableObject.CreateInstance<PlaneProperties>());
        Prefabs.Set(plane, "cameraProperties", ScriptableObject.CreateInstance<CameraProperties>());
        // The prefab path comes from the selected plane. A plane X gives
        // "Airplanes/Graphics/X-Graphics", and that prefab's planeSounds are then filled.
        Prefabs.Fill(Prefabs.Make<PlaneVisuals>("Airplanes/Graphics/" + status.SelectedPlane + "-Graphics").planeSounds);
        level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.planeEngine = plane;
        Prefabs.Set(level, "planeCameras", new[] { new PlaneCamera { camera = Prefabs.Make<ExteriorCamera>("Cameras/ExteriorCamera").gameObject } });
        Prefabs.Set(level, "world", world);
        WeatherManager weather = level.gameObject.AddComponent<WeatherManager>();
        // Storm and fog share one empty object, registered under "Weather". The first mission test
        // later finds its clone, "Weather(Clone)", under the world root.
        weather.stormPrefab = weather.fogPrefab = new GameObject("Weather");
        Host.Assets["Weather"] = weather.fogPrefab;
        Prefabs.Screen<InGameInterface>();
    }

    // The level under the flight screen or the garage (which holds the flight back).
    T Scene<T>() where T : GenericInterfaceController
    {
        // Comes first because Level reads GameStatus from this manager.
        new GameObject("GameManager").AddComponent<GameManager>();
        // Only the garage scene gets a GarageProperties prefab.
        if (typeof(T) == typeof(GarageInterface))
        {
            Prefabs.Make<GarageProperties>(null);
        }
        Level();
        Prefabs.Screen<T>();
        // Loads the screen by its type name. The following Step lets the load run before
        // Current<T> is read.
        Singleton<GameManager>.Instance.AssetsLoader.Load(typeof(T).Name, LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen);
        Host.Step();
        return Prefabs.Current<T>();
    }

    void Fly()
    {
        // The flight scene comes first and the jobs popup's prefab second. The pads then have a
        // popup to open.
        flight = Scene<InGameInterface>();
        JobsPrefab();
    }

    // A pad of an airport's prefab, named "<pad>_<prefab>_<airport>".
    GameObject Pad(Point type, string airport, float x)
    {
        // Builds a name such as "SelectMission_Airport_SanFrancisco" for type SelectMission and
        // airport "SanFrancisco".
        GameObject pad = Prefabs.Child(world, type + "_Airport_" + airport);
        pad.transform.position = new Vector3(x, 0.5f, 0);
        // Writes the pad's type straight into the component's "type" field.
        Prefabs.Set(pad.AddComponent<ServicesPoints>(), "type", type);
        return pad;
    }

    // The plane taxies to x and stays there for a second.
    void Taxi(float x)
    {
        // Teleports the plane to the start height of 1, keeping z at 0, so only x changes between
        // visits.
        level.planeEngine.transform.position = new Vector3(x, 1, 0);
        Host.Steps(1f);
    }

    // The popup's prefab: a close button and the inactive job template (a button) in the holder.
    static void JobsPrefab()
    {
        // The job template's parent is replaced by missionHolder. Every active job found later is
        // therefore a copy laid out in that holder.
        SelectMissionPopup popup = Prefabs.Popup<SelectMissionPopup>("closeButton=CloseButton");
        Prefabs.Get<GameObject>(popup, "closeButton").AddComponent<MyButton>();
        RectTransform holder = Prefabs.Get<RectTransform>(popup, "missionHolder");
        holder.gameObject.AddComponent<HorizontalLayoutGroup>();
        GameObject job = Prefabs.Get<GameObject>(popup, "missionElement");
        job.transform.SetParent(holder, false);
        job.AddComponent<RectTransform>();
        job.AddComponent<MyButton>();
        Prefabs.Fill(job.AddComponent<MissionProperties>());
        // The template is left inactive. Because GetComponentsInChildren skips inactive objects by
        // default, Jobs returns only the shown jobs and never the template.
        job.SetActive(false);
    }

    static MissionProperties[] Jobs()
    {
        return Prefabs.Open<SelectMissionPopup>().GetComponentsInChildren<MissionProperties>();
    }

    static string[] Destinations()
    {
        // Keeps the holder's child order, which the tests compare against an expected order.
        return Jobs().Select(job => Prefabs.Text(job, "destinationText")).ToArray();
    }

    SelectMissionPopup OpenJobs()
    {
        // Asks the flight screen to open the popup, and steps a frame so the popup exists before
        // it is looked up.
        flight.SelectMission();
        Host.Step();
        return Prefabs.Open<SelectMissionPopup>();
    }

    static void Choose(string destination)
    {
        // First throws if no shown job has that destination, so a misspelt name fails the test
        // here.
        Prefabs.Click(Jobs().First(job => Prefabs.Text(job, "destinationText") == destination), "AirportButton");
        Host.Step();
    }

    /// <summary>
    /// Marking the close button as seen lets the test close the popup. Closing it and waiting a
    /// second must not reopen it. The pad reopens the popup only after the plane leaves it, at x 0,
    /// and comes back, at x 10.
    /// </summary>
    [Fact]
    public void SelectPadShowsWithoutAMissionAndOpensTheJobsOncePerVisit()
    {
        Fly();
        status.MarkAsSeen(ShowOneTime.CloseButtonSelectmission);
        GameObject select = Pad(Point.SelectMission, "SanFrancisco", 10);
        GameObject takeOff = Pad(Point.TakeOff, "SanFrancisco", 20);
        GameObject complete = Pad(Point.MissionComplete, "SanFrancisco", 30);
        Host.Step();
        Assert.True(select.activeSelf);
        Assert.False(takeOff.activeSelf || complete.activeSelf);
        Rigidbody body = level.planeEngine.GetComponent<Rigidbody>();
        // The plane arrives moving, and stopping on the select pad must zero its velocity.
        body.velocity = Vector3.forward;
        Taxi(10);
        Assert.Equal(Vector3.zero, body.velocity);
        Prefabs.Tap(Prefabs.Open<SelectMissionPopup>(), "CloseButton");
        Host.Steps(1f);
        Assert.Null(Prefabs.Open<SelectMissionPopup>());
        Taxi(0);
        Taxi(10);
        Assert.NotNull(Prefabs.Open<SelectMissionPopup>());
    }

    [Fact]
    public void FirstJobsAreInRangeAndChoosingOneSavesItAndSwitchesThePads()
    {
        Fly();
        // Registers the tutorial that must open once a job is chosen.
        Prefabs.Make<GenericPopup>("Popups/TutorialGotoTakeOff");
        GameObject select = Pad(Point.SelectMission, "SanFrancisco", 10);
        GameObject takeOff = Pad(Point.TakeOff, "SanFrancisco", 20);
        // This pad belongs to Los Angeles, so it should appear only after that destination is
        // chosen.
        GameObject complete = Pad(Point.MissionComplete, "LosAngeles", 30);
        Taxi(10);
        Assert.False(Prefabs.Find(flight.transform, "CloseButton").gameObject.activeSelf);
        // The first four jobs and their order are fixed.
        Assert.Equal(new[] { "Oakland", "Los Angeles", "Las Vegas", "Seattle" }, Destinations());
        MissionProperties job = Jobs()[1];
        Assert.Equal("543KM", Prefabs.Text(job, "distanceText"));
        // The prize text is the second mission's distance priced for the selected plane, turned
        // into a string.
        Assert.Equal(PrizeManager.GetPrize(status.missionInfo[1].distance, status.SelectedPlane) + "", Prefabs.Text(job, "prizeText"));
        Choose("Los Angeles");
        Assert.Null(Prefabs.Open<SelectMissionPopup>());
        Assert.Equal("TutorialGotoTakeOff", Prefabs.Open<GenericPopup>().name);
        GameStatusTracker saved = new GameStatusTracker();
        Assert.True(saved.ActiveMission);
        // The saved destination has no space, unlike the "Los Angeles" shown on the button.
        Assert.Equal("LosAngeles", saved.GetDestinationAirport());
        Assert.Equal(54, Singleton<XPManager>.Instance.MissionXP);
        Assert.False(select.activeSelf);
        Assert.True(takeOff.activeSelf && complete.activeSelf);
        // Plane and world back to the origin; the weather at the destination, 5 tiles away.
        Assert.Equal(0f, level.planeEngine.transform.position.x);
        // The plane left the pad at x 10. It is moved back to 0, and the world root is shifted by
        // -10, so the plane keeps its place relative to the world.
        Assert.Equal(-10f, world.position.x);
        Assert.Equal(new Vector3(33409 + 500000, 0, 16249 - 500000), Prefabs.Find(world, "Weather(Clone)").localPosition);
    }

    [Fact]
    public void JobListGrowsWithTheLevelAndIsKept()
    {
        Fly();
        // Marking these three one-time flags keeps their tutorials from opening during the test.
        status.MarkAsSeen(ShowOneTime.TutorialSkipTime);
        status.MarkAsSeen(ShowOneTime.CloseButtonSelectmission);
        status.MarkAsSeen(ShowOneTime.TutorialGotoTakeOff);
        SelectMissionPopup popup = OpenJobs();
        string[] first = Destinations();
        Assert.Equal(4, first.Length);
        Prefabs.Tap(popup, "CloseButton");
        OpenJobs();
        // Reopening the popup must show the same list rather than a new draw.
        Assert.Equal(first, Destinations());
        Choose(first[0]);
        Image seatBelt = Prefabs.Get<Image>(flight, "seatBeltImage");
        // Having a job makes the seat-belt image blink, so within 0.3 s its enabled state has to
        // flip.
        bool shown = seatBelt.enabled;
        Host.Steps(0.3f);
        Assert.NotEqual(shown, seatBelt.enabled);
        // With enough XP the list grows from 4 to 8 jobs.
        status.TotalXP = 10000;
        OpenJobs();
        Assert.Equal(8, Jobs().Length);
    }

    [Fact]
    public void TakeOffPadArmsTakeOffAndShowsItsTutorialOnce()
    {
        Fly();
        // Saves an active mission to Oakland so the take-off pad shows while no select pad exists.
        status.SaveMission(true, AirportsEnum.Oakland, 5000, 18, 10, 0);
        Prefabs.Make<GenericPopup>("Popups/TutorialTakeOff");
        GameObject takeOff = Pad(Point.TakeOff, "SanFrancisco", 20);
        Host.Step();
        Assert.True(takeOff.activeSelf);
        Taxi(20);
        Assert.True(level.ReadyForTakeOff);
        Assert.Equal("TutorialTakeOff", Prefabs.Open<GenericPopup>().name);
        Assert.False(status.CanShow(ShowOneTime.TutorialTakeOff));
        // Once the plane is armed for take-off it is frozen (kinematic), and the take-off pad
        // hides.
        Assert.True(level.planeEngine.GetComponent<Rigidbody>().isKinematic);
        Assert.False(takeOff.activeSelf);
    }

    [Fact]
    public void CompletePadAtTheDestinationPaysAndEndsTheJob()
    {
        Fly();
        status.SaveMission(true, AirportsEnum.Oakland, 5000, 18, 10, 0);
        status.SetCurrentAirport(AirportsEnum.Oakland);
        Singleton<XPManager>.Instance.MissionXP = 300;
        // The complete pad belongs to the current airport, Oakland, which is also the saved
        // destination.
        GameObject complete = Pad(Point.MissionComplete, "Oakland", 10);
        GameObject select = Pad(Point.SelectMission, "Oakland", 20);
        Host.Step();
        // During a mission the select pad stays hidden.
        Assert.False(select.activeSelf);
        Taxi(10);
        GameStatusTracker saved = new GameStatusTracker();
        Assert.Equal(105000, saved.TotalDollars);
        // The 300 set as MissionXP beforehand is what reaches the saved TotalXP.
        Assert.Equal(300, saved.TotalXP);
        Assert.False(saved.ActiveMission);
        Assert.Equal(1, saved.JobsDone);
        Assert.Equal(1, saved.MissionCompleted);
        Assert.True(select.activeSelf);
        Assert.False(complete.activeSelf);
    }

    [Fact]
    public void RescueFromTheGarageFliesFromTheAirportsStart()
    {
        GarageInterface garage = Scene<GarageInterface>();
        // A damaged plane with the crashed-anywhere option is the case the SOS button rescues.
        status.PlaneDamage = 1;
        status.currentLoadingOption = LoadGameOptions.CrashedAnywhere;
        // The start object's name carries the airport. Its x of 50 is where the plane must appear
        // after the rescue, as checked to three decimals below.
        new GameObject("StartPosition(Clone)_Airport_SanFrancisco").transform.position = new Vector3(50, 1, 0);
        Prefabs.Popup<SOSPopup>();
        Prefabs.Tap(garage, "SosButton");
        SOSPopup sos = Prefabs.Open<SOSPopup>();
        // The 10,000 shown is the amount taken. The next test shows the same cost when 15,000
        // drops to 5,000.
        Assert.Equal("10,000", Prefabs.Text(sos, "rescueValueText"));
        Assert.Equal("RESCUE", Prefabs.Text(sos, "rescueText"));
        Prefabs.Tap(sos, "RescueButton");
        Host.Step();
        Assert.Null(Prefabs.Open<SOSPopup>());
        Assert.Equal(90000, status.TotalDollars);
        Assert.Equal(0, status.PlaneDamage);
        // The rescue also shows exactly one interstitial ad, and it resets the loading option to
        // NewGame.
        Assert.Equal(1, Advertisements.Instance.InterstitialsShown);
        Assert.NotNull(Prefabs.Current<InGameInterface>());
        Assert.Equal(LoadGameOptions.NewGame, status.currentLoadingOption);
        Assert.Equal(50f, level.GetPlaneLocalPosition().x, 3);
        Assert.False(level.SOS);
    }

    [Fact]
    public void RescueWithoutMoneyOpensTheShopAndWithoutAStartReloadsTheGame()
    {
        GarageInterface garage = Scene<GarageInterface>();
        // 5,000 is below the 10,000 rescue price.
        status.TotalDollars = 5000;
        Prefabs.Popup<SOSPopup>();
        Prefabs.Shop();
        Prefabs.Tap(garage, "SosButton");
        SOSPopup sos = Prefabs.Open<SOSPopup>();
        Prefabs.Tap(sos, "RescueButton");
        // Without enough money, the SOS popup stays open, nothing is charged, and the dollars shop
        // opens.
        Assert.NotNull(Prefabs.Open<SOSPopup>());
        Assert.Equal(5000, status.TotalDollars);
        Prefabs.Tap(Prefabs.Open<DollarsShopPopup>(), "CloseButton");
        status.TotalDollars = 15000;
        // No StartPosition object exists in this test, so after paying, the rescue reloads the
        // "Game" scene.
        Prefabs.Tap(sos, "RescueButton");
        Assert.Equal(5000, status.TotalDollars);
        Assert.Equal("Game", Host.LoadedScenes.Last());
    }
}

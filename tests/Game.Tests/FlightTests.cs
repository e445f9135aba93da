/*
 * Drives a loaded level through flights and checks the plane, the cameras, the instruments and the
 * messages the level shows. The constructor subscribes a handler to the static
 * InGameInterface.onShowText event, and the handler records each message, adding the star count
 * when it is positive. Dispose removes that same delegate, so handlers from earlier tests don't
 * keep adding to later tests' lists. Each test calls Begin before it touches level or plane,
 * because Begin is the only place that sets them, and Land, HangarAhead and OtherAirport all rely
 * on both. Until caps every wait at 300 steps, so a condition that never comes true cannot hang
 * the run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Prefabs;
using static UnityEngine.Host;

// Flights in Prefabs.Level; the level's messages are read from InGameInterface's text event.
public class FlightTests : GameTest, IDisposable
{
    /// <summary>
    /// Every message shown during the test, in order. Rated touchdowns appear here as "Landing
    /// bonus N".
    /// </summary>
    readonly List<string> texts = new List<string>();
    /// <summary>
    /// Kept in a field so that Dispose unsubscribes the exact delegate the constructor added; a new
    /// lambda with the same body would not match and would stay subscribed.
    /// </summary>
    readonly InGameInterface.ShowText showText;
    LevelManager level;
    PlaneEngine plane;

    public FlightTests()
    {
        // For example, the text "Landing bonus" with 4 stars is stored as "Landing bonus 4", while
        // a message with 0 stars keeps only its text.
        showText = (text, priority, sound, stars) => texts.Add(stars > 0 ? text + " " + stars : text);
        InGameInterface.onShowText += showText;
    }

    public void Dispose() => InGameInterface.onShowText -= showText;

    static SettingsManager Settings => Singleton<GameManager>.Instance.SettingsManager;

    static GameStatusTracker Status => Singleton<GameManager>.Instance.GameStatus;

    static AccelerationScript Lever => Singleton<AccelerationScript>.Instance;

    static void Until(Func<bool> done)
    {
        // Stops at the first step where done holds, or after 300 steps. It does not fail on a
        // timeout, so the assert that follows is what reports it.
        for (int i = 0; i < 300 && !done(); i++) Step();
    }

    // Take-off, then over the other runway a push of the nose down; its length sets the touchdown.
    void Land(float dive)
    {
        // Arrows input is selected so that Press on UpButton and DownButton steers the pitch.
        Settings.SelectedInput = InputOptions.Arrows;
        Click(level, "EngineButton");
        Throttle(1);
        // Full throttle over Steps(8) builds speed on the runway before the nose is raised.
        Steps(8);
        Press(level, "UpButton", 0.3f);
        Steps(4.5f);
        // Only this press length changes between calls. The touchdown theory pairs 0.15, 0.25 and
        // 0.3 with 5, 4 and 3 stars.
        Press(level, "DownButton", dive);
        // Returns at the first wheel contact, or after 300 steps if contact never comes.
        Until(() => plane.OneWheelGrounded());
    }

    static void Swipe(float up)
    {
        // A single moved touch with a vertical delta, held for one step and then cleared, so the
        // camera sees exactly one swipe of that size.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, up) });
        Step();
        Input.SetTouches();
    }

    void Begin()
    {
        level = Level();
        // The level is stepped once before its planeEngine is read.
        Step();
        plane = level.planeEngine;
    }

    // An airport building of that runway, on it just ahead of the plane.
    void HangarAhead(Transform runway)
    {
        GameObject hangar = Child(runway, "Hangar");
        hangar.tag = "Airport";
        // Placed 8 units ahead along z, with a box 30 wide, so the plane rolling straight down the
        // runway runs into it.
        hangar.transform.position = plane.transform.position + new Vector3(0, 0, 8);
        hangar.AddComponent<BoxCollider>().size = new Vector3(30, 4, 1);
    }

    /// <summary>
    /// Returns the first airport in the level's list whose name differs from the current one. Tests
    /// use it as the expected destination. If no such airport exists, Find returns null and reading
    /// its name throws.
    /// </summary>
    string OtherAirport() => level.GetAirportsList().airportList.Find(a => a.airportName != Status.GetCurrentAirport()).airportName;

    /// <summary>
    /// Reads the text of the row-th child, searching inactive objects too, since scale labels can
    /// be hidden.
    /// </summary>
    static string Label(Transform holder, int row) => holder.GetChild(row).GetComponentInChildren<Text>(true).text;

    [Fact]
    public void TiltFromItsOriginFliesAndTheBankLevelsOut()
    {
        Settings.SelectedInput = InputOptions.Tilt;
        Settings.TiltSensitivity = 2;
        Begin();
        // The origin is set to a resting z of -0.5 and the acceleration is set to match it, so the
        // neutral reading gives no pitch input.
        level.UpdateOrigin(-0.5f);
        Input.acceleration = new Vector3(0, 0, -0.5f);
        Click(level, "EngineButton");
        Click(level, "LightsButton");
        Throttle(1);
        Steps(8);
        // At full throttle the RPM settles between 6900 and 7000.
        Assert.InRange(plane.GetRPM(), 6900, 7000);
        Assert.True(plane.GetForwardSpeed() > 450 && plane.AllWheelsGrounded());
        // Tipped back by an eighth of g: full pitch at sensitivity 2.
        Input.acceleration = new Vector3(0, 0, -0.625f);
        Steps(0.3f);
        Input.acceleration = new Vector3(0, 0, -0.5f);
        Steps(1);
        Assert.True(!plane.OneWheelGrounded() && plane.GetAltitide() > 0);
        Click(level, "LandingGearButton");
        Assert.True(!plane.GetLandingGearStatus() && plane.GetLightStatus());
        // A y tilt of -0.125 banks the plane past 20 degrees. After the tilt returns to neutral,
        // the bank falls back to within 5 degrees.
        Input.acceleration = new Vector3(0, -0.125f, -0.5f);
        Steps(1);
        Assert.True(plane.GetRotationZ() > 20);
        Input.acceleration = new Vector3(0, 0, -0.5f);
        Steps(2.5f);
        Assert.InRange(plane.GetRotationZ(), -5, 5);
    }

    [Fact]
    public void ArrowsSteerAndTheBrakeWindsTheEngineDown()
    {
        Settings.SelectedInput = InputOptions.Arrows;
        Begin();
        Click(level, "EngineButton");
        // A locked lever: the engine stays at idle.
        Lever.DisableInput();
        Throttle(1);
        Steps(4);
        // 1000 RPM is the idle speed this engine stays at while the lever is locked.
        Assert.Equal(1000, plane.GetRPM());
        Lever.EnableInput();
        Throttle(0.4f);
        Steps(3);
        float heading = plane.GetRotationY();
        Press(level, "RightButton", 1);
        // DeltaAngle handles the 360 wrap, so a heading change from 358 to 4 counts as 6 degrees.
        Assert.True(Mathf.DeltaAngle(heading, plane.GetRotationY()) > 5);
        Throttle(0);
        // With the throttle cut, the engine spins down by only 20 to 100 RPM over Steps(1).
        // Pressing the brake for the same span drops it by more than 300.
        float rpm = plane.GetRPM();
        Steps(1);
        Assert.InRange(plane.GetRPM(), rpm - 100, rpm - 20);
        rpm = plane.GetRPM();
        Press(level, "BrakeButton", 1);
        Assert.True(plane.GetRPM() < rpm - 300);
    }

    [Fact]
    public void PauseFreezesAndResumeGivesBackTheSpeed()
    {
        Begin();
        Click(level, "EngineButton");
        Throttle(1);
        Steps(5);
        Vector3 velocity = plane.GetVelocity();
        Vector3 position = plane.transform.position;
        // While paused the position must not move. On resume, the velocity taken before the pause
        // is given back exactly.
        level.GamePause();
        Steps(2);
        Assert.Equal(position, plane.transform.position);
        level.GameResume();
        Assert.Equal(velocity, plane.GetVelocity());
        Step();
        // z grows as the plane rolls forward, so one step after resuming it has moved on.
        Assert.True(plane.transform.position.z > position.z);
    }

    [Theory]
    [InlineData(0.15f, 5)]
    [InlineData(0.25f, 4)]
    [InlineData(0.3f, 3)]
    public void TouchdownIsRatedAndChangesTheAirport(float dive, int stars)
    {
        Begin();
        string other = OtherAirport();
        Land(dive);
        // The bonus is not shown after Steps(1.9f) from first contact but is shown after a further
        // Steps(0.2f), which places its message just around that point.
        Steps(1.9f);
        Assert.DoesNotContain(texts, text => text.StartsWith("Landing bonus"));
        Steps(0.2f);
        Assert.Contains("Landing bonus " + stars, texts);
        Until(() => plane.AllWheelsGrounded());
        Assert.Equal(other, Status.GetCurrentAirport());
        // A new GameStatusTracker reads the saved state, so the change of airport must have been
        // stored and not only held in memory.
        Assert.Equal(other, new GameStatusTracker().GetCurrentAirport());
    }

    [Fact]
    public void CrashFailsWithoutTheBonusAndReloads()
    {
        Screen<InGameInterface>();
        Begin();
        string other = OtherAirport();
        // A mission to the other airport is saved so that crashing at that airport counts as
        // crashing on the destination.
        Status.SaveMission(true, (AirportsEnum)Enum.Parse(typeof(AirportsEnum), other), 1000, 100, 10, 0);
        Land(0.15f);
        // A hangar of the destination airport on the runway ahead.
        HangarAhead(GameObject.Find("Runway_" + other).transform);
        Steps(1);
        Assert.Equal(LoadGameOptions.CrashedOnDestination, Status.currentLoadingOption);
        // Right after the crash no scene has loaded yet. The Game scene loads within the next
        // Steps(3), and no bonus is given.
        Assert.Empty(Host.LoadedScenes);
        Steps(3);
        Assert.DoesNotContain(texts, text => text.StartsWith("Landing bonus"));
        Assert.Equal(new[] { "Game" }, Host.LoadedScenes);
    }

    [Fact]
    public void ARunwayWithoutAnAirportNameRatesTheTouchdownAndACrashThereFails()
    {
        Screen<InGameInterface>();
        Begin();
        string start = Status.GetCurrentAirport();
        string other = OtherAirport();
        Status.SaveMission(true, (AirportsEnum)Enum.Parse(typeof(AirportsEnum), other), 1000, 100, 10, 0);
        Transform runway = GameObject.Find("Runway_" + other).transform;
        // Without the airport suffix on its name, the touchdown is still rated but the current
        // airport stays the start one, and a crash there counts as CrashedAnywhere, not
        // CrashedOnDestination.
        runway.name = "Runway";
        Land(0.15f);
        Steps(2.1f);
        Assert.Contains("Landing bonus 5", texts);
        Assert.Equal(start, Status.GetCurrentAirport());
        HangarAhead(runway);
        Steps(4);
        Assert.Equal(LoadGameOptions.CrashedAnywhere, Status.currentLoadingOption);
        Assert.Equal(new[] { "Game" }, Host.LoadedScenes);
    }

    [Fact]
    public void RestrictedAirspaceWarnsEverySecond()
    {
        Begin();
        GameObject zone = Child(level.transform, "RestrictedAirspace");
        zone.transform.position = plane.transform.position;
        // A trigger at the plane's own position, so the plane starts inside the zone. Three
        // warnings over Steps(3.5f) means one warning per second.
        zone.AddComponent<BoxCollider>().isTrigger = true;
        Steps(3.5f);
        Assert.Equal(3, texts.FindAll(text => text.Contains("Restricted air space")).Count);
    }

    [Fact]
    public void CamerasCycleFollowOrbitZoomAndReset()
    {
        Begin();
        CameraManager cameras = level.GetComponent<CameraManager>();
        ExteriorCamera exterior = Open<ExteriorCamera>();
        Assert.True(exterior.myCamera.enabled);
        Click(level, "CameraButton");
        // The exterior camera is index 1 and the nose camera index 2. Two more clicks after 2
        // bring the cycle back to 1.
        Assert.Equal(2, cameras.GetIntCurrentCamera());
        Assert.True(Open<CameraNose>().myCamera.enabled && !exterior.myCamera.enabled);
        Click(level, "CameraButton");
        Click(level, "CameraButton");
        Assert.Equal(1, cameras.GetIntCurrentCamera());
        Assert.True(exterior.myCamera.enabled);
        Click(level, "EngineButton");
        Throttle(1);
        Steps(4);
        // While following, the exterior camera stays within 0.01 of the plane.
        Assert.True(Vector3.Distance(exterior.transform.position, plane.transform.position) < 0.01f);
        // A short swipe coasts on, then stops; a long one stops at the pitch limit.
        Transform orbit = exterior.rotateAroundTransform;
        Swipe(5);
        // A swipe of 5 turns the orbit by 1 to 2 degrees in its own step. It keeps coasting
        // afterwards, and by the check it has passed 30 degrees and stopped, because one more step
        // leaves it unchanged.
        Assert.InRange(orbit.localEulerAngles.x, 1, 2);
        Steps(4);
        float pitch = orbit.localEulerAngles.x;
        Steps(1);
        Assert.True(pitch > 30 && pitch == orbit.localEulerAngles.x);
        Swipe(50);
        Steps(4);
        // A swipe of 50 ends at the 70 degree pitch limit.
        Assert.Equal(70, orbit.localEulerAngles.x, 2);
        // Fingers closing in zoom out, spreading zoom in, each up to its limit.
        foreach (float spread in new[] { -1000f, 1000f })
        {
            // The second finger moves by spread along x. For -1000 it goes from 1100 to 100,
            // closing on the first finger. For 1000 it goes from 100 to 1100, spreading away.
            Input.SetTouches(new Touch(), new Touch { position = new Vector2(100 + Math.Max(0, spread), 0), deltaPosition = new Vector2(spread, 0) });
            Step();
            // Closing the fingers stops the zoom at -0.6, and spreading them stops it at 0.09.
            Assert.Equal(spread < 0 ? -0.6f : 0.09f, exterior.zoomTransform.localPosition.z, 4);
        }
        Input.SetTouches();
        exterior.ResetCameraPosition();
        Step();
        // The reset eases back: after one step the pitch is only part of the way back, and after
        // Steps(3) it reaches zero.
        Assert.InRange(orbit.localEulerAngles.x, 1, 69);
        Steps(3);
        Assert.Equal(Vector3.zero, orbit.localEulerAngles);
    }

    [Fact]
    public void AStormAheadShakesTheCameraThenStops()
    {
        // A turbulence clip is registered so that the sound effect has a clip to play.
        Host.Assets["Sounds/Turbulence"] = new AudioClip();
        Begin();
        Click(level, "SeatBeltButton");
        level.weatherManager.stormPrefab = new GameObject("Storm");
        // The storm is 100 units ahead. Shaking and sound start within Steps(9.5f), and both end
        // after a further Steps(10), when the seat belt message is shown.
        level.weatherManager.SetWeather(null, plane.transform.position + new Vector3(0, 0, 100));
        Transform camera = Open<ExteriorCamera>().myCamera.transform;
        Vector3 rest = camera.localPosition;
        Steps(9.5f);
        AudioSource sound = Singleton<SoundsEffects>.Instance.GetComponent<AudioSource>();
        Assert.True(rest != camera.localPosition && sound.isPlaying);
        Steps(10);
        Assert.True(rest == camera.localPosition && !sound.isPlaying);
        Assert.Contains("You may now take off your seat belt.", texts);
    }

    [Fact]
    public void APossibleFireBreaksOutAboveItsAltitude()
    {
        Begin();
        // possibleDamage allows a fire to start. No damage is expected until the altitude passes
        // 300.
        level.possibleDamage = true;
        Settings.SelectedInput = InputOptions.Arrows;
        Click(level, "EngineButton");
        Throttle(1);
        Steps(8);
        Press(level, "UpButton", 3f);
        Assert.True(plane.GetAltitide() > 0 && Status.PlaneDamage == 0);
        // Climbs for up to 5000 steps, or until the plane is above 300.
        for (int i = 0; i < 5000 && plane.GetAltitide() <= 300; i++) Step();
        // PlaneDamage becomes 1 or -1, and its sign picks the burning engine: negative means the
        // left fire is shown, positive means the right.
        Assert.Equal(1, Math.Abs(Status.PlaneDamage));
        Step();
        PlaneVisuals visuals = plane.GetComponentInChildren<PlaneVisuals>();
        Assert.True(Get<GameObject>(visuals, Status.PlaneDamage < 0 ? "leftJetFire" : "rightJetFire").activeSelf);
    }

    [Fact]
    public void DisplayBuildsScalesAndShowsReadings()
    {
        // Imperial units make speed read in MPH and altitude in FT.
        Settings.Metric = Metrics.Imperial;
        Begin();
        DisplayManager display = Get<DisplayManager>(level, "displayManager");
        DisplayManager.Gradations Scale(string name) => Get<DisplayManager.Gradations>(display, "gradation" + name);
        Transform speed = Scale("Speed").holder, altitude = Scale("Altitude").holder, pitch = Scale("Pitch").holder;
        Assert.Equal(new[] { 51, 251, 36 }, new[] { speed.childCount, altitude.childCount, pitch.childCount });
        // The speed and altitude scales put their largest label at row 0, while the pitch scale
        // puts 90 at its last row, 35, and 5 at row 18.
        Assert.Equal(new[] { "2500", "75000", "90", "5" }, new[] { Label(speed, 0), Label(altitude, 0), Label(pitch, 35), Label(pitch, 18) });
        // The display stays hidden until the camera button switches the view.
        Assert.False(display.gameObject.activeSelf);
        Click(level, "CameraButton");
        Assert.True(display.gameObject.activeSelf);
        Click(level, "EngineButton");
        Throttle(1);
        Steps(5);
        // Forward speed is converted with the km to mile factor 0.621371 and truncated to an
        // integer, which matches the indicator's text.
        int mph = (int)(plane.GetForwardSpeed() * 0.621371f);
        Assert.True(mph > 100);
        Assert.Equal(mph + "MPH", Scale("Speed").indicatorText.text);
        // The speed holder moves by -1 per mph, so at 120 mph its y is -120.
        Assert.Equal(-mph, speed.localPosition.y);
        Assert.Equal("0FT", Scale("Altitude").indicatorText.text);
    }

    [Fact]
    public void AutolandingCopyLeadsThePlaneToTheStart()
    {
        Begin();
        // The body text, damage 1 and hour 22 let the copy be checked for the same text, the right
        // engine on fire, and its lights on.
        Status.GetMyPlaneVisualUpgrade(Status.SelectedPlane).bodyText = "FLY";
        Status.PlaneDamage = 1;
        level.gameTimeManager.hourOfDay = 22;
        AutolandingHolder holder = Make<AutolandingHolder>(null);
        holder.gameObject.AddComponent<Animator>();
        Step();
        holder.EnableAutolandingObject(true);
        PlaneVisuals copy = holder.GetComponentInChildren<PlaneVisuals>();
        // The animator receives a trigger named after the selected plane.
        Assert.Contains(Status.SelectedPlane.ToString(), holder.GetComponent<Animator>().Triggers);
        Assert.Equal("FLY", copy.bodyLeftText.text);
        Assert.True(Get<GameObject>(copy, "rightJetFire").activeSelf && !Get<GameObject>(copy, "leftJetFire").activeSelf);
        Assert.True(Get<GameObject[]>(copy, "lights")[0].activeSelf);
        // The landing animation carries the copy.
        Transform carrier = Get<Transform>(holder, "planeParent");
        carrier.position = new Vector3(0, 20, 100);
        Step();
        // The real plane follows the copy's position.
        Assert.Equal(copy.transform.position, plane.transform.position);
        holder.WheelOnGround();
        // After WheelOnGround, the copy spins down to the idle 1000 RPM and its forward speed
        // reaches 0 within Steps(10.5f).
        Steps(10.5f);
        Assert.Equal(1000, copy.GetRPM());
        Assert.Equal(0, holder.GetForwardSpeed());
        carrier.position = new Vector3(0, 0.55f, 120);
        // AnimationDone moves the plane to the carrier's final position, and the copy is destroyed
        // on the next step.
        holder.AnimationDone();
        Assert.Equal(carrier.position, plane.transform.position);
        Step();
        Assert.True(copy == null);
        // Enabling autolanding again starts it over at a forward speed of 170.
        holder.EnableAutolandingObject(true);
        Assert.Equal(170, holder.GetForwardSpeed());
    }
}

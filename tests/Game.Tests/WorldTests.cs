/*
 * Exercises the level's world behaviour: the day clock drives sun colour, angle, sky, fog and
 * clouds, with a storm blended in by distance; timed fog cycles; thunder; fly-bys; and small
 * scenery helpers. Each test builds its scene by hand, usually through Level, then advances time
 * with Host.Step, Host.Steps or Until and reads the resulting render settings or component state.
 * Level's clock runs at a chosen rate of game seconds per real second, so at 3,600 an hour of the
 * day passes in one real second. Until depends on that rate.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Atmosphere = DayTimeLightProperties.DayNightAtmosphereProperties;

public class WorldTests : GameTest
{
    /// <summary>
    /// Two keys at 0 and 1, so a gradient sampled at hour/24 gives a linear blend; the
    /// black-to-white ramp at 18:00 yields 0.75.
    /// </summary>
    static Gradient Ramp(Color from, Color to)
    {
        return new Gradient { colorKeys = new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) } };
    }

    /// <summary>
    /// Every colour of the atmosphere uses the same gradient, so light, ambient, fog and cloud
    /// colours can all be checked against one expected value.
    /// </summary>
    static Atmosphere Sky(Gradient colour, float fogDistance)
    {
        return new Atmosphere { nightDayColor = colour, ambientColor = colour, nightDayFogColor = colour, fogDistance = fogDistance, cloudsColor = colour };
    }

    // The level's clock and weather; a clear sky black (0:00) to white (24:00), a blue storm sky.
    static LevelManager Level(float hour, float gameSecondsPerSecond)
    {
        GameObject holder = new GameObject("LevelManager");
        GameTimeManager clock = holder.AddComponent<GameTimeManager>();
        clock.hourOfDay = hour;
        clock.gameSecondsPerSecond = gameSecondsPerSecond;
        WeatherManager weather = holder.AddComponent<WeatherManager>();
        weather.directionalLight = new GameObject("Sun");
        weather.directionalLight.AddComponent<Light>();
        DayTimeLightProperties sun = weather.directionalLight.AddComponent<DayTimeLightProperties>();
        // The light curve peaks at noon and is zero at midnight. The sky curves are left empty,
        // and the test expectations below only cover colours taken from the gradients.
        sun.lightCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(12f, 1f), new Keyframe(24f, 0f));
        Gradient day = Ramp(Color.black, Color.white);
        AnimationCurve flat = new AnimationCurve();
        Prefabs.Set(sun, "clearSky", Sky(day, 1000f));
        Prefabs.Set(sun, "stormSky", Sky(Ramp(Color.blue, Color.blue), 200f));
        Prefabs.Set(sun, "skyProperties", new DayTimeLightProperties.SkyProperties { skyGradientCurve = flat, sunSizeCurve = flat, sunTintColor = day, skyTopColor = day, skyMiddleColor = day, skyEquatorColor = day, skyGroundColor = day });
        LevelManager level = holder.AddComponent<LevelManager>();
        level.gameTimeManager = clock;
        level.weatherManager = weather;
        return level;
    }

    // At 3,600 game s/s a game hour lasts a real second.
    static void Until(LevelManager level, float hour)
    {
        // Wraps the gap into [0, 24) because C# % keeps the dividend's sign; from 22:00 to 2:00,
        // (2 - 22) % 24 = -20, +24 = 4, % 24 = 4 real seconds. A target past 24 wraps the same
        // way.
        Host.Steps(((hour - level.gameTimeManager.GetHourOfDay()) % 24f + 24f) % 24f);
    }

    [Fact]
    public void TheSunSkyAndFogFollowTheClockAndTheStorm()
    {
        // The weather must use a copy of this skybox material rather than the asset itself, as the
        // NotSame check below confirms.
        Host.Assets["Skybox"] = new Material();
        LevelManager level = Level(12f, 3600f);
        Host.Step();
        level.weatherManager.Initialize(level.gameTimeManager.GetHourOfDay());
        Light light = level.weatherManager.GetDirectionalLight().GetComponent<Light>();
        Assert.NotSame(Host.Assets["Skybox"], RenderSettings.skybox);
        // At 12:00 the clear gradient gives 12/24 = 0.5.
        Assert.Equal(0.5f, light.color.r, 0.01f);

        // A storm half its radius from the plane mixes clear and storm sky half and half.
        level.planeEngine = new GameObject("Plane").AddComponent<PlaneEngine>();
        level.weatherManager.stormPrefab = new GameObject("Storm");
        level.weatherManager.SetWeather(null, new Vector3(150f, 0f, 0f));
        Until(level, 18f);
        // The storm at 150 counts as half its radius away. At 18:00 the clear sky is 0.75 white
        // and the storm is pure blue, so an even mix gives r = 0.75/2 = 0.375 and b = (0.75 + 1)/2
        // = 0.875.
        Assert.Equal(0.375f, light.color.r, 0.01f);
        Assert.Equal(0.875f, light.color.b, 0.01f);
        Assert.Equal(light.color, RenderSettings.ambientLight);
        Assert.Equal(light.color, RenderSettings.fogColor);
        // Fog distance blends the same way: (1000 + 200)/2 = 600.
        Assert.Equal(600f, RenderSettings.fogEndDistance, 1f);
        // The skybox colour is not mixed with the storm; it stays at the clear gradient's 18:00
        // value of 0.75.
        Assert.Equal(0.75f, RenderSettings.skybox.GetColor("_SkyTopColor").r, 0.01f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(135f, 0f, 0f), light.transform.rotation) < 1f);
    }

    [Fact]
    public void CloudsTakeTheHoursClearSkyColourOnceASecond()
    {
        // A rate of zero freezes the clock, so only the cloud colour's own update timing is under
        // test.
        LevelManager level = Level(6f, 0f);
        WeatherManager weather = level.weatherManager;
        // With no weather manager the clouds have no colour to read, and the emission stays at 0
        // even after a full second.
        level.weatherManager = null;
        ParticleSystemRenderer clouds = new GameObject("Clouds").AddComponent<ParticleSystemRenderer>();
        clouds.gameObject.AddComponent<CloudsBedColor>();
        System.Func<float> colour = () => clouds.material.GetColor("_EmisColor").r;
        Host.Steps(1f);
        Assert.Equal(0f, colour());

        level.weatherManager = weather;
        // Once the weather returns, the next update within 0.3 s picks up the 6:00 colour, 6/24 =
        // 0.25.
        Host.Steps(0.3f);
        Assert.Equal(0.25f, colour(), 0.001f);
        level.gameTimeManager.hourOfDay = 18f;
        Host.Step();
        // The hour changed, but the colour is only sampled once a second, so one frame later it
        // still reads 0.25.
        Assert.Equal(0.25f, colour(), 0.001f);
        Host.Steps(1f);
        Assert.Equal(0.75f, colour(), 0.001f);
    }

    // Fog with inspector caps 200 and 100; the seed's draws are read first.
    static FogCircle Fog(int seed, out int start, out int duration, out int next)
    {
        // The three draws are made in the order FogCircle makes them. Range with int bounds
        // excludes the maximum, so start and next are 0 to 23 and duration is 7 to 14. Reseeding
        // afterwards lets the fog repeat exactly these values.
        Random.InitState(seed);
        start = Random.Range(0, 24);
        duration = Random.Range(7, 15);
        next = Random.Range(0, 24);
        Random.InitState(seed);
        FogCircle fog = Prefabs.Make<FogCircle>(null);
        ParticleSystem.MainModule primary = Prefabs.Get<ParticleSystem>(fog, "primaryParticleSystem").main;
        // MainModule is a handle onto the system, so setting maxParticles through the local copy
        // changes the particle system itself.
        primary.maxParticles = 200;
        ParticleSystem.MainModule secondary = Prefabs.Get<ParticleSystem>(fog, "secondaryParticleSystem").main;
        secondary.maxParticles = 100;
        return fog;
    }

    static int Cap(FogCircle fog, string system = "primaryParticleSystem")
    {
        return Prefabs.Get<ParticleSystem>(fog, system).main.maxParticles;
    }

    [Fact]
    public void FogFadesInOverAGameHourFromTheDrawnHour()
    {
        LevelManager level = Level(0f, 3600f);
        FogCircle fog = Fog(5, out int start, out _, out _);
        // Starts one hour before the drawn hour; (start + 23) % 24 keeps that in range when start
        // is 0.
        level.gameTimeManager.hourOfDay = (start + 23) % 24;
        // 0.9 s is 0.9 game hours, leaving the clock 0.1 h short of the start hour, so no fog yet.
        Host.Steps(0.9f);
        Assert.Equal(0, Cap(fog));
        Until(level, start + 0.5f);
        // Halfway through the hour-long fade-in the cap is about 100 of 200.
        Assert.InRange(Cap(fog), 90, 110);
        Until(level, start + 1.1f);
        Assert.Equal(200, Cap(fog));
        Assert.Equal(100, Cap(fog, "secondaryParticleSystem"));
    }

    [Fact]
    public void FogStaysTheDrawnHoursFadesOutAndDrawsANewCycle()
    {
        LevelManager level = Level(0f, 3600f);
        FogCircle fog = Fog(11, out int start, out int duration, out int next);
        level.gameTimeManager.hourOfDay = start;
        // Fog stays full from start + 1 until start + duration + 1, then fades out over one game
        // hour. At +1.5 it is near half and at +2.1 it is gone.
        Until(level, start + duration + 0.8f);
        Assert.Equal(200, Cap(fog));
        Until(level, start + duration + 1.5f);
        Assert.InRange(Cap(fog), 90, 110);
        Until(level, start + duration + 2.1f);
        Assert.Equal(0, Cap(fog));
        // Once the fade-out ends, the next cycle uses the third draw, and half an hour in it is
        // again about half strength.
        Until(level, next + 0.5f);
        Assert.InRange(Cap(fog), 90, 110);
    }

    [Fact]
    public void ThunderPlaysAtOnceAndAgainAfterTheRandomWait()
    {
        GameManager.Instance.SettingsManager.SoundVolume = 0.5f;
        ThunderSound thunder = new GameObject("Thunder").AddComponent<ThunderSound>();
        AudioSource source = thunder.gameObject.AddComponent<AudioSource>();
        source.volume = 0.8f;
        AudioClip[] clips = { new AudioClip(), new AudioClip() };
        Prefabs.Set(thunder, "thunderClip", clips);
        Prefabs.Set(thunder, "waitingTimeToThunderPlay", 10f);
        Host.Step();
        Assert.Contains(Assert.Single(source.OneShots), clips);
        // The volume is the settings volume times the source's own: 0.5 × 0.8 = 0.4.
        Assert.Equal(0.4f, source.volume, 0.001f);
        Host.Steps(8.2f);
        // The second play falls after 8.2 s and by 15.2 s. Checking the volume is still 0.4, not
        // 0.2, shows the scaling is not applied twice.
        Assert.Single(source.OneShots);
        Host.Steps(7f);
        Assert.Equal(2, source.OneShots.Count);
        Assert.Equal(0.4f, source.volume, 0.001f);
    }

    [Fact]
    public void SceneryHelpersDoTheirParts()
    {
        HideParticles hide = new GameObject("Clouds").AddComponent<HideParticles>();
        hide.particles = new[] { Prefabs.Child(hide.transform, "Rain") };
        GameObject terrain = new GameObject("Terrain");
        terrain.AddComponent<Terrain>().basemapDistance = 800f;
        terrain.AddComponent<TerrainDistance>();
        GameObject grid = new GameObject("Grid");
        grid.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 220f);
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        layout.spacing = new Vector2(10f, 20f);
        AutoResizeGrid resize = grid.AddComponent<AutoResizeGrid>();
        resize.col = 4;
        resize.row = 2;
        // At x = 12 the rain child is hidden, and at x = -11 it is shown again.
        hide.transform.position = new Vector3(12f, 0f, 0f);
        Host.Step();
        Assert.False(hide.particles[0].activeSelf);
        // The terrain's base-map distance is raised from 800 to 500,000.
        Assert.Equal(500000f, terrain.GetComponent<Terrain>().basemapDistance);
        // Each cell gets the size minus one spacing per cell, divided by the count: width (400 -
        // 4×10)/4 = 90 and height (220 - 2×20)/2 = 90.
        Assert.Equal(new Vector2(90f, 90f), layout.cellSize);
        hide.transform.position = new Vector3(-11f, 0f, 0f);
        Host.Step();
        Assert.True(hide.particles[0].activeSelf);

        AirportNameTag tag = Prefabs.Make<AirportNameTag>(null);
        tag.SetAirportName("LosAngeles");
        // Capitals inside the name start a new word, and the whole name is upper-cased.
        Assert.Equal("LOS ANGELES", Prefabs.Text(tag, "nameTag"));

        int done = 0;
        AnimatorManager.DoneAnimation heard = info => done++;
        AnimatorManager.onDoneAnimation += heard;
        ScriptableObject.CreateInstance<AnimatorManager>().OnStateExit(new GameObject("Intro").AddComponent<Animator>(), new AnimatorStateInfo(), 0);
        // The handler is removed before the assert so the static event holds no handler once this
        // test finishes.
        AnimatorManager.onDoneAnimation -= heard;
        Assert.Equal(1, done);
    }

    [Fact]
    public void NameTagFacesTheRaceCameraBackFirst()
    {
        // The race's Start makes its camera manager; the race is not this job's part.
        MultiplayerLevelManager race = new GameObject("MultiplayerLevelManager").AddComponent<MultiplayerLevelManager>();
        // Disabling the race keeps its Start from making its own camera manager; this test
        // supplies one instead.
        race.enabled = false;
        CameraManager cameras = race.gameObject.AddComponent<CameraManager>();
        GameObject exterior = Prefabs.Make<GenericCameraScript>("Cameras/Exterior").gameObject;
        cameras.InitializeCameraManager(null, new[] { new PlaneCamera { camera = exterior } }, 0, QualityLevel.High, null, null);
        Prefabs.Set(race, "cameraManager", cameras);
        cameras.GetActiveCameraTransform().position = new Vector3(10f, 5f, 0f);
        FaceCamera face = new GameObject("NameTag").AddComponent<FaceCamera>();
        Host.Step();
        // Puts the static multiplayer flag back to false once the step has run.
        GameManager.multiplayer = false;
        // The camera sits at (10, 5, 0) and the tag at the origin. Its forward points straight
        // away from the camera and flat, (-1, 0, 0), so the tag's back faces the camera.
        Assert.True(Vector3.Distance(new Vector3(-1f, 0f, 0f), face.transform.forward) < 0.001f);
    }

    [Fact]
    public void FlyBysCrossThirteenSecondsApartAndLeaveAfterSixteen()
    {
        RandomPlaneAnimations flyBys = Prefabs.Make<RandomPlaneAnimations>(null);
        Animator first = Prefabs.Get<Animator>(flyBys, "firstAnimatorController");
        Animator second = Prefabs.Get<Animator>(flyBys, "secondAnimatorController");
        // Each listed plane needs a graphics prefab with a light and network components, so the
        // test can check those parts are stripped or switched.
        foreach (PlaneName name in Prefabs.Get<PlaneName[]>(flyBys, "planesName"))
        {
            PlaneVisuals model = Prefabs.Make<PlaneVisuals>("Airplanes/Graphics/" + name + "-Graphics");
            Prefabs.Set(model, "lights", new[] { Prefabs.Child(model.transform, "Light") });
            model.gameObject.AddComponent<PhotonView>();
            model.gameObject.AddComponent<TransformSync>();
        }
        // At 60 game s/s the clock barely moves, so 20:00 counts as night and the plane's lights
        // are on.
        LevelManager level = Level(20f, 60f);
        // Called inside a frame, as the scene would call it.
        flyBys.Invoke("PlayAnimation", 0f);
        Host.Step();
        PlaneVisuals plane = first.GetComponentInChildren<PlaneVisuals>();
        Assert.Contains(Assert.Single(first.Triggers), new[] { "1", "2" });
        // The fly-by copy has its network sync components removed, its shadow and name hidden, and
        // its lights left on.
        Assert.Null(plane.GetComponent<PhotonView>());
        Assert.Null(plane.GetComponent<TransformSync>());
        Assert.False(plane.planeShadow.activeSelf);
        Assert.False(Prefabs.Get<TMPro.TextMeshPro>(plane, "multiplayerName").gameObject.activeSelf);
        Assert.True(Prefabs.Get<GameObject[]>(plane, "lights")[0].activeSelf);

        // Switching to noon makes the second fly-by, 13 s later, spawn with its lights off.
        level.gameTimeManager.hourOfDay = 12f;
        Host.Steps(13f);
        Assert.Contains(Assert.Single(second.Triggers), new[] { "1", "2" });
        Assert.False(Prefabs.Get<GameObject[]>(second.GetComponentInChildren<PlaneVisuals>(), "lights")[0].activeSelf);
        Host.Steps(3.1f);
        // At 16.1 s the first plane is gone while the second, spawned at 13 s, remains. It is
        // removed by 29.1 s, which is 16.1 s after it spawned.
        Assert.Equal(0, first.transform.childCount);
        Assert.Equal(1, second.transform.childCount);
        Host.Steps(13f);
        Assert.Equal(0, second.transform.childCount);
    }
}

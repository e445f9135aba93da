/*
 * Checks the game's saved state, texts, settings, timers, unit conversions and sounds by starting
 * a GameManager directly and restarting it over the same save. Start creates the manager and
 * Restart resets the host but keeps the save folder. A JSON snapshot or a fresh reader, taken
 * before and after, shows what survives. The timer tests let real time pass with Thread.Sleep
 * between frames.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StateTests : GameTest
{
    static GameManager Start()
    {
        // Adding the component starts the game, so its managers are ready on return.
        return new GameObject("GameManager").AddComponent<GameManager>();
    }

    // The app starts again over the same save folder.
    static GameManager Restart()
    {
        Host.Reset(true);
        return Start();
    }

    [Fact]
    public void AFirstStartBeginsANewGameAndTheSaveRestoresItExactly()
    {
        // A first start owns exactly one plane, has it selected and sits at the first airport of
        // the AirportsProperties list.
        GameStatusTracker status = Start().GameStatus;
        Assert.Equal(1, status.GetMyOwnedPlaneNumber());
        Assert.True(status.OwnedPlane(status.SelectedPlane));
        Assert.Equal(Resources.Load<AirportProperties>("AirportsProperties").airportList[0].airportName, status.GetCurrentAirport());

        CustomColor red = new CustomColor(1, 0, 0, 1);
        status.BuyPlane(new MyPlane(PlaneName.Concorde, new UpgradeVisual(new List<CustomColor> { red }, red, red, red, red, "L", "R", "Body", "Tail")));
        status.SelectedPlane = PlaneName.Concorde;
        status.SetCurrentAirport(AirportsEnum.Oakland);
        status.SaveMission(true, AirportsEnum.Denver, 5000, 1200, 80, 90);
        status.TotalDollars = 1234;
        status.TotalXP = 789;
        status.MissionCompleted = 11;
        status.AdsFree = true;
        status.MarkAsSeen(ShowOneTime.TutorialTakeOff);
        status.SaveGameStatus();
        // The JSON of every serialized field after saving; the restart must rebuild a status that
        // serializes to the same text.
        string saved = JsonUtility.ToJson(status);

        GameStatusTracker restored = Restart().GameStatus;
        Assert.Equal(saved, JsonUtility.ToJson(restored));
        Assert.Equal(PlaneName.Concorde, restored.SelectedPlane);
        Assert.Equal("Body", restored.GetMyPlaneVisualUpgrade(PlaneName.Concorde).bodyText);
    }

    [Fact]
    public void ClearProgressReturnsToTheNewGame()
    {
        GarageInterface garage = Prefabs.StartGame();
        GameStatusTracker status = Singleton<GameManager>.Instance.GameStatus;
        string newGame = JsonUtility.ToJson(status);
        // The purchase, mission, XP, flags and a free-coins category are all saved before
        // clearing.
        status.BuyPlane(new MyPlane(PlaneName.MIG29, null));
        status.SaveMission(true, AirportsEnum.Seattle, 100, 10, 5, 60);
        status.TotalXP = 5000;
        status.AdsFree = true;
        status.Subscription = true;
        status.AddFreeCoinsCategory(FreeCoinsCategory.InstallGame);
        status.SaveGameStatus();

        Prefabs.Popup<AreYouSurePopup>();
        Singleton<GameManager>.Instance.AssetsLoader.Load("AreYouSurePopup", garage);
        Host.Step();
        AreYouSurePopup popup = Prefabs.Open<AreYouSurePopup>();
        // Yes resets the same status object in place and also the save: both the live JSON and the
        // JSON after a restart match the new game.
        Prefabs.Tap(popup, "YesButton");

        Assert.Equal(newGame, JsonUtility.ToJson(status));
        Assert.Equal(newGame, JsonUtility.ToJson(Restart().GameStatus));
    }

    [Fact]
    public void TextsComeUpperCasedInTheCurrentLanguageAndReachTheirLabels()
    {
        Start();
        foreach (SuportedLanguages language in Enum.GetValues(typeof(SuportedLanguages)))
        {
            // Every text id must be non-blank in every language, and each QualityLevel name must
            // have a text.
            TextLoaderManager.SetCurrentLanguage(language);
            foreach (TextIds id in Enum.GetValues(typeof(TextIds)))
            {
                Assert.False(string.IsNullOrWhiteSpace(TextLoaderManager.GetText(id.ToString())), language + " " + id);
            }
            foreach (QualityLevel level in Enum.GetValues(typeof(QualityLevel)))
            {
                Assert.NotNull(TextLoaderManager.GetText(level.ToString()));
            }
        }
        TextLoaderManager.SetCurrentLanguage(SuportedLanguages.DE);
        Assert.Equal("FLUGZEUG WECHSELN", TextLoaderManager.GetText(TextIds.ChangePlane.ToString()));
        // An unknown id gives null, not an empty string or the id.
        Assert.Null(TextLoaderManager.GetText("NoSuchText"));

        GameObject label = new GameObject("Label");
        // The label stays inactive while LanguageComponent is added and is then activated; the
        // German text JA arrives on activation.
        label.SetActive(false);
        label.AddComponent<Text>();
        label.AddComponent<LanguageComponent>().textId = TextIds.Yes;
        label.SetActive(true);
        Assert.Equal("JA", label.GetComponent<Text>().text);
        SetTextMeshLanguage mesh = Prefabs.Make<SetTextMeshLanguage>(null);
        // The text mesh is filled after one frame with the upper-cased German text.
        Host.Step();
        Assert.Equal("ANWENDEN", Prefabs.Get<TextMesh>(mesh, "text").text);
    }

    [Fact]
    public void ATextMissingInTheCurrentLanguageIsNull()
    {
        Start();
        // A one-entry table with an empty French text: GetText upper-cases the English value, and
        // for French it gives null rather than the English one.
        Host.Assets["XML/Partial"] = new TextAsset("<Texts><Text StringID=\"Hello\" EN=\"Hello\" FR=\"\" /></Texts>");
        TextLoaderManager.ReadXML("Partial");
        TextLoaderManager.SetCurrentLanguage(SuportedLanguages.EN);
        Assert.Equal("HELLO", TextLoaderManager.GetText("Hello"));
        TextLoaderManager.SetCurrentLanguage(SuportedLanguages.FR);
        Assert.Null(TextLoaderManager.GetText("Hello"));
        TextLoaderManager.ReadXML();
    }

    [Fact]
    public void TheDeviceLanguageIsTheFirstAndTheChosenOneIsKept()
    {
        Application.systemLanguage = SystemLanguage.Italian;
        GameManager game = Start();
        Assert.Equal(SuportedLanguages.IT, game.SettingsManager.Language);
        Assert.Equal("VOLA", TextLoaderManager.GetText(TextIds.Fly.ToString()));

        game.SettingsManager.Language = SuportedLanguages.PT;
        Assert.Equal("VOAR", TextLoaderManager.GetText(TextIds.Fly.ToString()));
        // The device language changes after the reset and before the next start, so the saved PT
        // choice must win over French.
        Host.Reset(true);
        Application.systemLanguage = SystemLanguage.French;
        Assert.Equal(SuportedLanguages.PT, Start().SettingsManager.Language);
        Assert.Equal("VOAR", TextLoaderManager.GetText(TextIds.Fly.ToString()));
    }

    [Fact]
    public void ADeviceLanguageOutsideTheFiveGivesEnglish()
    {
        Application.systemLanguage = SystemLanguage.Japanese;
        // Japanese maps to none of the supported languages, so the start falls back to EN.
        Assert.Equal(SuportedLanguages.EN, Start().SettingsManager.Language);
        Assert.Equal("FLY", TextLoaderManager.GetText(TextIds.Fly.ToString()));
    }

    [Fact]
    public void SettingsAreKeptAndTheControlTypeReachesThePlane()
    {
        SettingsManager settings = Start().SettingsManager;
        settings.Metric = Metrics.Knots;
        settings.QualityLevel = QualityLevel.Low;
        settings.ResolutionLevel = QualityLevel.Medium;
        settings.SelectedControlType = GeneralControlType.Simulation;
        settings.SelectedInput = InputOptions.Joystick;
        settings.SoundVolume = 0.25f;
        settings.TiltSensitivity = 0.75f;

        settings = Restart().SettingsManager;
        Assert.Equal(Metrics.Knots, settings.Metric);
        Assert.Equal(QualityLevel.Low, settings.QualityLevel);
        Assert.Equal(QualityLevel.Medium, settings.ResolutionLevel);
        Assert.Equal(GeneralControlType.Simulation, settings.SelectedControlType);
        Assert.Equal(InputOptions.Joystick, settings.SelectedInput);
        Assert.Equal(0.25f, settings.SoundVolume);
        Assert.Equal(0.75f, settings.TiltSensitivity);

        PlaneEngine plane = Prefabs.Make<PlaneEngine>(null);
        plane.gameObject.AddComponent<Rigidbody>();
        // The engine gets properties and an empty wheel array before InitalizePlane, after which
        // its private simulation flag matches the stored Simulation control type.
        Prefabs.Set(plane, "planeProperties", ScriptableObject.CreateInstance<PlaneProperties>());
        Prefabs.Set(plane, "wheels", new AxleInfo[0]);
        plane.InitalizePlane(Prefabs.Make<PlaneVisuals>(null), null, 0, true, 300, 0);
        Assert.True(Prefabs.Get<bool>(plane, "simulation"));
    }

    [Fact]
    public void ATimerCountsDownCallsBackOnceAndIsGone()
    {
        TimeManagerWrapper timers = Start().TimeManagerWrapper;
        List<string> expired = new List<string>();
        // A 1.9-second timer saved under its name, with expired.Add as the callback that receives
        // that name.
        TimeManager timer = timers.CreateNewTimeManager("Short", TimeSpan.FromSeconds(1.9), expired.Add, true);
        Assert.True(timer.CheckIfExistInSave());
        // Remaining time shows whole seconds, cut down: 1.9 s reads 00:00:01.
        Assert.Equal("00:00:01", timer.GetRemainingTime());
        Host.Step();
        Assert.Empty(expired);
        // Sleeping past the end lets the next frame fire the callback once and delete the timer
        // and its PlayerPrefs key.
        Thread.Sleep(2000);
        Host.Step();
        Assert.Equal(new[] { "Short" }, expired);
        Assert.False(timer.CheckIfExistInSave());
        Assert.False(PlayerPrefs.HasKey("Short"));
    }

    [Fact]
    public void ARunningTimerSurvivesARestart()
    {
        GarageInterface garage = Prefabs.StartGame();
        Assert.Equal("WATCH VIDEO", Prefabs.Text(garage, "watchText"));
        Prefabs.Click(garage, "WatchVideoButton");
        // Watching the video starts the reward timer; after the restart it reads six hours less a
        // few seconds, and GetRemainingHours cuts 5:59 down to 5.
        Prefabs.Click(Prefabs.Open<DailyRewardPopup>(), "ShowVideoButton");

        Host.Reset(true);
        garage = Prefabs.StartGame();
        Host.Step();
        Assert.Matches("^05:59:5[0-9]$", Prefabs.Text(garage, "watchText"));
        TimeManager timer = Prefabs.Get<TimeManager>(garage, "rewardedVideoTimeManager");
        Assert.True(timer.CheckIfExistInSave());
        Assert.Equal(5, timer.GetRemainingHours());
    }

    [Fact]
    public void ATimerThatRunsOutBetweenTwoStartsIsGone()
    {
        Start().TimeManagerWrapper.CreateNewTimeManager("Short", TimeSpan.FromSeconds(0.5), null, true);
        Thread.Sleep(600);
        // The timer ran out while no game was running: re-creating it after the restart with
        // saving off finds nothing stored, and its key is gone.
        TimeManager timer = Restart().TimeManagerWrapper.CreateNewTimeManager("Short", TimeSpan.FromSeconds(0.5), null, false);
        Assert.False(timer.CheckIfExistInSave());
        Assert.False(PlayerPrefs.HasKey("Short"));
    }

    [Fact]
    public void UnitsFollowTheMetricSetting()
    {
        SettingsManager settings = Start().SettingsManager;
        // Metric values pass through unchanged; the others are converted and cut down to whole
        // numbers: 1000 m is 3280.8 ft, shown as 3280, and 1000 km/h is 539.96 kn, shown as 539.
        Assert.Equal("1000KM/H 1000M 1000KM 100T", Units());
        settings.Metric = Metrics.Imperial;
        // 100 t is 220.46 thousand pounds, shown as 220 KLB; miles and mph share the 0.621 factor,
        // giving 621.
        Assert.Equal("621MPH 3280FT 621MI 220KLB", Units());
        settings.Metric = Metrics.Knots;
        Assert.Equal("539KN 3280FT 539NM 220KLB", Units());
    }

    static string Units()
    {
        return GeneralFunctions.GetSpeed(1000) + GeneralFunctions.GetSpeedUnit() + " " + GeneralFunctions.GetAltitude(1000) + GeneralFunctions.GetAltitudeUnit() + " "
            + 1000f.GetDistance() + GeneralFunctions.GetDistanceUnit() + " " + GeneralFunctions.GetWeight(100) + GeneralFunctions.GetWeightUnit();
    }

    [Fact]
    public void SoundsPlayAndStopAtTheSettingsVolume()
    {
        GameManager game = Start();
        game.SettingsManager.SoundVolume = 0.5f;
        Host.Assets["Sounds/ButtonGenericTap"] = new AudioClip();
        Host.Assets["Sounds/AirBrake"] = new AudioClip();
        Host.Assets["Sounds/Turbulence"] = new AudioClip();

        // The tap sound plays as a one-shot on the GameManager's own AudioSource, and StopFxSounds
        // stops it.
        new GameObject("Door").AddComponent<AnimationSound>().PlaySound(SoundNames.ButtonGenericTap);
        AudioSource tap = game.GetComponent<AudioSource>();
        Assert.Equal(Host.Assets["Sounds/ButtonGenericTap"], tap.OneShots[0]);
        Assert.True(tap.isPlaying);
        game.SoundLoader.StopFxSounds();
        Assert.False(tap.isPlaying);

        SoundsEffects effects = Singleton<SoundsEffects>.Instance;
        effects.PlaySound(SoundEffectType.AirBrake, 0.8f);
        effects.PlaySound(SoundEffectType.Turbulence, 1);
        AudioSource[] sources = effects.GetComponents<AudioSource>();
        Assert.True(sources[0].isPlaying && sources[0].loop);
        // The AirBrake source loops at 0.8 times the 0.5 sound volume, which is 0.4.
        Assert.Equal(0.4f, sources[0].volume, 3);
        effects.StopSound(SoundEffectType.AirBrake);
        // StopSound fades AirBrake out: a frame later it still plays below 0.4, and within 0.6 s
        // it stops; StopSoundInstant silences Turbulence at once.
        effects.StopSoundInstant(SoundEffectType.Turbulence);
        Assert.False(sources[1].isPlaying);
        Host.Step();
        Assert.True(sources[0].isPlaying && sources[0].volume < 0.4f);
        Host.Steps(0.6f);
        Assert.False(sources[0].isPlaying);
    }
}

using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the single-player level: the flight from the garage or the scene's start, and what missions ask of it.
/// </summary>
public class LevelManager : PlaneLevelManager<LevelManager>
{
    public InGameInterface inGameInterface;
    public GameTimeManager gameTimeManager;
    public WeatherManager weatherManager;
    public ControlTower controlTower = new ControlTower();
    public RadarManager radarManager = new RadarManager();
    /// <summary>
    /// Set when a job is chosen: an engine may catch fire once the plane is airborne.
    /// </summary>
    public bool possibleDamage;

    [SerializeField] private DisplayManager displayManager;
    /// <summary>
    /// Parent of everything placed in the world; moved when the plane goes back to the origin.
    /// </summary>
    [SerializeField] private Transform world;
    /// <summary>
    /// Arrows on the ground that lead to the service pads.
    /// </summary>
    [SerializeField] private GameObject guideArrows;

    public LandingType LandingTypeProperty { get; set; }
    public bool ReadyForTakeOff { get; set; }
    /// <summary>
    /// A paid rescue: the plane goes back to the current airport's start.
    /// </summary>
    public bool SOS { get; set; }

    public delegate void LevelComplete();
    public static event LevelComplete onLevelComplete;
    public static void TriggerLevelCompleteEvent()
    {
        if (onLevelComplete != null)
        {
            onLevelComplete();
        }
    }

    public delegate void LevelFail(FailedCause cause);
    public static event LevelFail onLevelFail;
    public static void TriggerLevelFailEvent(FailedCause cause)
    {
        if (onLevelFail != null)
        {
            onLevelFail(cause);
        }
    }

    /// <summary>
    /// Above this altitude a possible engine fire breaks out.
    /// </summary>
    private const int fireAltitude = 300;
    /// <summary>
    /// Seconds from a crash to the reload of the level.
    /// </summary>
    private const float crashReloadDelay = 3f;

    private AirportProperties airportProperties;
    private bool crashed;
    private bool turbulence;
    private float traveledDistance;
    private Vector3 lastPosition;

    protected override void Awake()
    {
        base.Awake();
        onLevelComplete += CompleteLevel;
        onLevelFail += FailLevel;
        AssetsLoaderManager.onPopupWasClosed += PopupWasClosed;
    }

    private void Start()
    {
        if (FindObjectOfType<GarageProperties>() == null)
        {
            StartFlight();
        }
        else
        {
            // The scene opens on the garage showing the selected plane.
            Singleton<GarageProperties>.Instance.InstantiatePlane(GameStatus.SelectedPlane);
            Singleton<GarageProperties>.Instance.ShowGarage(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        onLevelComplete -= CompleteLevel;
        onLevelFail -= FailLevel;
        AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
    }

    /// <summary>
    /// Leaves the garage and starts the flight.
    /// </summary>
    public void DisableGarage()
    {
        Singleton<GarageProperties>.Instance.ShowGarage(false);
        StartFlight();
    }

    /// <summary>
    /// Puts the selected plane's model on the plane at the current airport's start and starts the flight.
    /// </summary>
    private void StartFlight()
    {
        if (flying || planeEngine == null)
        {
            return;
        }
        Transform start = GetStartPosition();
        if (start != null)
        {
            planeEngine.transform.position = start.position;
            planeEngine.transform.rotation = start.rotation;
        }
        lastPosition = planeEngine.transform.position;
        inGameInterface = FindObjectOfType<InGameInterface>();

        gameTimeManager = GetComponent<GameTimeManager>();
        if (gameTimeManager == null)
        {
            gameTimeManager = gameObject.AddComponent<GameTimeManager>();
        }
        WeatherManager weather = GetComponent<WeatherManager>();
        if (weather == null)
        {
            weather = gameObject.AddComponent<WeatherManager>();
        }
        weather.Initialize(gameTimeManager.GetHourOfDay());
        weatherManager = weather;

        if (displayManager != null)
        {
            displayManager.Initialize();
        }
        PlaneVisuals planeVisuals = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + GameStatus.SelectedPlane + "-Graphics"), planeEngine.transform).GetComponent<PlaneVisuals>();
        Destroy(planeVisuals.GetComponent<PhotonView>());
        Destroy(planeVisuals.GetComponent<TransformSync>());
        StartPlane(planeVisuals, GameStatus.PlaneDamage);
        cameraManager.PrepareCameraForShake();

        // The first flight with tilt input asks the flight screen for the neutral position of the device.
        if (!tiltCalibrated && inGameInterface != null && Singleton<GameManager>.Instance.SettingsManager.SelectedInput == InputOptions.Tilt)
        {
            tiltCalibrated = true;
            Singleton<GameManager>.Instance.AssetsLoader.Load(PopupNames.CalibrateTiltPopup.ToString(), inGameInterface);
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (!flying || paused)
        {
            return;
        }
        Vector3 position = planeEngine.transform.position;
        traveledDistance += Vector3.Distance(new Vector3(position.x, 0, position.z), new Vector3(lastPosition.x, 0, lastPosition.z));
        lastPosition = position;

        if (possibleDamage && planeEngine.GetAltitide() > fireAltitude)
        {
            possibleDamage = false;
            GameStatus.PlaneDamage = Random.Range(0, 2) * 2 - 1;
            planeEngine.DamagePlane(GameStatus.PlaneDamage);
            ShowMessage("Engine fire! Land at the nearest airport.", 0);
        }
    }

    private void Update()
    {
        if (!flying)
        {
            return;
        }
        if (SOS)
        {
            SOS = false;
            Transform start = GetStartPosition();
            if (start != null)
            {
                PutPlaneOnStart(start);
            }
        }

        if (displayManager != null)
        {
            displayManager.UpdateDisplay(planeEngine.GetForwardSpeed(), planeEngine.GetAltitide(), planeEngine.GetRotationX(), planeEngine.GetRotationY(), planeEngine.GetRotationZ());
        }

        // Flying into the storm starts a turbulence; the camera manager ends it.
        if (weatherManager.GetStormDistance() < 1)
        {
            if (!turbulence)
            {
                turbulence = true;
                cameraManager.ShakingCamera(true);
                Singleton<SoundsEffects>.Instance.PlaySound(SoundEffectType.Turbulence, 1);
                StartCanTakeOffSeatBelt(true);
            }
        }
        else
        {
            turbulence = false;
        }

        // A burning engine shakes the camera.
        if (GameStatus.PlaneDamage != 0)
        {
            cameraManager.CameraShakeForFire();
        }
    }

    protected override void ButtonClicked(GameObject button, int pointerId, int clickCount)
    {
        base.ButtonClicked(button, pointerId, clickCount);
        if (flying && button.name == "CameraButton")
        {
            cameraManager.NextCamera();
        }
    }

    private void PopupWasClosed(string name)
    {
        if (flying && !crashed)
        {
            GameResume();
        }
    }

    public void ShowDisplayInfo(bool show)
    {
        if (displayManager != null)
        {
            displayManager.ShowDislpay(show);
        }
    }

    /// <summary>
    /// A job done at the destination pad: the landing's stars scale the bonus XP.
    /// </summary>
    private void CompleteLevel()
    {
        if (!flying || !GameStatus.ActiveMission)
        {
            return;
        }
        XPManager xpManager = Singleton<XPManager>.Instance;
        xpManager.BonusXP = xpManager.BonusXP * landingStars / 5;
        GameStatus.CompleteMission();
        ServicesPoints.TriggerHideServicePointEvent(ServicesPointType.MissionComplete);
        ServicesPoints.TriggerHideServicePointEvent(ServicesPointType.TakeOff);
        ServicesPoints.TriggerActivateServicePointEvent(ServicesPointType.SelectMission);
        ShowMessage(TextLoaderManager.GetText(TextIds.JobComplete.ToString()) + " " + GeneralFunctions.GetDistance(traveledDistance / 1000f) + " " + GeneralFunctions.GetDistanceUnit(), landingStars);
        landingStars = 0;
    }

    /// <summary>
    /// A crash stops the plane; the level starts again at the current airport a little later.
    /// </summary>
    private void FailLevel(FailedCause cause)
    {
        if (!flying || crashed)
        {
            return;
        }
        crashed = true;
        GamePause();
        TurnOffTheEngine();
        Invoke("ReloadLevel", crashReloadDelay);
    }

    private void ReloadLevel()
    {
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.Game.ToString(), GUIInterfaceNames.InGameInterface.ToString(), InterfaceLoadingType.UseLoadingScreen, false);
    }

    public void PutYourSeatBelt()
    {
        ShowMessage("Please fasten your seat belt.", 0);
    }

    public void StartTakeOffSounds()
    {
        ShowMessage("Cabin crew, prepare for take-off.", 0);
    }

    /// <summary>
    /// True asks the passengers to fasten their belts, false tells them they may take them off.
    /// </summary>
    public void StartCanTakeOffSeatBelt(bool b)
    {
        if (b)
        {
            PutYourSeatBelt();
        }
        else
        {
            ShowMessage("You may now take off your seat belt.", 0);
        }
    }

    /// <summary>
    /// After landing at a new airport the arrows lead to its service pads.
    /// </summary>
    public void FollowArrowsTutorial()
    {
        FindingPath(true);
        ShowMessage("Follow the arrows to the service point.", 0);
    }

    public void FindingPath(bool b)
    {
        if (guideArrows != null)
        {
            guideArrows.SetActive(b);
        }
    }

    public void RepairPlane()
    {
        GameStatus.PlaneDamage = 0;
        possibleDamage = false;
        if (flying)
        {
            planeEngine.DamagePlane(0);
            cameraManager.StopShakingCamera();
        }
    }

    /// <summary>
    /// The garage's photo button: the flight view without the display.
    /// </summary>
    public void StartTakingPicture()
    {
        DisableGarage();
        ShowDisplayInfo(false);
    }

    public AirportProperties GetAirportsList()
    {
        if (airportProperties == null)
        {
            airportProperties = Resources.Load<AirportProperties>("AirportsProperties");
        }
        return airportProperties;
    }

    /// <summary>
    /// Puts the plane, standing still, where the transform is.
    /// </summary>
    public void PutPlaneOnStart(Transform t)
    {
        planeEngine.transform.position = t.position;
        planeEngine.transform.rotation = t.rotation;
        planeEngine.RemoveInertia();
        lastPosition = t.position;
    }

    /// <summary>
    /// Brings the plane back to the origin, moving the world and the cameras with it.
    /// </summary>
    public void ResetPlayerPosition()
    {
        Vector3 offset = planeEngine.transform.position;
        offset.y = 0;
        planeEngine.ResetPosition();
        cameraManager.SetCameraPosition(offset.x, offset.z, offset.x, offset.z);
        if (world != null)
        {
            world.position -= offset;
        }
        lastPosition -= offset;
    }

    public void ResetTraveledDistance()
    {
        traveledDistance = 0;
    }

    /// <summary>
    /// A storm over the destination of the chosen job.
    /// </summary>
    public void SetWeatherOnDestinationAirport()
    {
        weatherManager.SetWeather(world, radarManager.destination);
    }

    public void SetFogOnDestinationAirport()
    {
        weatherManager.SetFog(world, radarManager.destination);
    }

    /// <summary>
    /// The current airport's start object, named "StartPosition(Clone)_&lt;prefab&gt;_&lt;airport&gt;",
    /// or null when the scene has none.
    /// </summary>
    private Transform GetStartPosition()
    {
        AirportSettings airport = GetAirportsList().airportList.First(a => a.airportName == GameStatus.GetCurrentAirport());
        GameObject start = GameObject.Find("StartPosition(Clone)_" + airport.airportPrefab + "_" + airport.airportName);
        return start != null ? start.transform : null;
    }
}

using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the single-player level: the flight from the garage or the scene's start, and what missions ask of it.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    public PlaneEngine planeEngine;
    public InGameInterface inGameInterface;
    public GameTimeManager gameTimeManager;
    public WeatherManager weatherManager;
    public CameraInput cameraInput = new CameraInput();
    public ControlTower controlTower = new ControlTower();
    public RadarManager radarManager = new RadarManager();
    public bool tiltCalibrated;
    public bool possibleDamage;

    [SerializeField] private PlaneCamera[] planeCameras = new PlaneCamera[0];
    [SerializeField] private int defaultCamera;
    [SerializeField] private Transform audioListener;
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
    /// Seconds from a crash to the reload of the level.
    /// </summary>
    private const float crashReloadDelay = 3f;

    private CameraManager cameraManager;
    private InputProperties input = new InputProperties();
    private AirportProperties airportProperties;
    private bool flying;
    private bool paused;
    private bool crashed;
    private float tiltOrigin;
    private float traveledDistance;
    private Vector3 lastPosition;
    private int landingStars;

    private GameStatusTracker GameStatus
    {
        get { return Singleton<GameManager>.Instance.GameStatus; }
    }

    private void Awake()
    {
        onLevelComplete += CompleteLevel;
        onLevelFail += FailLevel;
        UserInputManager.onButtonClick += ButtonClicked;
        UserInputManager.onButtonDown += ButtonDown;
        UserInputManager.onButtonUp += ButtonUp;
        AssetsLoaderManager.onPopupWasClosed += PopupWasClosed;
    }

    private void Start()
    {
        if (inGameInterface == null)
        {
            inGameInterface = FindObjectOfType<InGameInterface>();
        }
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

    private void OnDestroy()
    {
        onLevelComplete -= CompleteLevel;
        onLevelFail -= FailLevel;
        UserInputManager.onButtonClick -= ButtonClicked;
        UserInputManager.onButtonDown -= ButtonDown;
        UserInputManager.onButtonUp -= ButtonUp;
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
        flying = true;

        PlaneName plane = GameStatus.SelectedPlane;
        PlaneVisuals planeVisuals = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + plane + "-Graphics"), planeEngine.transform).GetComponent<PlaneVisuals>();
        Destroy(planeVisuals.GetComponent<PhotonView>());
        Destroy(planeVisuals.GetComponent<TransformSync>());
        planeVisuals.transform.localPosition = Vector3.zero;
        planeVisuals.transform.localRotation = Quaternion.identity;
        planeVisuals.HideMultiplayername();

        Transform start = GetStartPosition();
        if (start != null)
        {
            planeEngine.transform.position = start.position;
            planeEngine.transform.rotation = start.rotation;
        }
        float topSpeed = PlanesCharacteristics.planesCharacteristics.First(p => p.planeName == plane).topSpeed;
        planeEngine.InitalizePlane(planeVisuals, GameStatus.GetMyPlaneVisualUpgrade(plane), 0, input.landingGear, topSpeed, GameStatus.PlaneDamage);
        lastPosition = planeEngine.transform.position;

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
        cameraManager = gameObject.AddComponent<CameraManager>();
        cameraManager.InitializeCameraManager(planeEngine.transform, planeCameras, defaultCamera, Singleton<GameManager>.Instance.SettingsManager.QualityLevel, audioListener, planeEngine.GetCameraProperties());
        cameraManager.GetActiveCameraScript().ActivateDisplay();

        // The first flight with tilt input asks the flight screen for the neutral position of the device.
        if (!tiltCalibrated && inGameInterface != null && Singleton<GameManager>.Instance.SettingsManager.SelectedInput == InputOptions.Tilt)
        {
            tiltCalibrated = true;
            Singleton<GameManager>.Instance.AssetsLoader.Load(PopupNames.CalibrateTiltPopup.ToString(), inGameInterface);
        }
    }

    /// <summary>
    /// Every physics step the plane gets the throttle, the selected controls and the switches.
    /// </summary>
    private void FixedUpdate()
    {
        if (!flying || paused)
        {
            return;
        }
        input.ReadControls(Singleton<AccelerationScript>.Instance.Throttle, Singleton<GameManager>.Instance.SettingsManager.SelectedInput, tiltOrigin, Singleton<GameManager>.Instance.SettingsManager.TiltSensitivity);
        planeEngine.Move(input);

        Vector3 position = planeEngine.transform.position;
        traveledDistance += Vector3.Distance(new Vector3(position.x, 0, position.z), new Vector3(lastPosition.x, 0, lastPosition.z));
        lastPosition = position;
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

        CameraInputProperties cameraInputProperties = cameraInput.GetCameraInput();
        cameraManager.RotateCamera(cameraInputProperties.rotateCamera);
        cameraManager.ZoomCamera(cameraInputProperties.zoomCamera);
    }

    private void LateUpdate()
    {
        if (flying)
        {
            cameraManager.UpdateCamera();
        }
    }

    private void ButtonClicked(GameObject button, int pointerId, int clickCount)
    {
        if (!flying)
        {
            return;
        }
        if (button.name == "CameraButton")
        {
            cameraManager.NextCamera();
        }
        input.ButtonClicked(button.name);
    }

    private void ButtonDown(GameObject button, int pointerId)
    {
        input.ButtonHeld(button.name, true);
    }

    private void ButtonUp(GameObject button, int pointerId)
    {
        input.ButtonHeld(button.name, false);
    }

    private void PopupWasClosed(string name)
    {
        if (flying && !crashed)
        {
            GameResume();
        }
    }

    public void GamePause()
    {
        if (flying && !paused)
        {
            paused = true;
            planeEngine.PausePlane();
        }
    }

    public void GameResume()
    {
        if (flying && paused)
        {
            paused = false;
            planeEngine.ResumePlane();
        }
    }

    public void TurnOffTheEngine()
    {
        input.engineOn = false;
    }

    /// <summary>
    /// The tilt of the device on z that counts as level.
    /// </summary>
    public void UpdateOrigin(float z)
    {
        tiltOrigin = z;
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

    /// <summary>
    /// The last landing's stars (3 to 5) scale the bonus XP of the job.
    /// </summary>
    public void AddLandingBonus(int stars)
    {
        landingStars = stars;
        ShowMessage("Landing bonus", stars);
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

    private void ShowMessage(string text, int stars)
    {
        InGameInterface.TriggerShowTextEvent(text, 50, SoundNames.Announcement, stars);
    }

    public void RepairPlane()
    {
        GameStatus.PlaneDamage = 0;
        if (flying)
        {
            planeEngine.DamagePlane(0);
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
    /// The plane's position, or zero while no plane flies.
    /// </summary>
    public Vector3 GetPlaneLocalPosition()
    {
        return flying ? planeEngine.transform.position : Vector3.zero;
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

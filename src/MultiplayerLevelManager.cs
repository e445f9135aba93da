using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the race: the local plane at its colour's start, the countdown from Sync, the end on LevelManager's events.
/// </summary>
public class MultiplayerLevelManager : Singleton<MultiplayerLevelManager>
{
    public PlaneEngine planeEngine;
    /// <summary>
    /// The finish of the race.
    /// </summary>
    public Transform destination;
    public bool tiltCalibrated;

    /// <summary>
    /// One start place per player colour.
    /// </summary>
    [SerializeField] private Transform[] startPositions = new Transform[0];
    /// <summary>
    /// The scene's view carrying Sync, through which the master starts the race.
    /// </summary>
    [SerializeField] private PhotonView syncView;
    [SerializeField] private PlaneCamera[] planeCameras = new PlaneCamera[0];
    [SerializeField] private int defaultCamera;
    [SerializeField] private Transform audioListener;

    /// <summary>
    /// Seconds between the master's start message and the start.
    /// </summary>
    private const double countdown = 5;

    private MultiplayerInGameInterface inGameInterface;
    private CameraManager cameraManager;
    private CameraInput cameraInput = new CameraInput();
    private InputProperties input = new InputProperties();
    private bool started;
    private bool paused;
    private bool ended;
    private float tiltOrigin;
    private float raceDistance;
    private int landingStars;

    private void Awake()
    {
        GameManager.multiplayer = true;
        LevelManager.onLevelComplete += LevelComplete;
        LevelManager.onLevelFail += LevelFail;
        UserInputManager.onButtonClick += ButtonClicked;
        UserInputManager.onButtonDown += ButtonDown;
        UserInputManager.onButtonUp += ButtonUp;
    }

    /// <summary>
    /// The in-game screen is loaded after the scene, so the race is set up once it is there.
    /// </summary>
    private void Start()
    {
        inGameInterface = FindObjectOfType<MultiplayerInGameInterface>();
        inGameInterface.Initialize();
        inGameInterface.UpdateInput(Singleton<GameManager>.Instance.SettingsManager.SelectedInput);

        object color = PhotonNetwork.player.CustomProperties["Color"];
        Transform start = startPositions[color != null ? (int)color : 0];
        planeEngine.transform.position = start.position;
        planeEngine.transform.rotation = start.rotation;
        raceDistance = Vector3.Distance(start.position, destination.position);

        PlaneName plane = Singleton<GameManager>.Instance.GameStatus.SelectedPlane;
        PlaneVisuals planeVisuals = PhotonNetwork.Instantiate("Airplanes/Graphics/" + plane + "-Graphics", start.position, start.rotation, 0).GetComponent<PlaneVisuals>();
        planeVisuals.transform.SetParent(planeEngine.transform);
        planeVisuals.transform.localPosition = Vector3.zero;
        planeVisuals.transform.localRotation = Quaternion.identity;
        planeVisuals.HideMultiplayername();
        float topSpeed = PlanesCharacteristics.planesCharacteristics.First(p => p.planeName == plane).topSpeed;
        planeEngine.InitalizePlane(planeVisuals, Singleton<GameManager>.Instance.GameStatus.GetMyPlaneVisualUpgrade(plane), 0, input.landingGear, topSpeed, 0);
        started = true;

        cameraManager = gameObject.AddComponent<CameraManager>();
        cameraManager.InitializeCameraManager(planeEngine.transform, planeCameras, defaultCamera, Singleton<GameManager>.Instance.SettingsManager.QualityLevel, audioListener, planeEngine.GetCameraProperties());
        cameraManager.GetActiveCameraScript().ActivateDisplay();

        // Nobody flies before the start.
        GamePause();
        if (PhotonNetwork.isMasterClient)
        {
            syncView.RPC("StartRace", PhotonTargets.All, PhotonNetwork.time + countdown);
        }
    }

    private void OnDestroy()
    {
        LevelManager.onLevelComplete -= LevelComplete;
        LevelManager.onLevelFail -= LevelFail;
        UserInputManager.onButtonClick -= ButtonClicked;
        UserInputManager.onButtonDown -= ButtonDown;
        UserInputManager.onButtonUp -= ButtonUp;
    }

    /// <summary>
    /// Counts down on the screen to the shared start time, ending on exactly 0 ("GO!").
    /// </summary>
    public void StartGame(double startTime)
    {
        StartCoroutine(Countdown(startTime));
    }

    private IEnumerator Countdown(double startTime)
    {
        while (startTime - PhotonNetwork.time > 0)
        {
            inGameInterface.UpdateGoText(Mathf.CeilToInt((float)(startTime - PhotonNetwork.time)));
            yield return null;
        }
        inGameInterface.UpdateGoText(0);
        inGameInterface.RefreshRadarPlayers();
    }

    private void FixedUpdate()
    {
        if (!started || paused)
        {
            return;
        }
        input.ReadControls(Singleton<AccelerationScript>.Instance.Throttle, Singleton<GameManager>.Instance.SettingsManager.SelectedInput, tiltOrigin, Singleton<GameManager>.Instance.SettingsManager.TiltSensitivity);
        planeEngine.Move(input);
    }

    private void Update()
    {
        if (!started)
        {
            return;
        }
        inGameInterface.UpdateInterface(planeEngine.GetAccPercent(), planeEngine.GetHorizontalSpeed(), planeEngine.GetRealVerticalSpeed(), (int)(planeEngine.GetSeaLevelAltitude() * PlaneEngine.heightScale), planeEngine.GetAltitide(),
            planeEngine.OneWheelGrounded(), planeEngine.GetLandingGearStatus(), planeEngine.GetLightStatus(), planeEngine.GetSeatBeltStatus(), planeEngine.GetDrivingPhase(), false);
        inGameInterface.UpdateDisplay(planeEngine.GetForwardSpeed(), planeEngine.GetAltitide(), planeEngine.GetRotationX(), planeEngine.GetRotationY(), planeEngine.GetRotationZ());

        CameraInputProperties cameraInputProperties = cameraInput.GetCameraInput();
        cameraManager.RotateCamera(cameraInputProperties.rotateCamera);
        cameraManager.ZoomCamera(cameraInputProperties.zoomCamera);
    }

    private void LateUpdate()
    {
        if (started)
        {
            cameraManager.UpdateCamera();
        }
    }

    // The camera button is the in-game screen's own.
    private void ButtonClicked(GameObject button, int pointerId, int clickCount)
    {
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

    private void LevelComplete()
    {
        if (started && !ended)
        {
            ended = true;
            inGameInterface.LevelComplete();
        }
    }

    private void LevelFail(FailedCause cause)
    {
        if (started && !ended)
        {
            ended = true;
            GamePause();
            inGameInterface.LevelFail();
        }
    }

    public void GamePause()
    {
        if (started && !paused)
        {
            paused = true;
            planeEngine.PausePlane();
        }
    }

    public void GameResume()
    {
        if (started && paused && !ended)
        {
            paused = false;
            planeEngine.ResumePlane();
        }
    }

    public void TurnOffTheEngine()
    {
        input.engineOn = false;
    }

    public void UpdateOrigin(float z)
    {
        tiltOrigin = z;
    }

    public void AddLandingBonus(int stars)
    {
        landingStars = stars;
        InGameInterface.TriggerShowTextEvent("Landing bonus", 50, SoundNames.Announcement, stars);
    }

    /// <summary>
    /// A mission's XP for the race's distance, and as much again scaled by the last landing's stars.
    /// </summary>
    public int GetXP()
    {
        int xp = (int)(raceDistance / 1000f / 10);
        return xp + xp * landingStars / 5;
    }

    public void ChangeCamera()
    {
        cameraManager.NextCamera();
    }

    public int GetIntCameraNumber()
    {
        return cameraManager.GetIntCurrentCamera();
    }

    public Transform GetActiveCamera()
    {
        return cameraManager.GetActiveCameraTransform();
    }

    public void ResetCameraPosition()
    {
        cameraManager.ResetCameraPosition();
    }

    public void ShowDisplayInfo(bool show)
    {
        inGameInterface.displayManager.ShowDislpay(show);
    }

    public Vector3 GetPlaneLocalPosition()
    {
        return started ? planeEngine.transform.position : Vector3.zero;
    }
}

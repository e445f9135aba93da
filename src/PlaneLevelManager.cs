using System.Linq;
using UnityEngine;

/// <summary>
/// What the single-player level and the race share: the plane, its cameras and the pilot's input.
/// </summary>
public class PlaneLevelManager<T> : Singleton<T> where T : MonoBehaviour
{
    public PlaneEngine planeEngine;
    public CameraInput cameraInput = new CameraInput();
    public bool tiltCalibrated;

    [SerializeField] protected PlaneCamera[] planeCameras = new PlaneCamera[0];
    [SerializeField] protected int defaultCamera;
    [SerializeField] protected Transform audioListener;

    protected CameraManager cameraManager;
    protected InputProperties input = new InputProperties();
    protected bool flying;
    protected bool paused;
    protected float tiltOrigin;
    protected int landingStars;

    protected GameStatusTracker GameStatus
    {
        get { return Singleton<GameManager>.Instance.GameStatus; }
    }

    protected virtual void Awake()
    {
        UserInputManager.onButtonClick += ButtonClicked;
        UserInputManager.onButtonDown += ButtonDown;
        UserInputManager.onButtonUp += ButtonUp;
    }

    protected virtual void OnDestroy()
    {
        UserInputManager.onButtonClick -= ButtonClicked;
        UserInputManager.onButtonDown -= ButtonDown;
        UserInputManager.onButtonUp -= ButtonUp;
    }

    /// <summary>
    /// Puts the selected plane's model on the plane, makes the plane's cameras and starts the flight.
    /// </summary>
    protected void StartPlane(PlaneVisuals planeVisuals, int damage)
    {
        PlaneName plane = GameStatus.SelectedPlane;
        planeVisuals.transform.SetParent(planeEngine.transform);
        planeVisuals.transform.localPosition = Vector3.zero;
        planeVisuals.transform.localRotation = Quaternion.identity;
        planeVisuals.HideMultiplayername();
        float topSpeed = PlanesCharacteristics.planesCharacteristics.First(p => p.planeName == plane).topSpeed;
        planeEngine.InitalizePlane(planeVisuals, GameStatus.GetMyPlaneVisualUpgrade(plane), 0, input.landingGear, topSpeed, damage);
        flying = true;

        cameraManager = gameObject.AddComponent<CameraManager>();
        cameraManager.InitializeCameraManager(planeEngine.transform, planeCameras, defaultCamera, Singleton<GameManager>.Instance.SettingsManager.QualityLevel, audioListener, planeEngine.GetCameraProperties());
        cameraManager.GetActiveCameraScript().ActivateDisplay();
    }

    /// <summary>
    /// Every physics step the plane gets the throttle, the selected controls and the switches.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (flying && !paused)
        {
            SettingsManager settings = Singleton<GameManager>.Instance.SettingsManager;
            input.ReadControls(Singleton<AccelerationScript>.Instance.Throttle, settings.SelectedInput, tiltOrigin, settings.TiltSensitivity);
            planeEngine.Move(input);
        }
    }

    private void LateUpdate()
    {
        if (flying)
        {
            CameraInputProperties cameraInputProperties = cameraInput.GetCameraInput();
            cameraManager.RotateCamera(cameraInputProperties.rotateCamera);
            cameraManager.ZoomCamera(cameraInputProperties.zoomCamera);
            cameraManager.UpdateCamera();
        }
    }

    protected virtual void ButtonClicked(GameObject button, int pointerId, int clickCount)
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

    public void GamePause()
    {
        if (flying && !paused)
        {
            paused = true;
            planeEngine.PausePlane();
        }
    }

    public virtual void GameResume()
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

    /// <summary>
    /// The landing's stars (3 to 5) are shown and kept for the XP.
    /// </summary>
    public void AddLandingBonus(int stars)
    {
        landingStars = stars;
        ShowMessage("Landing bonus", stars);
    }

    protected void ShowMessage(string text, int stars)
    {
        InGameInterface.TriggerShowTextEvent(text, 50, SoundNames.Announcement, stars);
    }

    /// <summary>
    /// The plane's position, or zero while no plane flies.
    /// </summary>
    public Vector3 GetPlaneLocalPosition()
    {
        return flying ? planeEngine.transform.position : Vector3.zero;
    }
}

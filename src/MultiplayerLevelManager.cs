using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the race: the local plane at its colour's start, the countdown from Sync, the end on LevelManager's events.
/// </summary>
public class MultiplayerLevelManager : PlaneLevelManager<MultiplayerLevelManager>
{
    /// <summary>
    /// The finish of the race.
    /// </summary>
    public Transform destination;

    /// <summary>
    /// One start place per player colour.
    /// </summary>
    [SerializeField] private Transform[] startPositions = new Transform[0];
    /// <summary>
    /// The scene's view carrying Sync, through which the master starts the race.
    /// </summary>
    [SerializeField] private PhotonView syncView;

    /// <summary>
    /// Seconds between the master's start message and the start.
    /// </summary>
    private const double countdown = 5;

    private MultiplayerInGameInterface inGameInterface;
    private bool ended;
    private float raceDistance;

    protected override void Awake()
    {
        base.Awake();
        GameManager.multiplayer = true;
        LevelManager.onLevelComplete += LevelComplete;
        LevelManager.onLevelFail += LevelFail;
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

        StartPlane(PhotonNetwork.Instantiate("Airplanes/Graphics/" + GameStatus.SelectedPlane + "-Graphics", start.position, start.rotation, 0).GetComponent<PlaneVisuals>(), 0);

        // Nobody flies before the start.
        GamePause();
        if (PhotonNetwork.isMasterClient)
        {
            syncView.RPC("StartRace", PhotonTargets.All, PhotonNetwork.time + countdown);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        LevelManager.onLevelComplete -= LevelComplete;
        LevelManager.onLevelFail -= LevelFail;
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

    private void Update()
    {
        if (!flying)
        {
            return;
        }
        inGameInterface.UpdateInterface(planeEngine.GetAccPercent(), planeEngine.GetHorizontalSpeed(), planeEngine.GetRealVerticalSpeed(), (int)(planeEngine.GetSeaLevelAltitude() * PlaneEngine.heightScale), planeEngine.GetAltitide(),
            planeEngine.OneWheelGrounded(), planeEngine.GetLandingGearStatus(), planeEngine.GetLightStatus(), planeEngine.GetSeatBeltStatus(), planeEngine.GetDrivingPhase(), false);
        inGameInterface.UpdateDisplay(planeEngine.GetForwardSpeed(), planeEngine.GetAltitide(), planeEngine.GetRotationX(), planeEngine.GetRotationY(), planeEngine.GetRotationZ());
    }

    private void LevelComplete()
    {
        if (flying && !ended)
        {
            ended = true;
            inGameInterface.LevelComplete();
        }
    }

    private void LevelFail(FailedCause cause)
    {
        if (flying && !ended)
        {
            ended = true;
            GamePause();
            inGameInterface.LevelFail();
        }
    }

    /// <summary>
    /// After the race's end nothing resumes the plane.
    /// </summary>
    public override void GameResume()
    {
        if (!ended)
        {
            base.GameResume();
        }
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
}

/*
 * Runs a scripted landing with a local visual copy of the selected plane.
 * EnableAutolandingObject(true) resets speed and RPM, spawns the copy under planeParent, then
 * fires the animator trigger named after the plane. While landing is set, Update copies the copy's
 * pose onto the level's plane engine and, once WheelOnGround has been called, winds RPM and speed
 * down. AnimationDone hands the final pose to LevelManager, disables everything and restores the
 * holder to where Start found it.
 */
using UnityEngine;

public class AutolandingHolder : MonoBehaviour
{
	private Animator controller;
	[SerializeField] Camera myCamera;
	[SerializeField] Transform planeParent;
	private GameStatusTracker gameStatus;

	private PlaneVisuals planeVisual;
	/// <summary>
	/// Starting values for each landing; SetDefaultValues puts back these same 3500 RPM and 170
	/// speed.
	/// </summary>
	private float currentRpm = 3500f;
	private float forwardSpeed = 170f;
	private bool landing;
	private bool wheelsOnGround;
	private Vector3 originalPosition;
	private Vector3 originalRotation;
	private Transform originalParent;

	public Animator AnimatorController
	{
		get
		{
			if (controller == null)
			{
				controller = transform.GetComponent<Animator>();
			}
			return controller;
		}
	}

	GameStatusTracker GameStatus
	{
		get
		{
			if (gameStatus == null)
			{
				gameStatus = Singleton<GameManager>.Instance.GameStatus;
			}
			return gameStatus;
		}
	}
	void Start()
	{
		originalPosition = transform.localPosition;
		originalRotation = transform.localEulerAngles;
		originalParent = transform.parent;
		// Turns the animator and camera off until a landing is requested.
		EnableAutolandingObject (false);


	}
	public void EnableAutolandingObject(bool val)
	{
		AnimatorController.enabled = val;
		myCamera.enabled = val;
		if(val)
		{
			// The plane copy must exist before landing is set below, because Update reads
			// planeVisual as soon as landing is true.
			SetDefaultValues();
			InstantiatePlane();
			AnimatorController.SetTrigger(GameStatus.SelectedPlane.ToString());

				
		}
		else
		{
			// Clearing this lets the next landing start airborne, with speed and RPM held until
			// touchdown.
			wheelsOnGround = false;
		}
		landing = val;


	}
	void InstantiatePlane()
	{
		planeVisual = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + GameStatus.SelectedPlane.ToString() + "-Graphics"),planeParent).GetComponent<PlaneVisuals>();
		Destroy(planeVisual.GetComponent<PhotonView>());
		Destroy(planeVisual.GetComponent<TransformSync>());
		planeVisual.gameObject.SetLayer(LayerMask.NameToLayer("Default"),true);
		planeVisual.transform.localPosition = Vector3.zero;
		planeVisual.transform.localRotation = Quaternion.identity;
		planeVisual.ActivateInterior(false);
		planeVisual.Initialize(GameStatus.GetMyPlaneVisualUpgrade(GameStatus.SelectedPlane),PlaneEngine.minRPM,PlaneEngine.maxRPM,true);
		planeVisual.HideJetTrail();
		planeVisual.RotatePlane();
		// PlaneDamage selects the engine fire: 0 hides it, -1 shows the left one, 1 the right one,
		// and any other value keeps what Initialize set.
		if(GameStatus.PlaneDamage == 0)
		{
			planeVisual.HideJetFire();
		}
		
		if(GameStatus.PlaneDamage == -1)
		{
			planeVisual.ShowLeftJetFire();
		}
		if(GameStatus.PlaneDamage == 1)
		{
			
			planeVisual.ShowRightJetFire();
		}
	
		
		// Lights are on before hour 7 or after hour 19; hour 19 itself still counts as day, so 20
		// turns them on.
		if(LevelManager.Instance.gameTimeManager.GetHourOfDay() < 7 || LevelManager.Instance.gameTimeManager.GetHourOfDay() > 19)
			planeVisual.TurnOnLights(true);
		else
			planeVisual.TurnOnLights(false);
		
		
		planeVisual.HideMultiplayername();
		
	}
	void Update()
	{

		if(landing)
		{
			// Mirrors the animated copy's pose onto the level's plane engine so that it follows
			// the landing path.
			LevelManager.Instance.planeEngine.transform.position = planeVisual.transform.position;
			LevelManager.Instance.planeEngine.transform.rotation = planeVisual.transform.rotation;

			// After touchdown speed drops 17 per second, so 170 reaches 0 in 10 seconds; RPM falls
			// 250 per second toward minRPM.
			if(wheelsOnGround)
			{
				currentRpm = Mathf.MoveTowards(currentRpm,PlaneEngine.minRPM,250 * Time.deltaTime);
				forwardSpeed = Mathf.MoveTowards(forwardSpeed,0,17 * Time.deltaTime);
			}
			planeVisual.UpdatePropellars(currentRpm);
			planeVisual.planeSounds.EngineLoopSound(true,currentRpm);
		}
	}
	/// <summary>
	/// Stays at 170 until touchdown, then follows the slowdown in Update.
	/// </summary>
	public float GetForwardSpeed()
	{
		return forwardSpeed;
	}
	public void WheelOnGround()
	{
		// The loop starts at index 1, so entry 0 of tireSmoke is left as it is, and the tire sound
		// plays once per started entry.
		for (int i = 1; i < planeVisual.tireSmoke.Length; i++) {
			planeVisual.tireSmoke[i].gameObject.SetActive(true);
			planeVisual.tireSmoke[i].Play();
			planeVisual.planeSounds.TireSound();
		}
		wheelsOnGround = true;
	}
	public void SetDefaultValues()
	{
		currentRpm = 3500f;
		forwardSpeed = 170f;
	}
	public void AnimationDone() {
		// PutPlaneOnStart reads the copy's transform, so the copy is destroyed only after that
		// call; the holder is then returned to its original parent and pose.
		LevelManager.Instance.PutPlaneOnStart(planeVisual.transform);
		EnableAutolandingObject (false);
		transform.SetParent (originalParent);
		transform.localPosition = originalPosition;
		transform.localEulerAngles = originalRotation;
		Destroy (planeVisual.gameObject);
	}

}

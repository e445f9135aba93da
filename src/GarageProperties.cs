using UnityEngine;

/// <summary>
/// Classe principale del Garage
/// </summary>
public class GarageProperties : Singleton<GarageProperties>
{
	#region VARIABLES DECLARATIONS        

	// Holder che contiene la telecamera principale
	public Transform cameraHolder;
	// Holder che fa da perno per la rotazione della telecamera
	public Transform rotateAroundCamera;
	// Holder che fa da perno per lo zoom della telecamera
	public Transform zoomCamera;
	// Camera principale
	public Camera cameraObj;
	// Holder nel quale va trasferito il modello dell'aereo prescelto dal menù
	public Transform planeHolder;
	// Transform della telecamera che ruota attorno all'aereo
	public Transform rotateAroundPoint;
	// Script per la visualizzazione della riflessione sull'erba
	public PIDI_PlanarReflection floorReflection;
	// Riferimento al modello 3D dell'aereo
	private GameObject garagePlane;
	// Parametri di input della telecamera
	private CameraInputProperties cameraInputProperties;
	// Transform globale del punto nel quale la telecamera sta guardando
	private Transform lookAtPointTransform;
	// Variabile di stato del reset della telecamera
	private bool resetPress;
	// Passo che imposta la velocità di reset della telecamera
	private float xStep;
	// Campo visivo che l'utente può vedere
	private float fieldOfView = 60;
	// Verifica se un'interfaccia è visibile a schermo, quindi disabilitare gli input della telecamera
	internal bool otherInputCameraIsActive;
	// Reset view camera
	private float resetSpeed = 0.5f;
	// Raggio del cerchio che descrive la rotazione della camera
	private float circleRadius = 25;
	// Variabili per gestire gli effetti sull'aereo
	private PlaneVisuals planeVisual;
	// Angolo nella circonferenza nel quale si trova la telecamera
	private float angleOnCircle;
	// Altezza a cui si trova la telecamera
	private float heightCamera;
	// Velocità di lerp della telecamera
	private float lerpSpeed = 10;
	// Altezza iniziale della telecamera
	private float initialHeightCamera;
	// Angolo iniziale della telecamera
	private float initialAngleOnCircle;
	// Altezza massima della telecamera
	private float maxHeightCameraOnX;
	// Posizione attuale con l'enumeratore GarageCameraPosition
	private int currentPos;
	// Valori correnti della telecamera
	private CircleCameraValue currentCircleCameraValues;
	// Parametri specifici per ogni telecamera del garage
	private CameraGarageProperties cameraGarageProperties;
	/// <summary>
	/// Se è true, imposta le telecamere automaticamente
	/// </summary>
	public bool setCameras;
	private float newAngleOnCircle;
	private float newHeight;
	private float newCircleRadius;
	/// <summary>
	/// Ultima telecamera nel quale è stata spostata la qualcamera
	/// </summary>
	private GarageCameraPosition lastCameraPos;

	private GameStatusTracker gameStatus;
	/// <summary>
	/// Istanzia e imposta la variabile con il riferimento di GameStatus, che avviene tramite GameManager
	/// </summary>
	private GameStatusTracker GameStatus
	{
		get
		{
			if (gameStatus == null)
			{
				gameStatus = GameManager.Instance.GameStatus;
			}
			return gameStatus;
		}
	}

	#endregion

	#region CHANGE PLANE VIEW AND VISUALS
	/// <summary>
	/// Istanzia un nuovo aereo nel garage, imposta i valori delle telecamere e informa il Garage di preparare l'aereo per la visualizzazione
	/// </summary>
	/// <param name="planeName">The plane name.</param>
	public PlaneVisuals InstantiatePlane(PlaneName planeName)
	{
		if (planeHolder.childCount > 0)
		{
			Destroy(planeHolder.GetChild(0).gameObject);
		}

		// The prefab name is built from the enum text, so each PlaneName needs a matching
		// "-Graphics" resource.
		garagePlane = Instantiate(Resources.Load<GameObject>("Airplanes/Graphics/" + planeName.ToString() + "-Graphics"));
		// Networking components are removed so the showroom copy does not sync over Photon.
		Destroy(garagePlane.GetComponent<PhotonView>());
		Destroy(garagePlane.GetComponent<TransformSync>());
		// Moves the whole hierarchy to the Garage layer so only the garage camera renders it.
		garagePlane.SetLayer(LayerMask.NameToLayer("Garage"), true);
		garagePlane.transform.SetParent(planeHolder);
		garagePlane.transform.localPosition = Vector3.zero;
		garagePlane.transform.localEulerAngles = Vector3.zero;
		garagePlane.transform.localScale = Vector3.one;

		// Camera settings are loaded per plane; a missing asset leaves this null and the log line
		// below throws.
		cameraGarageProperties = Resources.Load<CameraGarageProperties>("GarageCameras/" + planeName.ToString() + "GarageCamera");
		Debug.Log("GarageCameras / " + planeName.ToString() + "GarageCamera");
		Debug.Log(cameraGarageProperties.name);
		SetupCamera();
		PrparePlaneToShow();

		// Upgrades are applied only to owned planes; others show their default look.
		if (GameStatus.OwnedPlane(planeName))
			planeVisual.UpdateVisualUpgrades(GameStatus.GetMyPlaneVisualUpgrade(planeName));

		return planeVisual;
	}

	/// <summary>
	/// Prepara l'aereo per la visualizzazione, recuperando il componente PlaneVisuals
	/// </summary>
	public void PrparePlaneToShow()
	{
		planeVisual = garagePlane.GetComponent<PlaneVisuals>();
		planeVisual.PreparePlaneToShow();
	}

	/// <summary>
	/// Imposta i dati iniziali per la telecamera
	/// </summary>
	private void SetupCamera()
	{
		// The smooth reset runs as a coroutine, so the orbit values below are set before the
		// holder finishes returning to zero.
		ResetCameraPosition();
		maxHeightCameraOnX = cameraGarageProperties.maxHeightCameraOnX;
		fieldOfView = cameraGarageProperties.fieldOfView;
		cameraObj.fieldOfView = fieldOfView;
		currentCircleCameraValues = cameraGarageProperties.defaultValues;
		rotateAroundPoint.localPosition = new Vector3(0, cameraGarageProperties.lookAtHeight, 0);
		lookAtPointTransform = rotateAroundPoint;
		heightCamera = currentCircleCameraValues.height;
		initialHeightCamera = currentCircleCameraValues.height;
		angleOnCircle = currentCircleCameraValues.angle;
		circleRadius = currentCircleCameraValues.radius;
	}
	#endregion CHANGE PLANE VIEW AND VISUALS

	/// <summary>
	/// Imposta la visibilità del Garage, abilitando o meno la riflessione del pavimento
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void ShowGarage(bool show)
	{
		gameObject.SetActive(show);
		if (show)
		{
			// The planar reflection stays on only at the High quality level.
			if (GameManager.Instance.SettingsManager.QualityLevel != QualityLevel.High)
			{
				floorReflection.enabled = false;
			}
			else
			{
				floorReflection.enabled = true;
			}
			ResetCameraPosition();
		}
	}

	/// <summary>
	/// Ritorna il riferimento dell'aereo visuale
	/// </summary>
	public PlaneVisuals GetPlaneVisual()
	{
		return planeVisual;
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update()
	{
		// When on, every frame reapplies the preset for currentPos and snaps the pivot onto it,
		// which undoes any manual height or angle change.
		if (setCameras)
		{
			switch (currentPos)
			{
				case 0:
					currentCircleCameraValues = cameraGarageProperties.defaultValues;
					lookAtPointTransform.position = rotateAroundPoint.position;
					break;
				case 1:
					currentCircleCameraValues = cameraGarageProperties.rightWingText;
					lookAtPointTransform.position = planeVisual.rightWingText.transform.position;
					break;
				case 2:
					currentCircleCameraValues = cameraGarageProperties.leftWingText;
					lookAtPointTransform.position = planeVisual.leftWingText.transform.position;
					break;
				case 3:
					currentCircleCameraValues = cameraGarageProperties.tailText;
					lookAtPointTransform.position = planeVisual.tailRightText.transform.position;
					break;
				case 4:
					currentCircleCameraValues = cameraGarageProperties.bodyText;
					lookAtPointTransform.position = planeVisual.bodyRightText.transform.position;
					break;
			}
			heightCamera = currentCircleCameraValues.height;
			initialHeightCamera = currentCircleCameraValues.height;
			angleOnCircle = currentCircleCameraValues.angle;
		}


		// While another interface owns input, the orbit is frozen and not updated at all.
		if (otherInputCameraIsActive)
		{
			return;
		}
		cameraInputProperties = LevelManager.Instance.cameraInput.GetCameraInput();
		RotateCamera(cameraInputProperties.rotateCamera);
	}

	/// <summary>
	/// Ruota la telecamera della X e Y passate per parametro
	/// </summary>
	/// <param name="rotateCamera">Rotate camera.</param>
	private void RotateCamera(Vector2 rotateCamera)
	{
		// Horizontal input raises the camera, clamped between the preset height and that height
		// plus maxHeightCameraOnX.
		heightCamera += rotateCamera.x / 20f;

		if (heightCamera < initialHeightCamera) heightCamera = initialHeightCamera;
		else if (heightCamera > initialHeightCamera + maxHeightCameraOnX) heightCamera = initialHeightCamera + maxHeightCameraOnX;


		angleOnCircle += rotateCamera.y / 5f;
		// Keeps the angle within -360..360; LerpAngle below handles the wrap so the camera takes
		// the short way round.
		angleOnCircle %= 360;

		newAngleOnCircle = Mathf.LerpAngle(newAngleOnCircle, angleOnCircle, Time.deltaTime * lerpSpeed);
		// Height and radius ease at half the angle speed.
		newHeight = Mathf.Lerp(newHeight, heightCamera, Time.deltaTime * lerpSpeed / 2);
		newCircleRadius = Mathf.Lerp(newCircleRadius, currentCircleCameraValues.radius, Time.deltaTime * lerpSpeed / 2);

		// Places the camera on a circle around the look-at point in the XZ plane; for example
		// radius 25 at angle 90 puts it 25 units along +Z.
		float cos_Deg = lookAtPointTransform.position.x + (newCircleRadius * Mathf.Cos(newAngleOnCircle * Mathf.Deg2Rad));
		float sin_Deg = lookAtPointTransform.position.z + (newCircleRadius * Mathf.Sin(newAngleOnCircle * Mathf.Deg2Rad));
		cameraHolder.localPosition = new Vector3(cos_Deg, newHeight, sin_Deg);
		rotateAroundCamera.LookAt(lookAtPointTransform.position);
	}

	#region METHODS AUXILIARY: Instantiated plane, reset camera

	/// <summary>
	/// Reseta la posizione della telecamera
	/// </summary>
	public void ResetCameraPosition()
	{
		// Ignores repeated calls while a reset is already running.
		if (!resetPress)
		{
			resetPress = true;
			StartCoroutine(ResetCameraSmooth());
		}
	}

	/// <summary>
	/// A reset stopped by hiding the garage, or asked for while it was hidden, is pending no more.
	/// </summary>
	private void OnEnable()
	{
		resetPress = false;
	}
	#endregion METHODS AUXILIARY: Instantiated plane, reset camera

	/// <summary>
	/// Switches to one of the preset views and tweens the look-at pivot onto its target over one
	/// second; detail views ease at half the default speed.
	/// </summary>
	public void MoveCameraInPosition(GarageCameraPosition posEnum)
	{
		Vector3 target = Vector3.zero;
		float duration = 1f;
		switch (posEnum)
		{
			case GarageCameraPosition.Default:
				lerpSpeed = 10;
				currentCircleCameraValues = cameraGarageProperties.defaultValues;
				heightCamera = currentCircleCameraValues.height;
				initialHeightCamera = currentCircleCameraValues.height;
				angleOnCircle = currentCircleCameraValues.angle;
				rotateAroundPoint.localPosition = new Vector3(0, cameraGarageProperties.lookAtHeight, 0);
				currentPos = 0;
				target = lookAtPointTransform.position;
				break;
			case GarageCameraPosition.RightWing:
				lerpSpeed = 5;
				currentCircleCameraValues = cameraGarageProperties.rightWingText;
				heightCamera = currentCircleCameraValues.height;
				initialHeightCamera = currentCircleCameraValues.height;
				angleOnCircle = currentCircleCameraValues.angle;
				currentPos = 1;
				target = planeVisual.rightWingText.transform.position;
				break;
			case GarageCameraPosition.LeftWing:
				lerpSpeed = 5;
				currentCircleCameraValues = cameraGarageProperties.leftWingText;
				heightCamera = currentCircleCameraValues.height;
				initialHeightCamera = currentCircleCameraValues.height;
				angleOnCircle = currentCircleCameraValues.angle;
				currentPos = 2;
				target = planeVisual.leftWingText.transform.position;
				break;
			case GarageCameraPosition.Tail:
				lerpSpeed = 5;
				currentCircleCameraValues = cameraGarageProperties.tailText;
				heightCamera = currentCircleCameraValues.height;
				initialHeightCamera = currentCircleCameraValues.height;
				angleOnCircle = currentCircleCameraValues.angle;
				currentPos = 3;
				target = planeVisual.tailRightText.transform.position;
				break;
			case GarageCameraPosition.Body:
				lerpSpeed = 5;
				currentCircleCameraValues = cameraGarageProperties.bodyText;
				heightCamera = currentCircleCameraValues.height;
				initialHeightCamera = currentCircleCameraValues.height;
				angleOnCircle = currentCircleCameraValues.angle;
				currentPos = 4;
				target = planeVisual.bodyRightText.transform.position;
				break;
		}

		TweenManager tween = new TweenManager();
		tween.MakeTween(MoveTween.MoveTo, lookAtPointTransform.gameObject, target.x, target.y, target.z, duration, iTween.EaseType.easeInOutSine);
	}

	/// <summary>
	/// Riporta gradualmente la posizione e la rotazione locale della telecamera a zero
	/// </summary>
	private System.Collections.IEnumerator ResetCameraSmooth()
	{
		// Speed is scaled from the starting offset so the reset takes about resetSpeed seconds
		// whatever the distance.
		float maxDistance = Mathf.Max(Mathf.Abs(cameraHolder.localPosition.x), Mathf.Abs(cameraHolder.localPosition.y), Mathf.Abs(cameraHolder.localPosition.z));
		float maxAngle = Quaternion.Angle(Quaternion.identity, cameraHolder.localRotation);
		// Tests only positive components, so a holder offset to negative values ends the loop at
		// once and is snapped to zero below. While no other interface holds the input, the orbit
		// in Update places the holder, so the loop ends at once too.
		while (otherInputCameraIsActive && (cameraHolder.localPosition.x > 0.01f || cameraHolder.localPosition.y > 0.01f || cameraHolder.localPosition.z > 0.01f || cameraHolder.localEulerAngles.x > 0.01f || cameraHolder.localEulerAngles.y > 0.01f || cameraHolder.localEulerAngles.z > 0.01f))
		{
			cameraHolder.localPosition = Vector3.MoveTowards(cameraHolder.localPosition, Vector3.zero, (maxDistance * Time.deltaTime) / resetSpeed);
			cameraHolder.localRotation = Quaternion.RotateTowards(cameraHolder.localRotation, Quaternion.identity, (maxAngle * Time.deltaTime) / resetSpeed);
			yield return null;
		}
		cameraHolder.localPosition = Vector3.zero;
		cameraHolder.localRotation = Quaternion.identity;
		xStep = 0;
		resetPress = false;
	}
}

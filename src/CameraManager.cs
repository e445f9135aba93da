using UnityEngine;

[System.Serializable]
public class PlaneCamera
{
	public Transform parentObject;
	public GameObject camera;
}
/// <summary>
/// Creates the plane cameras, keeps one of them active, and times turbulence shake from
/// UpdateCamera.
/// </summary>
public class CameraManager : MonoBehaviour 
{
	public GameObject extCamera;								//camera opz 1

	private GenericCameraScript activeCamera;					//camera activa
	private GenericCameraScript[] allCameras; 					//mentine toate camerele	
	private int currentCamera;
	private int maxCameras;
	private Transform audioListener;

	private bool shakeCamera;									//Cand e true, camera se va mica in toate directi
	private float shakeElapsedTime;							//Timp foarte scurt de cand activa/dezactivezi cutremurul
	/// <summary>
	/// Overwritten by every ShakingCamera call, so 5 holds only until the first one.
	/// </summary>
	private float shakeDuration = 5f;							//Durata cutremurului, Random.Range(10,20)

	//initializeaza managerul de camere
	public void InitializeCameraManager(Transform target, PlaneCamera[] planeCameras, int defaultCamera, QualityLevel qualityLevel, Transform listenerHolder, CameraProperties cameraProperties)
	{
		// The camera count comes from planeCameras; defaultCamera must index into it.
		maxCameras = planeCameras.Length;
		audioListener = listenerHolder;

		allCameras = new GenericCameraScript[maxCameras];

		//Instantiem obiectele camera
		for(int i = 0; i < planeCameras.Length; ++i)
		{
			// A prefab without GenericCameraScript leaves a null slot, which the init loop skips.
			allCameras[i] = Instantiate(planeCameras[i].camera, planeCameras[i].parentObject).GetComponent<GenericCameraScript>();
		}

		//Setam camera default
		activeCamera = allCameras[defaultCamera];

		//Initializeaza fiecare camera
		for(int i = 0; i < allCameras.Length; ++i)
		{
			if(allCameras[i])
			{
				allCameras[i].InitializeCamera(target, qualityLevel, audioListener, cameraProperties);
			}
		}

		//Activam camera default
		SwitchCamera(defaultCamera);
	}

	public void SkipIntroAnimation()
	{
		for (int i = 0; i < allCameras.Length; ++i)
		{
			if (allCameras[i])
			{
				allCameras[i].SkipIntroAnimation();
			}
		}
	}

	//Activare sau dezactivarea cutremurului asupra camerelor
	public void ShakingCamera(bool val)
	{
		shakeCamera = val;													//Valoarea shakeCamera 
		shakeElapsedTime = 0;												//Reseteaza timpul la 0	
		// Drawn on every call, on or off; the int overload of Random.Range gives 10 to 19 whole
		// seconds.
		shakeDuration = Random.Range(10, 20);
		for (int i = 0; i < allCameras.Length; i++)							//Parcurgem camerele
		{
			if (!allCameras[i])
				continue;
			if (shakeCamera)												//DaCa shakeCamera e true
				allCameras[i].GetOriginalCamPosition();						//Blocheaza camera in pozitia curenta (deoarce optiunile se incarca delay, vrem sa blocam camerele doar cand se termina incarcarile)
			else
				allCameras[i].SetOriginalCamPosition();						//Dezactiveaza camera din pozitia in care se afla
		}
	}

	//Setam pozitia actuala a camerei, ca pozitie initiala
	public void PrepareCameraForShake(){
		Debug.Log("PrepareCameraForShake");
		for (int i = 0; i < allCameras.Length; i++){
			if (allCameras[i])
				allCameras[i].GetOriginalCamPosition();
		}
	}

	//Oprim cutremurul, deblocam camera
	public void StopShakingCamera(){
		for (int i = 0; i < allCameras.Length; i++){
			if (allCameras[i])
				allCameras[i].SetOriginalCamPosition();
		}
	}

	//Cutremur atunci cand exista foc
	public void CameraShakeForFire()
	{
		activeCamera.ShakeCamera();
	}

	public void DoNotRotateTrees()
	{
		activeCamera.DoNotRotateTrees();
	}

	//Update generic camera
	public void UpdateCamera()
	{
		activeCamera.Follow();

		// Reapplied every frame after Follow while the flag is set.
		if(shakeCamera)
			activeCamera.ShakeCamera();

		// When elapsed time reaches shakeDuration, ShakingCamera(false) clears the flag, so the
		// ending branch runs once.
		if(shakeElapsedTime < shakeDuration && shakeCamera)
		{
			shakeElapsedTime += Time.deltaTime;
		}
		else if(shakeCamera)
		{
			// Ending order: restore the cameras and clear the flag, stop the turbulence sound at
			// once, then, in single player only with the seat belt on, call
			// StartCanTakeOffSeatBelt(false).
			ShakingCamera(false);
			Singleton<SoundsEffects>.Instance.StopSoundInstant(SoundEffectType.Turbulence);
			if(!GameManager.multiplayer && Singleton<LevelManager>.Instance.planeEngine.GetSeatBeltStatus())
				Singleton<LevelManager>.Instance.StartCanTakeOffSeatBelt(false);
		}
	}

	//Schimbare camera in  functie de indexul acesteia
	public void SwitchCamera(int newCamera)
	{
		// Disabling everything first leaves only the chosen camera enabled.
		DisableAll();
		currentCamera = newCamera;
		allCameras[newCamera].EnableCamera(true);
		activeCamera = allCameras[newCamera];
	}

	//Urmatoare camera
	public void NextCamera()
	{
		// Wraps after the last camera, e.g. with 3 cameras index 2 goes to 0; unlike SwitchCamera
		// it also calls ActivateDisplay.
		currentCamera++;
		if(currentCamera >= maxCameras)
		{
			currentCamera = 0;
		}

		DisableAll();
		allCameras[currentCamera].EnableCamera(true);
		allCameras[currentCamera].ActivateDisplay();
		activeCamera = allCameras[currentCamera];
	}

	//Schimbam targetul activ
	public void ChangeTarget(Transform tar)
	{
		activeCamera.SetTarget(tar);
	}

	//Orientarea in lume
	public Transform GetActiveCameraTransform()
	{
		return activeCamera.transform;
	}

	//Referinta spre componenta Camera din cea activa
	public Camera GetActiveCamera() {
		return activeCamera.myCamera;
	}

	public GenericCameraScript GetActiveCameraScript() {
		return activeCamera;
	}

	public bool IsInteriorCamera()
	{
		// Index 1 counts as interior, so the order of planeCameras decides it.
		if (currentCamera == 1)
			return true;
		return false;
	}

	//Dezactiveaza toate camerele
	public void DisableAll()
	{
		for(int i = 0; i < allCameras.Length; ++i)
		{
			if(allCameras[i])
			{
				allCameras[i].EnableCamera(false);
			}
		}
	}

	//Functii specifice fiecarei camere folosite in cazul butoanelor
	//Resetare pozitie camera interioara
	internal void ResetCameraPosition()
	{
		activeCamera.ResetCameraPosition();
	}

	//Rotire cameraparametrul e primit de la buton
	public void RotateCamera(Vector2 input)
	{
		activeCamera.RotateCamera(input);
	}

	//Schimbare zoom parametrul e primit de la buton
	public void ZoomCamera(float input)
	{
		activeCamera.ZoomCamera(input);
	}

	//Schimbarea coordonatelor de vectori 
	public virtual void SetCameraPosition(float oldXPozCam, float oldZPozCam, float oldXPozTarget, float oldZPozTarget)
	{
		activeCamera.SetCameraPosition(oldXPozCam, oldZPozCam, oldXPozTarget, oldZPozTarget);
	}

	public void DestroyAllCameras()
	{
		for(int i = 0; i < allCameras.Length; ++i)
		{
			if(allCameras[i])
				Destroy(allCameras[i].gameObject);
		}

		// Removes only this component; its GameObject stays.
		Destroy(this);
	}

	//Afisarea camerei curente in ui
	public int GetIntCurrentCamera()
	{
		// One-based for display: index 0 shows as 1.
		return currentCamera+1;
	} 
}

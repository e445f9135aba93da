/*
 * Nose camera that uses GenericCameraScript except when it shakes or activates its display.
 */
using UnityEngine;

public class CameraNose : GenericCameraScript 
{
	public override void InitializeCamera(Transform target, QualityLevel qualityLevel, Transform listenerHolder, CameraProperties camProperties)
	{
		base.InitializeCamera(target, qualityLevel, listenerHolder, camProperties);
	}

	public override void Follow()
	{
		base.Follow();
	}

	public override void ResetCameraPosition()
	{
		base.ResetCameraPosition();
	}

	public override void ShakeCamera()
	{
		base.ShakeCamera();
		// Adds a random point within radius 1/80 (0.0125) of the stored position, so each call
		// moves the camera at most 0.0125.
		myCamera.transform.localPosition = originalCamPosition + Random.insideUnitSphere / 80;	//Shake camera inclusive in culoar (cu putin mai mulr shake, nu mai mult de -+0.1)
	}

	public override void ActivateDisplay()
	{
		base.ActivateDisplay();
		// Uses the multiplayer or single-player level manager to show the display info.
		if(GameManager.multiplayer)
			Singleton<MultiplayerLevelManager>.Instance.ShowDisplayInfo(true);
		else
			Singleton<LevelManager>.Instance.ShowDisplayInfo(true);
	}
}

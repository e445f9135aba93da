using UnityEngine;

/// <summary>
/// Passenger view; only the shake differs from the base.
/// </summary>
public class CameraPassenger : GenericCameraScript {
	public override void InitializeCamera(Transform target, QualityLevel qualityLevel, Transform listenerHolder, CameraProperties camProperties)
	{
		base.InitializeCamera(target, qualityLevel, listenerHolder,camProperties);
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
		// Stays within 1/80 = 0.0125 of originalCamPosition, rebuilt each frame rather than added.
		myCamera.transform.localPosition = originalCamPosition + Random.insideUnitSphere / 80;	//Shake camera inclusive in culoar (cu putin mai mulr shake, nu mai mult de -+0.1)
	}
}

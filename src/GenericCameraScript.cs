using UnityEngine;

/// <summary>
/// Base of the plane's cameras; myCamera sits under rotateAroundTransform and zoomTransform.
/// </summary>
public class GenericCameraScript : MonoBehaviour
{
	public Camera myCamera;
	public Transform rotateAroundTransform;
	public Transform zoomTransform;

	protected Transform target;
	protected Vector3 originalCamPosition;
	protected bool resetPress;

	private Transform listener;

	public virtual void InitializeCamera(Transform target, QualityLevel qualityLevel, Transform listenerHolder, CameraProperties camProperties)
	{
		SetTarget(target);
		listener = listenerHolder;
	}

	public void SetTarget(Transform t)
	{
		target = t;
	}

	/// <summary>
	/// Turns the camera on or off; the audio listener moves to the camera that is turned on.
	/// </summary>
	public void EnableCamera(bool enable)
	{
		myCamera.enabled = enable;
		if (enable && listener != null)
		{
			listener.SetParent(myCamera.transform, false);
			listener.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Any camera but the nose hides the instrument display; CameraNose shows it again.
	/// </summary>
	public virtual void ActivateDisplay()
	{
		if (GameManager.multiplayer)
			Singleton<MultiplayerLevelManager>.Instance.ShowDisplayInfo(false);
		else
			Singleton<LevelManager>.Instance.ShowDisplayInfo(false);
	}

	/// <summary>
	/// Remembers where the camera rests, the point a shake moves around.
	/// </summary>
	public void GetOriginalCamPosition()
	{
		originalCamPosition = myCamera.transform.localPosition;
	}

	public void SetOriginalCamPosition()
	{
		myCamera.transform.localPosition = originalCamPosition;
	}

	/// <summary>
	/// Ends the intro animation of a camera that has one (an Animator on its root).
	/// </summary>
	public void SkipIntroAnimation()
	{
		Animator intro = GetComponent<Animator>();
		if (intro != null)
		{
			intro.enabled = false;
		}
	}

	/// <summary>
	/// Keeps the camera upright (no roll), so billboard trees are not seen turning with the plane's bank.
	/// </summary>
	public void DoNotRotateTrees()
	{
		myCamera.transform.rotation = Quaternion.LookRotation(myCamera.transform.forward, Vector3.up);
	}

	// Each camera overrides the ones it uses.
	public virtual void Follow()
	{
	}

	public virtual void ShakeCamera()
	{
	}

	public virtual void ResetCameraPosition()
	{
	}

	public virtual void RotateCamera(Vector2 input)
	{
	}

	public virtual void ZoomCamera(float input)
	{
	}

	public virtual void SetCameraPosition(float oldXPoz, float oldZPoz, float oldXPozTarget, float oldZPozTarget)
	{
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orbit view. The root follows the target, rotateAroundTransform orbits and zoomTransform slides
/// on local z. xStep and yStep total the orbit so that a reset can unwind it.
/// </summary>
public class ExteriorCamera : GenericCameraScript 
{
	private const float m_MoveSpeed = 50f;
	private const float m_TurnSpeed = 4f;
	private const float m_RollSpeed = 3f;
	private const float m_SpinTurnLimit = 90f;
	private float m_LastFlatAngle;
	private float m_CurrentTurnAmount;
	private float m_TurnSpeedVelocityChange;
	
	/// <summary>
	/// Length of the downward linecast that stops the camera pitching into the ground.
	/// </summary>
	private float rotateAroundXLimitLinecast;		//Far-ul barierei invizibile de sub teren
	private float xStep;							//Retinem ultima pozitia de pe axa X
	private float yStep;							//Retinem ultima pozitia de pe axa Y
	private Vector2 inputRotateVector;				//Vectorul primit ca input
	private float maxZoomIn = 3f;
	private float maxZoomOut = 6f;
	private float rotateAroundXLimit = 70f;

	private Vector3 m_RollUp = Vector3.up;
	
	public override void InitializeCamera(Transform target, QualityLevel qualityLevel, Transform listenerHolder, CameraProperties camProperties)
	{
		base.InitializeCamera(target, qualityLevel, listenerHolder,camProperties);

		// Starts height above and distance behind the root, pitched by xAngle.
		myCamera.transform.localPosition = new Vector3(0f, camProperties.height, -camProperties.distance);
		myCamera.transform.localEulerAngles = new Vector3(camProperties.xAngle, 0f, 0f);

		myCamera.nearClipPlane = camProperties.clippingPlanes;
		rotateAroundXLimitLinecast = camProperties.rotateAroundXLimitLinecast;
		maxZoomIn = camProperties.maxZoomIn;
		maxZoomOut = camProperties.maxZoomOut;
		rotateAroundXLimit = camProperties.rotateAroundXLimit;

		SetTarget(target.transform);

		// Snaps to the target so the first frames don't lerp in from elsewhere.
		transform.position = target.position;
		transform.rotation = target.rotation;
	}

	public override void ResetCameraPosition()
	{
		base.ResetCameraPosition();
		// resetPress stops a second reset coroutine from starting; rotation input is ignored while
		// it is set.
		if(!resetPress)
		{
			resetPress = true;
			StartCoroutine(ResetCameraSmooth());			//Resetare smooth in cazul exterior
		}
	}

	public override void ShakeCamera()
	{
		base.ShakeCamera();
		myCamera.transform.localPosition = originalCamPosition + Random.insideUnitSphere / 75;		//Shake camera inclusive in culoar (cu putin mai mulr shake, nu mai mult de -+0.1)
	}

	public override void Follow()
	{
		base.Follow();
		FollowPlayer();
	}

	private void FollowPlayer()
	{
		if (target == null)
			return;

		var forwardToFollow = target.forward;
		var upToFollow = target.up;

		// Heading in degrees from forward x and z, e.g. forward (1,0,0) gives 90.
		float flatAngle = Mathf.Atan2(forwardToFollow.x, forwardToFollow.z)*Mathf.Rad2Deg;
		float turnAmount = Mathf.DeltaAngle(m_LastFlatAngle, flatAngle);
		float turnSpeed = Mathf.Abs(turnAmount)/Time.deltaTime;
		// Because 67.5 is below 90, slow turns give 1 and turns of 90 deg/s or more give 0, which
		// stops the camera turning; e.g. 78.75 deg/s gives 0.5.
		float targetTurnAmount = Mathf.InverseLerp(m_SpinTurnLimit, 67.5f, turnSpeed);
		// Falls fast (0.1 s) when a spin starts and recovers slowly (1 s).
		float smooth = m_CurrentTurnAmount > targetTurnAmount ? 0.1f : 1.0f;
		m_CurrentTurnAmount = Mathf.SmoothDamp(m_CurrentTurnAmount, targetTurnAmount, ref m_TurnSpeedVelocityChange, smooth);
		m_LastFlatAngle = flatAngle;

		// Factor is 50 × deltaTime: 0.83 at 60 fps, clamped to 1 at 50 fps or lower.
		transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * m_MoveSpeed);
		// Uses the previous up vector, which then eases toward the plane's up, so banking lags
		// behind.
		var localRotation = Quaternion.LookRotation(forwardToFollow, m_RollUp);
		m_RollUp = Vector3.Slerp(m_RollUp, upToFollow, m_RollSpeed * Time.deltaTime);
		transform.rotation = Quaternion.Lerp(transform.rotation, localRotation, m_TurnSpeed * m_CurrentTurnAmount * Time.deltaTime);
	}
	
	//Resetare camera exterior
	IEnumerator ResetCameraSmooth()
	{
		//In aceasta metoda x, y deoarece obiect fara rotatie
		float rotateX = 0; 
		float rotateY = 0;

		inputRotateVector = Vector2.zero;
		// The larger axis gets speed 1 and the other its ratio, so both finish together; e.g.
		// xStep 40 and yStep 10 give 1 and 0.25, doubled to 2 and 0.5 degrees per frame.
		if(Mathf.Abs(xStep) >= Mathf.Abs(yStep))
		{
			rotateX = 1;
			rotateY = Mathf.Abs(yStep)/Mathf.Abs(xStep);
			if(rotateY > 2)
			{rotateY = 2;}
		}
		else
		{
			rotateY = 1;
			rotateX = Mathf.Abs(xStep)/Mathf.Abs(yStep);
			if(rotateX > 2)
			{rotateX = 2;}
		}

		rotateX *= 2;						//Viteza verticala
		rotateY *= 2;						//Viteza orizontala
		//Rotire camera pana ajunge la pozitia initiala 
		while((xStep != 0 || yStep !=0) && resetPress)
		{
			//Check pe X pozitiv, negativ UP & DOWN
			if(xStep >= 2)
			{
				// Steps toward zero; once within 2 degrees the remainder is applied at once and
				// xStep becomes 0.
				rotateAroundTransform.RotateAround(target.transform.position, rotateAroundTransform.right, -rotateX);
				xStep -= rotateX;
			}
			else if(xStep <= -2)
			{
				rotateAroundTransform.RotateAround(target.transform.position, rotateAroundTransform.right, rotateX);
				xStep += rotateX;
			}
			else
			{
				rotateAroundTransform.RotateAround(target.transform.position, rotateAroundTransform.right, xStep);
				xStep = 0;
			}

			//Checkul pe Y pozitiv, negativ LEFT & RIGHT
			if(yStep >= 2)
			{
				// Takes the shorter way: yStep 200 counts up to 360 and wraps to 0, while 100
				// counts down.
				if(360 - yStep <= 180)
				{
					rotateAroundTransform.RotateAround(target.transform.position, Vector3.up, rotateY);
					yStep += rotateY;
				}
				else
				{
					rotateAroundTransform.RotateAround(target.transform.position, Vector3.up, -rotateY);
					yStep -= rotateY;
				}
				yStep %= 360f;
			}
			else if(yStep <= -2)
			{
				// Mirror case: -200 counts down to -360 and wraps to 0.
				if(-360 - yStep >= -180)
				{
					rotateAroundTransform.RotateAround(target.transform.position, Vector3.up, -rotateY);
					yStep -= rotateY;
				}
				else
				{
					rotateAroundTransform.RotateAround(target.transform.position, Vector3.up, rotateY);
					yStep += rotateY;
				}
				yStep %= 360f;

			}
			else
			{
				rotateAroundTransform.RotateAround(target.transform.position, Vector3.up, yStep);
				yStep = 0;
			}

		// One step per frame.
		yield return null;
		}
		
		//Acest while se activeaza dupa primul while (daca ai resetat camera de pe initial)
		//Resteaza camera pana obiectul e fix in pozitia initiala
		while((rotateAroundTransform.localPosition != Vector3.zero || rotateAroundTransform.localRotation != Quaternion.identity) && resetPress)
		{
			// Clears leftover drift at 5 units and 5 degrees per second.
			rotateAroundTransform.localPosition = Vector3.MoveTowards(rotateAroundTransform.localPosition, Vector3.zero, Time.deltaTime * 5);
			rotateAroundTransform.localRotation =  Quaternion.RotateTowards(rotateAroundTransform.localRotation, Quaternion.identity, Time.deltaTime * 5);

			yield return null;
		}
		//Dupa ce terminam
		xStep = 0;
		yStep = 0;

		// Snaps only if resetPress wasn't cleared meanwhile; otherwise the camera stays where it
		// stopped.
		if(resetPress)
		{
			rotateAroundTransform.localEulerAngles = Vector3.zero;
			rotateAroundTransform.localPosition = Vector3.zero;
		}
		
		resetPress = false;
	}

	//Rotire obiect(camera) in jurul axei y
	//Block rotire camera de acest gen
	private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
	{
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point.
        return point;
	}

	//Rotirea camerei
	public override void RotateCamera(Vector2 input)
	{
		base.RotateCamera(input);
		if(resetPress)
			return;

		// Zero input keeps the last vector, so the rotation coasts.
		if(input != Vector2.zero) {
			inputRotateVector = input;
		}

		//Scazand 0.97 singur nu da un finish la animatie intodeauna ajunge la 0, mereu hai sa mai scadem 0.01
		if(Mathf.Abs(inputRotateVector.x) > 0.05f)
		{
			// Each call scales by 0.96, e.g. 1, 0.96, 0.9216; below 0.05 it snaps to 0 so the
			// coasting ends.
			inputRotateVector.x *= 0.96f;
		}
		else
			inputRotateVector.x = 0;

		if(Mathf.Abs(inputRotateVector.y) > 0.05f)
		{
			inputRotateVector.y *= 0.96f;
		}
		else
			inputRotateVector.y = 0;

		//Aici aplicam onend (adunam sau scadem) rotatia
		RaycastHit hit;
		float rotateXAngle = 0;

		// Input is scaled by 1/3.5; the remainder keeps its sign, so yStep stays within -360 to
		// 360.
		yStep += -inputRotateVector.y/3.5f;
		yStep %= 360f;


		// Pitch is held to ±rotateAroundXLimit and only the allowed part is applied, e.g. limit
		// 70, xStep 68 and input 5 give 2.
		if(xStep + inputRotateVector.x > rotateAroundXLimit)
		{
			rotateXAngle = rotateAroundXLimit - xStep;
			xStep = rotateAroundXLimit;
		}
		else if(xStep + inputRotateVector.x < -rotateAroundXLimit)
		{
			rotateXAngle = -rotateAroundXLimit - xStep;
			xStep = -rotateAroundXLimit;
		}
		else if(inputRotateVector.x < 0)
		{
			//Linecast in jos, daca atingem validam miscarea daca nu nu, nu se permite rotirea facand camera - in jumate de teren
			if(!Physics.Linecast(myCamera.transform.position, myCamera.transform.position - new Vector3(0, rotateAroundXLimitLinecast, 0), out hit))
			{
				// If the linecast hits, this frame's downward pitch is dropped and xStep is
				// unchanged.
				xStep += inputRotateVector.x/3.5f; 
				rotateXAngle = inputRotateVector.x/3.5f;
			}
		}
		else
		{
			xStep += inputRotateVector.x/3.5f; 
			rotateXAngle = inputRotateVector.x/3.5f;
		}
		
	
		// Euler angles are read back, then pitch and negative yaw are added.
		Vector3 angles = rotateAroundTransform.localEulerAngles;
		angles += new Vector3(rotateXAngle, -inputRotateVector.y/3.5f, 0);
		rotateAroundTransform.localRotation = Quaternion.Euler(angles);
	}

	public override void ZoomCamera(float input)
	{
		base.ZoomCamera(input);

		//Invertim scroll in acest caz
		float slider = -input;

		//Checkam daca primim un input pozitiv - zoom out
		if(zoomTransform.localPosition.z + slider > maxZoomIn)
		{
			// Input is negated and z is clamped between maxZoomOut and maxZoomIn; e.g. z 0.05 with
			// input -0.1 gives 0.15, held at 0.09.
			zoomTransform.localPosition = new Vector3(0f, 0f, maxZoomIn);
		}
		//Input negativ - zoom in
		else if(zoomTransform.localPosition.z + slider < maxZoomOut)
		{
			zoomTransform.localPosition = new Vector3(0f, 0f, maxZoomOut);
		}
		else
		{
			//Slider fiind valoarea de zoom
			zoomTransform.localPosition = new Vector3(0f, 0f, zoomTransform.localPosition.z + slider);
		}
	}
	
	//Adunam o valoare la pozitia camerei
	public override void SetCameraPosition(float oldXPoz, float oldZPoz, float oldXPozTarget, float oldZPozTarget)
	{
		base.SetCameraPosition(oldXPoz, oldZPoz, oldXPozTarget, oldZPozTarget);
		// Shifts the root by the negated x and z offsets; y is untouched.
		transform.position += new Vector3(-oldXPoz, 0, -oldZPoz);
	}
}

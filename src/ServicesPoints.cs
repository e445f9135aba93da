/*
 * Runs airport trigger points, each showing and acting by its inspector type. Static events let
 * any code show, hide or refresh every point at once, and each instance subscribes in Start and
 * unsubscribes in OnDestroy. InitializePoint takes the airport from the object name and sets
 * visibility from mission state. While enabled, AreInPoint checks every 0.3 seconds whether the
 * plane is within 2 units at the current airport and then runs the type's action once. wasActive
 * holds it until the plane leaves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Classe che gestiscei punti di area e ne gestisce il comportamento programmabile tramite inspector
/// </summary>
public class ServicesPoints : MonoBehaviour
{
	[SerializeField]
	private ServicesPointType type;
	private string currentAirport;
	/// <summary>
	/// Latch set when a point's action runs and cleared when the plane is out of range, so the
	/// action fires once per arrival.
	/// </summary>
	private bool wasActive;
	private bool areInPoint;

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

	#region SERVICES POINT EVENT
	public delegate void ActivateServicePoint(ServicesPointType _type);
	public static event ActivateServicePoint onActivateServicePoint;
	public static void TriggerActivateServicePointEvent(ServicesPointType _type)
	{
		if (onActivateServicePoint != null)
		{
			onActivateServicePoint(_type);
		}
	}


	public delegate void HideServicePoint(ServicesPointType _type);
	public static event HideServicePoint onHideServicePoint;
	public static void TriggerHideServicePointEvent(ServicesPointType _type)
	{
		if (onHideServicePoint != null)
		{
			onHideServicePoint(_type);
		}
	}


	public delegate void RefreshServicePoint();
	public static event RefreshServicePoint onRefreshServicePoint;
	public static void TriggerRefreshServicePointEvent()
	{
		if (onRefreshServicePoint != null)
		{
			onRefreshServicePoint();
		}
	}
	#endregion SERVICES POINT EVENT

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{
		onActivateServicePoint += ServicesPoints_onActivateServicePoint;
		onHideServicePoint += ServicesPoints_onHideServicePoint;
		// A refresh re-runs InitializePoint on every subscribed point.
		onRefreshServicePoint += InitializePoint;
		InitializePoint();
	}

	private void OnEnable()
	{
		// Started by name so OnDisable can stop it by the same name.
		StartCoroutine("AreInPoint");
	}

	private void OnDisable()
	{
		StopCoroutine("AreInPoint");
	}

	/// <summary>
	/// Inizializza il pulsante, disattivandolo o no a seconda del nome dell'aereoporto e del tipo di pulsante posto nell'area
	/// </summary>
	public void InitializePoint()
	{
		// Takes the third underscore-separated part of the name, e.g. "A_B_C" gives "C"; a name
		// with fewer than two underscores throws here.
		currentAirport = gameObject.name.Split('_')[2];

		if (type == ServicesPointType.MissionComplete)
		{
            // This type is only hidden here; it is shown again only by the activate event when the
            // destination matches.
            if (GameStatus.GetDestinationAirport() != currentAirport || !GameStatus.ActiveMission)
			{
				gameObject.SetActive(false);
			}
		}

		if (type == ServicesPointType.SelectMission)
		{
            if (GameStatus.ActiveMission)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}

		if (type == ServicesPointType.TakeOff)
		{
            // Take-off shows only during an active mission at an airport other than its
            // destination.
            if (GameStatus.ActiveMission && GameStatus.GetDestinationAirport() != currentAirport)
            {
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Per capire se l'aereo è nell'area del punto, ogni 0.3 secondi
	/// </summary>
	/// <returns>The in point.</returns>
	private IEnumerator AreInPoint()
	{
		while (true)
		{
			areInPoint = CheckIfPlaneAreInPoint();
                // When the tracker's current airport is not this point's airport, nothing fires
                // and wasActive keeps its value.
                if (GameStatus.GetCurrentAirport() == currentAirport)
                {
                    if (areInPoint)
                    {
                        if (!wasActive)
                        {
                            switch (type)
                            {
                                case ServicesPointType.MissionComplete:
                                    wasActive = true;
                        LevelManager.Instance.planeEngine.StopPlane();
                                    LevelManager.TriggerLevelCompleteEvent();
                                    break;
                                case ServicesPointType.SelectMission:
                                    wasActive = true;
						LevelManager.Instance.planeEngine.StopPlane();
						LevelManager.Instance.inGameInterface.SelectMission();									
                                    break;
                                case ServicesPointType.TakeOff:
                                    wasActive = true;
                                    LevelManager.Instance.FindingPath(false);
                        LevelManager.Instance.ReadyForTakeOff = true;
                        // The take-off tutorial pauses the game and loads its popup only the first
                        // time, then is marked as seen.
                        if (GameStatus.CanShow(ShowOneTime.TutorialTakeOff))
                        {
                            LevelManager.Instance.GamePause();
                            GameManager.Instance.AssetsLoader.Load(PopupNames.TutorialTakeOff.ToString(), LevelManager.Instance.inGameInterface);
                            GameStatus.MarkAsSeen(ShowOneTime.TutorialTakeOff);
                        }
                        // Hides every take-off point, this one included, which disables it and
                        // stops this coroutine through OnDisable.
                        TriggerHideServicePointEvent(ServicesPointType.TakeOff);

                                    break;
                            }
                        }
                    }
                    else
                    {
                        wasActive = false;
                    }
                }
            yield return new WaitForSeconds(.3f);
		}
	}

	/// <summary>
	/// Controlla se l'aero è nel range del punto, ritornando un booleano
	/// </summary>
	private bool CheckIfPlaneAreInPoint()
	{
		// A zero plane position is taken to mean no plane yet, so it never counts as in range.
		if (LevelManager.Instance.GetPlaneLocalPosition() == Vector3.zero) return false;

		float distance = Vector3.Distance(transform.position, LevelManager.Instance.GetPlaneLocalPosition());
		if (distance <= 2)
		{
			return true;
		}
		return false;
	}

	private void ServicesPoints_onHideServicePoint(ServicesPointType _type)
	{
		if (type == _type)
		{
			gameObject.SetActive(false);
		}
		else
		{
			return;
		}
	}

	private void ServicesPoints_onActivateServicePoint(ServicesPointType _type)
	{
		// Select-mission and take-off points show on a type match alone, while mission-complete
		// points also need this airport to be the destination.
		if (_type == ServicesPointType.SelectMission || _type == ServicesPointType.TakeOff)
		{
			if (type == _type)
			{
				gameObject.SetActive(true);
			}
		}
		else
		{
			if (_type == ServicesPointType.MissionComplete && type == _type)
			{
                if (GameStatus.GetDestinationAirport() == currentAirport)
                {
					gameObject.SetActive(true);
				}
			}
		}
	}

	private void OnDestroy()
	{
		onActivateServicePoint -= ServicesPoints_onActivateServicePoint;
		onHideServicePoint -= ServicesPoints_onHideServicePoint;
		onRefreshServicePoint -= InitializePoint;
	}
}

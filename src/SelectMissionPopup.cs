/*
 * Builds the list of flight jobs from the current airport and starts the one the player taps. On
 * an open with an empty GameStatus.missionInfo, Start loads the airport list from Resources and
 * keeps every other airport within a range that grows with XP level. It then trims that list at
 * random down to a cap set by XP level and fills the scroll view; later opens only rebuild the
 * view from the stored list. Tapping a job saves it with a random passenger count and time offset,
 * sets XP, weather and service points, and may arm a damage event. DestroyPopup then opens a
 * tutorial popup or starts the take-off sequence.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SelectMissionPopup : GenericPopup
{
    private AirportProperties airportProperties;
    private AirportSettings currentAirport;

    [SerializeField] private RectTransform missionHolder;
    [SerializeField] private GameObject missionElement;
    [SerializeField] private Text jobsText;

    [SerializeField] private GameObject closeButton;

    /// <summary>
    /// Start replaces this cap by XP level: up to 10 gives 4 jobs, 11 to 20 gives 8, above 20 gives
    /// 12.
    /// </summary>
    private int maxNumberOfMission = 4;

    /// <summary>
    /// Job range in the units CalculateDistance returns is minRange plus rangePerLevel per XP
    /// level, so level 3 reaches 4500 + 500 * 3 = 6000.
    /// </summary>
    private float minRange = 4500;
    private float rangePerLevel = 500;


	public override void Start ()
    {
        base.Start();

        // The close button is hidden only on the first open, because the flag is marked seen at
        // once and later opens show it.
        if (GameStatus.CanShow(ShowOneTime.CloseButtonSelectmission))
        {
            GameStatus.MarkAsSeen(ShowOneTime.CloseButtonSelectmission);
            closeButton.SetActive(false);
        }

        if (GameStatus.GetUserXPLevel <= 10)
        {
            maxNumberOfMission = 4;
        }
        else if (GameStatus.GetUserXPLevel > 10 && GameStatus.GetUserXPLevel <= 20)
        {
            maxNumberOfMission = 8;
        }
        else if (GameStatus.GetUserXPLevel > 20)
        {
            maxNumberOfMission = 12;
        }

        jobsText.text = TextLoaderManager.GetText(TextIds.Jobs.ToString());

        //Calculate all possible destinations
        if (GameStatus.missionInfo.Count < 1)
        {
            // Jobs are generated only while the stored list is empty, so reopening the popup shows
            // the same jobs.
            airportProperties = Resources.Load<AirportProperties>("AirportsProperties");
            currentAirport = airportProperties.airportList.First(cond => cond.airportName == GameStatus.GetCurrentAirport());
            CalcuteDistances();
        }
        else
        {
            PopulateMissionList();
        }
	}

    private void PopulateMissionList()
    {
        // Old clones are removed before one clone of missionElement is made per stored job.
        // ClearMissions destroys only active children of missionHolder, so an inactive template
        // there survives.
        ClearMissions();
        SetScroolRectDimmension();


        
        for (int i = 0; i < GameStatus.missionInfo.Count; i++)
        {
            GameObject temporaryHolder = Instantiate(missionElement);
            // Passing false for worldPositionStays keeps the clone's layout values relative to its
            // new parent instead of preserving its world position.
            temporaryHolder.transform.SetParent(missionElement.transform.parent, false);
            temporaryHolder.SetActive(true);

            temporaryHolder.GetComponent<MissionProperties>().Initialize(GameStatus.missionInfo[i]);
        }
    }

    private void SetScroolRectDimmension()
    {
        float elementSize = missionElement.GetComponent<RectTransform>().rect.width;
        float spacingSize = missionHolder.GetComponent<HorizontalLayoutGroup>().spacing;

        // Content width is twice the left padding, plus one element width per job, plus spacing
        // between jobs. For example, padding 20, width 200, spacing 10 and 4 jobs give 40 + 800 +
        // 30 = 870.
        float scrollSize = missionHolder.GetComponent<HorizontalLayoutGroup>().padding.left *2 + elementSize * GameStatus.missionInfo.Count +
                            spacingSize * (GameStatus.missionInfo.Count - 1);

        // The width is added to the current sizeDelta.x rather than replacing it.
        missionHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(missionHolder.GetComponent<RectTransform>().sizeDelta.x + scrollSize, missionHolder.GetComponent<RectTransform>().sizeDelta.y);

    }


    private void ClearMissions()
    {
        // Unity's Destroy takes effect at the end of the frame, so children keep their indices
        // during this loop and none are skipped.
        for (int i = 0; i < missionHolder.childCount; i++)
        {
            if (missionHolder.GetChild(i).gameObject.activeSelf)
            {
                Destroy(missionHolder.GetChild(i).gameObject);
            }
        }
    }

    private void CalcuteDistances()
    {
        float tempRangeFirstJob = 0;

        // While the TutorialSkipTime flag is still unseen, jobs are limited to 1500 regardless of
        // level.
        if (GameStatus.CanShow(ShowOneTime.TutorialSkipTime))
        {
            tempRangeFirstJob = 1500;
        }
        else
        {
            tempRangeFirstJob = minRange + rangePerLevel * GameStatus.GetUserXPLevel;
        }
        
        for (int i = 0; i < airportProperties.airportList.Count; i++)
        {
            MissionInfo tempMission = new MissionInfo();

            // The current airport is skipped. Each other airport name must match an AirportsEnum
            // member, or Enum.Parse throws.
            if (airportProperties.airportList[i].airportName != currentAirport.airportName)
            {
                tempMission.distance = CalculateDistance(airportProperties.airportList[i]);
                if (tempMission.distance <= tempRangeFirstJob)
                {
                    AirportsEnum missionLocation = (AirportsEnum)Enum.Parse(typeof(AirportsEnum), airportProperties.airportList[i].airportName);
                    tempMission.airportName = missionLocation;
					// The prize depends on both the distance and the selected plane.
					tempMission.prize = PrizeManager.GetPrize (tempMission.distance, GameStatus.SelectedPlane);

                    GameStatus.missionInfo.Add(tempMission);
                }
            }
        }
        TrimMissionList();
        PopulateMissionList();
    }


    private float CalculateDistance(AirportSettings airport)
    {
        float finalDistance = 0;
        // The destination position is taken relative to the current airport's tile indices. The
        // straight-line distance is scaled by EarthDistance's coefficient for both tiles and
        // latitudes, then divided by 1000.
        Vector3 destinationAirportPosition = airport.GetDistance(currentAirport.tileIIndex, currentAirport.tileJIndex);
        finalDistance = Vector3.Distance(currentAirport.airportLocalPosition, destinationAirportPosition) *
                        EarthDistance.GetEarthCoefficient(currentAirport.tileJIndex, currentAirport.airportLatitude, airport.tileJIndex, airport.airportLatitude);
        return finalDistance / 1000;
    }

    private void TrimMissionList()
    {
        while (GameStatus.missionInfo.Count > maxNumberOfMission)
        {
            // Random removal keeps a random subset rather than the nearest jobs; a list already
            // within the cap is left as is.
            GameStatus.missionInfo.RemoveAt(UnityEngine.Random.Range(0, GameStatus.missionInfo.Count));
        }
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            ClosePopup();
        }

        // Job buttons are matched by name containment, and each one carries a MissionProperties
        // holding its job.
        if (button.name.Contains("AirportButton"))
        {
            MissionInfo tempMissionInformation = button.transform.GetComponent<MissionProperties>().GetMissionInfo();
            GameStatus.CheckpointInformation.selectMissionAirport = GameStatus.GetCurrentAirport();

            // Integer Random.Range excludes its upper bound, so this gives 2 to 100 passengers and
            // a time of 0 to 180.
            int tempPeople = UnityEngine.Random.Range(2, 101);
            int tempTime = UnityEngine.Random.Range(0, 180 + 1);

            // Range(0, 2) yields 0 or 1, and (x - 0.5) * 2 turns that into -1 or 1, giving the
            // time a random sign. For example, 1 with 90 gives 90, and 0 with 90 gives -90.
            GameStatus.SaveMission(true, tempMissionInformation.airportName, tempMissionInformation.prize, (int)tempMissionInformation.distance, tempPeople, (int)((UnityEngine.Random.Range(0, 2) - 0.5f)*2 * tempTime));

            // Both XP values are a tenth of the distance, truncated, so 1234.5 gives 123.
            Singleton<XPManager>.Instance.BonusXP = (int)(tempMissionInformation.distance / 10);
            Singleton<XPManager>.Instance.MissionXP = (int)(tempMissionInformation.distance / 10);

            Singleton<LevelManager>.Instance.controlTower.UpdateRequired(Singleton<LevelManager>.Instance.radarManager, GameStatus.GetPathToDestination());
            Singleton<LevelManager>.Instance.ResetTraveledDistance();
            // Values are 0 to 2: a 2 sets weather, about one time in three, and 0 or 1 sets fog.
            int weatherRandomNum = UnityEngine.Random.Range(0, 3);

            if (weatherRandomNum == 2)
            {
                Singleton<LevelManager>.Instance.SetWeatherOnDestinationAirport();
            }
            else
            {
                Singleton<LevelManager>.Instance.SetFogOnDestinationAirport();
            }

            GameStatus.SaveGameStatus();

            ClosePopup();
            ServicesPoints.TriggerHideServicePointEvent(ServicesPointType.SelectMission);
            ServicesPoints.TriggerActivateServicePointEvent(ServicesPointType.MissionComplete);
            ServicesPoints.TriggerActivateServicePointEvent(ServicesPointType.TakeOff);
            ServicesPoints.TriggerRefreshServicePointEvent();

            Singleton<LevelManager>.Instance.ResetPlayerPosition();
            // After more than four jobs done there is a fire chance: one in three before the first
            // fire, one in ten after. A roll of 1 sets possibleDamage and records FirstTimeFire.
            if (GameStatus.JobsDone > 4)
            {
                int random;                
                if (!GameStatus.FirstTimeFire)
                {                    
                    random = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    random = UnityEngine.Random.Range(0, 10);
                }
                if (random == 1)
                {
                    Singleton<LevelManager>.Instance.possibleDamage = true;
                    GameStatus.FirstTimeFire = true;
                }
                    
            }
            

        }
    }

    public override void DestroyPopup()
    {
        base.DestroyPopup();

        // On the first close, the take-off tutorial opens instead of the take-off sequence.
        // Otherwise the seat belt, blinking and sounds start only when a mission is active.
        if (GameStatus.CanShow(ShowOneTime.TutorialGotoTakeOff))
        {
            Debug.Log("TutorialGotoTakeOff");
            AssetsLoader.Load(PopupNames.TutorialGotoTakeOff.ToString(), parent);
            GameStatus.MarkAsSeen(ShowOneTime.TutorialGotoTakeOff);
        }

        else
        {
            if (GameStatus.ActiveMission)
            {
                Singleton<LevelManager>.Instance.PutYourSeatBelt();
                Singleton<LevelManager>.Instance.inGameInterface.StartBlinking(ClippingType.SeatBeltBlinking);
                
                Singleton<LevelManager>.Instance.StartTakeOffSounds();
            }
            
        }

        
    }
    
}

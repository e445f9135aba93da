/*
 * Holds the player's progress (money, XP, owned planes, mission state and one-time flags) and
 * stores it as a JSON string of its serialized fields in PlayerPrefs. Construction first sets the
 * new-game values, then overlays the stored JSON, or writes the fresh state when nothing is
 * stored. In the mission flow, SetCurrentAirport and SaveMission clear the offered jobs, and
 * CompleteMission pays the prize and XP and moves the player to the destination. Setters and most
 * methods change memory only. The state reaches PlayerPrefs when SaveGameStatus is called, as
 * CompleteMission and ClearProgress do.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's game, saved as JSON under the PlayerPrefs key "GameStatus".
/// </summary>
[Serializable]
public class GameStatusTracker
{
    /// <summary>
    /// With another key, an existing save would not be found and the constructor would start and
    /// store a new game.
    /// </summary>
    private const string SaveKey = "GameStatus";

    /// <summary>
    /// CompleteMission adds each prize to both totalDollars and allTimeDollars.
    /// </summary>
    [SerializeField] private int totalDollars;
    [SerializeField] private int totalCoins;
    [SerializeField] private int allTimeDollars;
    [SerializeField] private int allTimeCoins;
    [SerializeField] private int totalXP;
    /// <summary>
    /// Lookups match by plane name and take the first match.
    /// </summary>
    [SerializeField] private List<MyPlane> myPlanes;
    [SerializeField] private PlaneName selectedPlane;
    [SerializeField] private string currentAirport;
    /// <summary>
    /// Held as an AirportsEnum name, because CompleteMission turns it back into the enum with
    /// Enum.Parse.
    /// </summary>
    [SerializeField] private string destinationAirport;
    [SerializeField] private bool activeMission;
    [SerializeField] private int missionPrize;
    [SerializeField] private int missionDistance;
    [SerializeField] private int missionPassengers;
    [SerializeField] private int missionTime;
    [SerializeField] private CheckpointInformation checkpointInformation;
    [SerializeField] private int jobsDone;
    [SerializeField] private int missionCompleted;
    [SerializeField] private int currentClaimedPrizes;
    [SerializeField] private int crossPromo;
    [SerializeField] private bool adsFree;
    [SerializeField] private bool subscription;
    [SerializeField] private bool shareOnFacebook;
    [SerializeField] private bool timerStarted;
    [SerializeField] private bool firstTimeFire;
    [SerializeField] private int planeDamage;
    [SerializeField] private int newPlaneShow;
    [SerializeField] private NewPlaneEntry[] newPlaneName;
    [SerializeField] private int numberOfGameEntriesToShowSpecialOffer;
    [SerializeField] private string playerName;
    /// <summary>
    /// MarkAsSeen and AddFreeCoinsCategory keep each value at most once in these two lists.
    /// </summary>
    [SerializeField] private List<ShowOneTime> seenOneTime;
    [SerializeField] private List<FreeCoinsCategory> freeCoinsGiven;

    /// <summary>
    /// Jobs offered at the current airport; kept until one is chosen or the airport changes.
    /// </summary>
    public List<MissionInfo> missionInfo;
    /// <summary>
    /// An interstitial is shown every interstitialFrequency-th time showInterstitialNumber grows.
    /// </summary>
    public int interstitialFrequency;
    public int showInterstitialNumber;
    /// <summary>
    /// JsonUtility skips NonSerialized fields, so these two are never saved. After construction
    /// currentLoadingOption is NewGame and saveLoadCloudOperation holds its enum's first value,
    /// Save.
    /// </summary>
    [NonSerialized] public LoadGameOptions currentLoadingOption;
    [NonSerialized] public Operation saveLoadCloudOperation;

    /// <summary>
    /// The save is read over the new-game values, so a value missing from it keeps its new-game one.
    /// </summary>
    public GameStatusTracker()
    {
        NewGame();
        if (PlayerPrefs.HasKey(SaveKey))
        {
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(SaveKey), this);
        }
        else
        {
            // A first run writes the new-game state at once, so the key exists from then on.
            SaveGameStatus();
        }
    }

    /// <summary>
    /// The new-game state, the one place where its values are set.
    /// </summary>
    private void NewGame()
    {
        totalDollars = 100000;
        totalCoins = 10;
        allTimeDollars = 0;
        allTimeCoins = 0;
        totalXP = 0;
        selectedPlane = PlaneName.Bombardier;
        // The starting plane gets a visual with no extra colours, four opaque black colours and
        // four empty strings.
        myPlanes = new List<MyPlane> { new MyPlane(selectedPlane, new UpgradeVisual(new List<CustomColor>(),
            new CustomColor(0, 0, 0, 1), new CustomColor(0, 0, 0, 1), new CustomColor(0, 0, 0, 1), new CustomColor(0, 0, 0, 1),
            string.Empty, string.Empty, string.Empty, string.Empty)) };
        // The first airport in the asset list is the start. A missing asset or an empty list
        // throws here, during construction.
        currentAirport = Resources.Load<AirportProperties>("AirportsProperties").airportList[0].airportName;
        destinationAirport = string.Empty;
        activeMission = false;
        missionPrize = 0;
        missionDistance = 0;
        missionPassengers = 0;
        missionTime = 0;
        checkpointInformation = new CheckpointInformation();
        jobsDone = 0;
        missionCompleted = 0;
        currentClaimedPrizes = 0;
        crossPromo = 0;
        adsFree = false;
        subscription = false;
        shareOnFacebook = false;
        timerStarted = false;
        firstTimeFire = false;
        planeDamage = 0;
        newPlaneShow = 0;
        // Every new game lists B2Bomber and BoeingB52Stratofortress as the new-plane entries.
        newPlaneName = new NewPlaneEntry[] { new NewPlaneEntry { name = PlaneName.B2Bomber }, new NewPlaneEntry { name = PlaneName.BoeingB52Stratofortress } };
        numberOfGameEntriesToShowSpecialOffer = 0;
        playerName = string.Empty;
        seenOneTime = new List<ShowOneTime>();
        freeCoinsGiven = new List<FreeCoinsCategory>();
        missionInfo = new List<MissionInfo>();
        interstitialFrequency = 3;
        showInterstitialNumber = 0;
        currentLoadingOption = LoadGameOptions.NewGame;
    }

    public int TotalDollars { get { return totalDollars; } set { totalDollars = value; } }
    public int TotalCoins { get { return totalCoins; } set { totalCoins = value; } }
    public int AllTimeDollars { get { return allTimeDollars; } set { allTimeDollars = value; } }
    public int AllTimeCoins { get { return allTimeCoins; } set { allTimeCoins = value; } }
    public int TotalXP { get { return totalXP; } set { totalXP = value; } }
    /// <summary>
    /// The level is computed from totalXP on each read and is never stored.
    /// </summary>
    public int GetUserXPLevel { get { return XPManager.GetLevel(totalXP); } }
    public PlaneName SelectedPlane { get { return selectedPlane; } set { selectedPlane = value; } }
    public bool ActiveMission { get { return activeMission; } set { activeMission = value; } }
    public CheckpointInformation CheckpointInformation { get { return checkpointInformation; } set { checkpointInformation = value; } }
    public int JobsDone { get { return jobsDone; } set { jobsDone = value; } }
    public int MissionCompleted { get { return missionCompleted; } set { missionCompleted = value; } }
    public int CurrentClaimedPrizes { get { return currentClaimedPrizes; } set { currentClaimedPrizes = value; } }
    public int CrossPromo { get { return crossPromo; } set { crossPromo = value; } }
    public bool AdsFree { get { return adsFree; } set { adsFree = value; } }
    public bool Subscription { get { return subscription; } set { subscription = value; } }
    public bool ShareOnFacebook { get { return shareOnFacebook; } set { shareOnFacebook = value; } }
    public bool TimerStarted { get { return timerStarted; } set { timerStarted = value; } }
    public bool FirstTimeFire { get { return firstTimeFire; } set { firstTimeFire = value; } }
    /// <summary>
    /// Engine fire after damage: 0 none, -1 left, 1 right.
    /// </summary>
    public int PlaneDamage { get { return planeDamage; } set { planeDamage = value; } }
    public int NewPlaneShow { get { return newPlaneShow; } set { newPlaneShow = value; } }
    public NewPlaneEntry[] NewPlaneName { get { return newPlaneName; } set { newPlaneName = value; } }
    public int NumberOfGameEntriesToShowSpecialOffer { get { return numberOfGameEntriesToShowSpecialOffer; } set { numberOfGameEntriesToShowSpecialOffer = value; } }
    public string PlayerName { get { return playerName; } set { playerName = value; } }

    /// <summary>
    /// Writes the whole state to PlayerPrefs; flush also writes PlayerPrefs to disk at once.
    /// </summary>
    public void SaveGameStatus(bool flush = true)
    {
        // The JSON holds the SerializeField private fields and the public ones, missionInfo and
        // the interstitial counters included.
        PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(this));
        if (flush)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Back to the new-game state, saved.
    /// </summary>
    public void ClearProgress()
    {
        // NewGame assigns new lists, arrays and a new CheckpointInformation, so references handed
        // out earlier keep pointing at the old data.
        NewGame();
        SaveGameStatus();
    }

    public string GetCurrentAirport()
    {
        return currentAirport;
    }

    public string GetDestinationAirport()
    {
        return destinationAirport;
    }

    /// <summary>
    /// A new airport drops the jobs offered at the old one.
    /// </summary>
    public void SetCurrentAirport(AirportsEnum airport)
    {
        // Setting the airport the player is already at keeps the offered jobs.
        if (currentAirport != airport.ToString())
        {
            currentAirport = airport.ToString();
            missionInfo.Clear();
        }
    }

    /// <summary>
    /// Stores the chosen job; the offered list is used up.
    /// </summary>
    public void SaveMission(bool active, AirportsEnum airport, int prize, int distance, int passengers, int time)
    {
        activeMission = active;
        destinationAirport = airport.ToString();
        missionPrize = prize;
        missionDistance = distance;
        missionPassengers = passengers;
        missionTime = time;
        missionInfo.Clear();
    }

    /// <summary>
    /// Pays and ends the active mission; its destination becomes the current airport.
    /// </summary>
    public void CompleteMission()
    {
        // Without an active mission nothing is paid or saved, so a second call after completion
        // pays nothing.
        if (!activeMission)
        {
            return;
        }
        // With a prize of 5000 on a new game, totalDollars goes from 100000 to 105000 and
        // allTimeDollars from 0 to 5000.
        totalDollars += missionPrize;
        allTimeDollars += missionPrize;
        XPManager xpManager = Singleton<XPManager>.Instance;
        // The XP manager's two counters are added and then zeroed, so the next mission starts from
        // nothing. For example, MissionXP 300 and BonusXP 50 add 350.
        totalXP += xpManager.MissionXP + xpManager.BonusXP;
        xpManager.MissionXP = 0;
        xpManager.BonusXP = 0;
        activeMission = false;
        jobsDone++;
        missionCompleted++;
        // Enum.Parse throws on a string that is not an AirportsEnum name, such as the empty
        // new-game value. When the destination differs from the current airport, missionInfo is
        // cleared again through SetCurrentAirport.
        SetCurrentAirport((AirportsEnum)Enum.Parse(typeof(AirportsEnum), destinationAirport));
        SaveGameStatus();
    }

    public PathToDestination GetPathToDestination()
    {
        // The path starts where the mission was chosen, not at currentAirport. On a new game
        // selectMissionAirport has never been set, so it is null.
        return new PathToDestination(checkpointInformation.selectMissionAirport, destinationAirport);
    }

    public bool OwnedPlane(PlaneName plane)
    {
        return myPlanes.Exists(p => p.name == plane);
    }

    public int GetMyOwnedPlaneNumber()
    {
        // The count includes any duplicate entries that BuyPlane has added.
        return myPlanes.Count;
    }

    public void BuyPlane(MyPlane plane)
    {
        // Nothing checks ownership, so a plane already owned is appended again and Find still
        // returns the first entry.
        myPlanes.Add(plane);
    }

    /// <summary>
    /// The look of an owned plane, null for a plane not owned.
    /// </summary>
    public UpgradeVisual GetMyPlaneVisualUpgrade(PlaneName plane)
    {
        MyPlane owned = myPlanes.Find(p => p.name == plane);
        return owned != null ? owned.upgradeVisual : null;
    }

    /// <summary>
    /// Sets the look of the selected plane.
    /// </summary>
    public void SetMyPlaneVisualUpgrade(UpgradeVisual upgradeVisual)
    {
        // Only the selected plane changes. If that plane is not owned, the call does nothing.
        MyPlane owned = myPlanes.Find(p => p.name == selectedPlane);
        if (owned != null)
        {
            owned.upgradeVisual = upgradeVisual;
        }
    }

    public bool CanShow(ShowOneTime what)
    {
        return !seenOneTime.Contains(what);
    }

    public void MarkAsSeen(ShowOneTime what)
    {
        // The check keeps each value once, so marking the same value again changes nothing.
        if (!seenOneTime.Contains(what))
        {
            seenOneTime.Add(what);
        }
    }

    public bool FreeCoinsWasGived(FreeCoinsCategory category)
    {
        return freeCoinsGiven.Contains(category);
    }

    public void AddFreeCoinsCategory(FreeCoinsCategory category)
    {
        // Adding a category already given leaves the list unchanged, so FreeCoinsWasGived stays
        // true for it.
        if (!freeCoinsGiven.Contains(category))
        {
            freeCoinsGiven.Add(category);
        }
    }
}

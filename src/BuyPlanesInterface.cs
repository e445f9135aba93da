/*
 * Runs the plane shop screen. It lists the planes from PlanesCharacteristics in ascending price
 * order and lets the player step through them with the arrow buttons. For each plane it shows stat
 * rings, prices and the buttons that fit its ownership, subscription and share state. Awake builds
 * the sorted list, starts at GameStatus.SelectedPlane, and resumes or starts a 30-minute
 * buy-all-planes countdown stored under the key "BuyAllPlanes_Time". Buying deducts
 * GameStatus.TotalDollars or TotalCoins, records the shown plane's visual through
 * SetupPlaneToAddInSave, then selects the plane and reloads the garage. Event subscriptions added
 * here are removed in PopupWasClosed and OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyPlanesInterface : GenericInterfaceController
{
    /// <summary>
    /// RefreshPlayerStats fills coinsTopBarText from GameStatus.TotalDollars and creditsTopBarText
    /// from GameStatus.TotalCoins.
    /// </summary>
    [SerializeField]
    Text coinsTopBarText = null;
    [SerializeField]
    Text creditsTopBarText = null;
    [SerializeField]
    Text xpTopBarText = null;
    [SerializeField]
    Text priceCoinsText = null;
    [SerializeField]
    Text priceCreditsText = null;
    [SerializeField]
    Text selectText = null;
    [SerializeField]
    Text shareText = null;
    [SerializeField]
    Text getMoneyText = null;
    /// <summary>
    /// PerformClickActions matches clicks by the GameObject name, so the scene names of these
    /// buttons must stay equal to its literal strings.
    /// </summary>
    [SerializeField]
    MyButton buyCoinsPlaneButton = null;
    [SerializeField]
    MyButton buyCreditsPlaneButton = null;
    [SerializeField]
    MyButton selectPlaneButton = null;
    [SerializeField]
    MyButton shareButton = null;
    [SerializeField]
    MyButton subscribeButton = null;
    [SerializeField]
    GameObject comingSoonHolder = null;
    [SerializeField]
    Text comingSoonText = null;
    [SerializeField]
    Image newPlaneImage = null;

    [SerializeField]
    GameObject statsHolder = null;
    /// <summary>
    /// One UI row per stat. RefreshPlaneInfo writes the value, unit and ring fill into it.
    /// </summary>
    [SerializeField]
    PlaneCharasteristic topSpeedChar = new PlaneCharasteristic();
    [SerializeField]
    PlaneCharasteristic rangeChar = new PlaneCharasteristic();
    [SerializeField]
    PlaneCharasteristic weightChar = new PlaneCharasteristic();
    [SerializeField]
    PlaneCharasteristic seatsChar = new PlaneCharasteristic();

    [SerializeField]
    GameObject allPlanesTimerHolder = null;
    [SerializeField]
    Text timerText = null;

    /// <summary>
    /// Ring denominators: each ring shows the plane's value divided by this maximum, so 300 seats
    /// over 600 fills half the ring.
    /// </summary>
    float topSpeedMax = 2500;
    float rangeMax = 18000000;
    float weightMax = 300;
    float seatsMax = 600;
    /// <summary>
    /// The price is paid in TotalDollars, and the price divided by this is the TotalCoins price, so
    /// 50,000 costs 500 coins.
    /// </summary>
    float coinsToCreditsConverter = 100;

    /// <summary>
    /// The entry for currentPlane. BuyPlane reads its price, so RefreshPlaneInfo must run after
    /// every change of currentPlane.
    /// </summary>
    PlaneCharacteristic planeCharacteristic;
    PlaneName currentPlane;
    /// <summary>
    /// Count of PlaneName enum values. NextPlane wraps intCurrentPlane within 0 to planeNumber - 1.
    /// </summary>
    int planeNumber;
    /// <summary>
    /// Index of currentPlane in allPlanes, moved by NextPlane.
    /// </summary>
    int intCurrentPlane;
    List<PlaneName> allPlanes;

    /// <summary>
    /// The last plane instantiated in the garage. SetupPlaneToAddInSave reads its materials and
    /// texts, so it must be the visual of currentPlane when a purchase is saved.
    /// </summary>
    PlaneVisuals planeVisual;

    /// <summary>
    /// Set false for one second after each arrow press, so further arrow clicks are ignored until
    /// EnableClick runs.
    /// </summary>
    bool canClick = true;

    /// <summary>
    /// Written by RefreshPlaneInfo and read by RefreshButtons.
    /// </summary>
    bool planeForSubscription = false;

    TimeSpan timeForBuyPlane = new TimeSpan(0, 30, 0);
    public delegate void BuyAllPlanesTimerDone();
    /// <summary>
    /// The event is static, so it holds a reference to every subscribed instance. OnDestroy must
    /// remove BuyAllPlanesExpired, or the event keeps calling into a destroyed screen.
    /// </summary>
    public static event BuyAllPlanesTimerDone onBuyAllPlanesTimerDone;
    internal TimeManager buyAllPlanesTimeManager;
    /// <summary>
    /// The null check skips raising when no instance is subscribed.
    /// </summary>
    public static void TriggerBuyAllPlanesTimerDone()
    {
        if (onBuyAllPlanesTimerDone != null)
            onBuyAllPlanesTimerDone();
    }

    /// <summary>
    /// Serializable so the rows can be assigned in the inspector. RefreshPlaneInfo never writes the
    /// seats row's valueUnitText.
    /// </summary>
    [Serializable]
    public struct PlaneCharasteristic
    {
        public Text titleText;
        public Text valueText;
        public Text valueUnitText;
        public Image circleImage;
    }

    /// <summary>
    /// The order of calls matters. SortPlaneCharacteristics must build allPlanes before GetIndex
    /// reads it. RefreshPlaneInfo must set planeForSubscription before RefreshButtons reads it. The
    /// SetActive calls below only set defaults, which RefreshButtons then overrides.
    /// </summary>
    public override void Awake()
    {
        SortPlaneCharacteristics();
        base.Awake();
        newPlaneImage.gameObject.SetActive(false);
        RefreshPlayerStats();
        planeNumber = Enum.GetValues(typeof(PlaneName)).Length;
        Debug.Log(GameStatus.SelectedPlane);
        currentPlane = GameStatus.SelectedPlane;
        // If the selected plane is missing from allPlanes, GetIndex returns 0, so arrows step from
        // the cheapest plane while currentPlane still names the selected one.
        intCurrentPlane = GetIndex(currentPlane);

        topSpeedChar.titleText.text = TextLoaderManager.GetText(TextIds.TopSpeed.ToString(), true);
        rangeChar.titleText.text = TextLoaderManager.GetText(TextIds.Range.ToString(), true);
        weightChar.titleText.text = TextLoaderManager.GetText(TextIds.Weight.ToString(), true);
        seatsChar.titleText.text = TextLoaderManager.GetText(TextIds.Seats.ToString(), true);
        selectText.text = TextLoaderManager.GetText(TextIds.Select.ToString(), true);
        shareText.text = TextLoaderManager.GetText(TextIds.Share.ToString(), true);
        getMoneyText.text = TextLoaderManager.GetText(TextIds.GetMoney.ToString(), true);

        RefreshPlaneInfo();

        buyCoinsPlaneButton.gameObject.SetActive(false);
        buyCreditsPlaneButton.gameObject.SetActive(false);

        selectPlaneButton.gameObject.SetActive(true);
        shareButton.gameObject.SetActive(false);

        comingSoonHolder.SetActive(false);
        subscribeButton.gameObject.SetActive(false);

        RefreshButtons();

        onBuyAllPlanesTimerDone += BuyAllPlanesExpired;

        CheckTimeBuyAllPlanes();
    }

    void BuyAllPlanesExpired()
    {
        timerText.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// If the save already holds the timer, it resumes: the label is polled every 0.3 seconds and
    /// InitWriteInSave is called. Otherwise it calls TimeExipre and, 0.1 seconds later, RenewTimer
    /// decides whether a fresh countdown starts.
    /// </summary>
    void CheckTimeBuyAllPlanes()
    {
        buyAllPlanesTimeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager("BuyAllPlanes_Time", timeForBuyPlane, BuyAllPlanesTimeExpired, false);
        if (buyAllPlanesTimeManager.CheckIfExistInSave())
        {
            InvokeRepeating("UpdateBuyAllPlanesTime", 0, 0.3f);
            buyAllPlanesTimeManager.InitWriteInSave();
        }
        else
        {
            buyAllPlanesTimeManager.TimeExipre();
            Invoke("RenewTimer", 0.1f);
        }
    }

    /// <summary>
    /// Callback handed to the time manager. The string argument is ignored, and the call is
    /// forwarded to the static event so every subscribed instance hides its countdown.
    /// </summary>
    void BuyAllPlanesTimeExpired(string arg0)
    {
        TriggerBuyAllPlanesTimerDone();
    }

    /// <summary>
    /// Called by name through InvokeRepeating until CancelInvoke in OnDestroy. Renaming the method
    /// breaks that string reference without a compile error.
    /// </summary>
    void UpdateBuyAllPlanesTime()
    {
        timerText.text = buyAllPlanesTimeManager.GetRemainingTime();
    }

    /// <summary>
    /// A fresh countdown starts only while GameStatus.TimerStarted is false, and it then sets the
    /// flag. While the flag stays true, later screens hide the countdown instead.
    /// </summary>
    void RenewTimer()
    {
        if (!GameStatus.TimerStarted)
        {
            buyAllPlanesTimeManager = GameManager.Instance.TimeManagerWrapper.CreateNewTimeManager("BuyAllPlanes_Time", timeForBuyPlane, BuyAllPlanesTimeExpired, true);
            InvokeRepeating("UpdateBuyAllPlanesTime", 0, 0.3f);
            GameStatus.TimerStarted = true;
        }
        else
            BuyAllPlanesExpired();
    }

    /// <summary>
    /// OrderBy is stable, so planes with equal prices keep their list order. For example, prices
    /// 300, 100 and 200 give the order 100, 200, 300. Only names are kept, and arrow navigation
    /// follows this order.
    /// </summary>
    void SortPlaneCharacteristics()
    {
        List<PlaneCharacteristic> sortedPlanes = PlanesCharacteristics.planesCharacteristics;
        sortedPlanes = sortedPlanes.OrderBy(cond => cond.price).ToList();
        allPlanes = new List<PlaneName>();
        for (int i = 0; i < sortedPlanes.Count; i++)
        {
            allPlanes.Add(sortedPlanes[i].planeName);
        }
    }

    /// <summary>
    /// Linear search. A plane that is not found returns 0, which cannot be told apart from the
    /// cheapest plane.
    /// </summary>
    public int GetIndex(PlaneName plane)
    {
        for(int i = 0; i < allPlanes.Count; i++)
        {
            if (allPlanes[i] == plane)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Subscribed to GarageInterface.onMoneyChanged only while a shop popup opened from this screen
    /// is open.
    /// </summary>
    private void BuyPlanesInterface_onMoneyChanged()
    {
        RefreshPlayerStats();
    }

    void RefreshPlayerStats()
    {
        RefreshTotalCoins();
        RefreshTotalCredits();
        RefreshXP();
    }

    /// <summary>
    /// "N0" adds group separators and drops decimals, so 1234567 becomes "1,234,567" under an
    /// English culture.
    /// </summary>
    void RefreshTotalCoins()
    {
        coinsTopBarText.text = GameStatus.TotalDollars.ToString("N0");
    }

    void RefreshTotalCredits()
    {
        creditsTopBarText.text = GameStatus.TotalCoins.ToString("N0");
    }

    void RefreshXP()
    {
        xpTopBarText.text = GeneralFunctions.ColoredText("XP ", new Color32(0, 171, 235, 255)) + GameStatus.TotalXP.ToString("N0");
    }

    /// <summary>
    /// First throws InvalidOperationException if currentPlane has no entry. Each ring divides the
    /// converted value by the converted maximum, and Unity clamps fillAmount to 0..1.
    /// </summary>
    void RefreshPlaneInfo()
    {
        planeCharacteristic = PlanesCharacteristics.planesCharacteristics.First(cond => cond.planeName == currentPlane);
        topSpeedChar.valueText.text = GeneralFunctions.GetSpeed(planeCharacteristic.topSpeed).ToString("N0");
        topSpeedChar.valueUnitText.text = GeneralFunctions.GetSpeedUnit();
        topSpeedChar.circleImage.fillAmount = (float)GeneralFunctions.GetSpeed(planeCharacteristic.topSpeed) / (float)GeneralFunctions.GetSpeed(topSpeedMax);

        // Only the text is divided by 1000. If GetDistance returns 9,000,000, the label reads
        // "9,000".
        rangeChar.valueText.text = (GeneralFunctions.GetDistance(planeCharacteristic.range) / 1000).ToString("N0");
        rangeChar.valueUnitText.text = GeneralFunctions.GetDistanceUnit();
        rangeChar.circleImage.fillAmount = (float)GeneralFunctions.GetDistance(planeCharacteristic.range) / (float)GeneralFunctions.GetDistance(rangeMax);

        weightChar.valueText.text = GeneralFunctions.GetWeight(planeCharacteristic.weight).ToString("N0");
        weightChar.valueUnitText.text = GeneralFunctions.GetWeightUnit();
        weightChar.circleImage.fillAmount = (float)GeneralFunctions.GetWeight(planeCharacteristic.weight) / (float)GeneralFunctions.GetWeight(weightMax);

        seatsChar.valueText.text = planeCharacteristic.seats.ToString("N0");
        seatsChar.circleImage.fillAmount = (float)planeCharacteristic.seats / seatsMax;

        priceCoinsText.text = planeCharacteristic.price.ToString("N0");
        // The coin price is shown rounded by "N0", while BuyPlane truncates it.
        priceCreditsText.text = (planeCharacteristic.price / coinsToCreditsConverter).ToString("N0");

        if (planeCharacteristic.forSubscription)
            planeForSubscription = true;
        else
            planeForSubscription = false;
    }

    /// <summary>
    /// The base handler runs first. Each if is checked separately against the clicked object's
    /// name.
    /// </summary>
    public override void PerformClickActions(GameObject button, int id)
    {
        base.PerformClickActions(button, id);

        if (button.name == "BuyAllPlanesButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);           
            AssetsLoader.Load(PopupNames.BuyAllPlanesPopup.ToString(), this);
        }

        if (button.name == "BackButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            // When the garage transition reaches its midpoint, the handler instantiates the
            // selected plane there.
            AssetsLoaderManager.onMiddleTransitionReached += AssetsLoaderManager_onMiddleTransitionReached;
            AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
        }

        if (button.name == "CreditsButton")
        {
            // Every click adds another handler, and PopupWasClosed removes one.
            GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
        }

        if (button.name == "CoinsButton")
        {
            GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
        }

        if (button.name == "MainMenuButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.TitleScreenInterface.ToString());
        }

        if (button.name == "ProgressButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.StatisticsPopup.ToString(), this);
        }

        if (button.name == "BuyCoinsPlaneButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            BuyPlane(true);
        }

        if (button.name == "BuyCreditsPlaneButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            BuyPlane(false);
        }

        if (button.name == "SelectPlaneButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            SelectPlane();
        }

        if (button.name == "ShareButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            FbFunctions.Instance.ShareOnFacebook(FacebookShareSuccess);
        }

        // Arrow clicks during the one-second lock are dropped without sound.
        if (button.name == "LeftArrowButton" && canClick)
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            NextPlane(-1);
        }

        if (button.name == "RightArrowButton" && canClick)
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            NextPlane(1);
        }

        if (button.name == "ShopButton")
        {
            GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
        }

        if (button.name == "SubscribeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.SubscriptionPopup.ToString(), this);
        }
    }

    /// <summary>
    /// It unsubscribes itself first, so it runs once per subscription. It instantiates
    /// GameStatus.SelectedPlane, the saved choice, not the plane being browsed.
    /// </summary>
    private void AssetsLoaderManager_onMiddleTransitionReached()
    {
        AssetsLoaderManager.onMiddleTransitionReached -= AssetsLoaderManager_onMiddleTransitionReached;
        
        planeVisual = GarageProperties.Instance.InstantiatePlane(GameStatus.SelectedPlane);
    }

    /// <summary>
    /// With subscription true, payment is skipped; SelectPlane uses this for unowned planes it may
    /// hand out. If funds are too low, the shop opens and the method returns before anything is
    /// saved.
    /// </summary>
    void BuyPlane(bool coins, bool subscription = false)
    {
        if (!subscription)
        {
            if (coins)
            {
                if (GameStatus.TotalDollars < planeCharacteristic.price)
                {
                    GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
                    AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
                    return;
                }
                GameStatus.TotalDollars = GameStatus.TotalDollars - planeCharacteristic.price;
            }
            else
            {
                // The int cast truncates, so a price of 12,345 costs 123 coins.
                if (GameStatus.TotalCoins < (int)(planeCharacteristic.price / coinsToCreditsConverter))
                {
                    GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
                    AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
                    return;
                }
                GameStatus.TotalCoins = GameStatus.TotalCoins - (int)(planeCharacteristic.price / coinsToCreditsConverter);
            }
        }

        if (newPlaneImage.gameObject.activeInHierarchy)
        {
            newPlaneImage.gameObject.SetActive(false);
        }

        // The plane must be saved before SelectPlane, which checks ownership and otherwise calls
        // BuyPlane again.
        SetupPlaneToAddInSave();
        SelectPlane();

        RefreshPlayerStats();

        // Buying the Antonov adds 10 to NumberOfGameEntriesToShowSpecialOffer and saves the
        // status.
        if(currentPlane == PlaneName.Antonov)
        {
            GameStatus.NumberOfGameEntriesToShowSpecialOffer = GameStatus.NumberOfGameEntriesToShowSpecialOffer + 10;
            GameStatus.SaveGameStatus();
        }
    }

    /// <summary>
    /// Builds the saved record from planeVisual. Each body material's "_Color" is copied, and all
    /// four text colors are opaque black. The wing texts must carry TextMeshPro components, and
    /// missing body or tail text objects are stored as empty strings.
    /// </summary>
    void SetupPlaneToAddInSave()
    {
        List<CustomColor> bodyColors = new List<CustomColor>();
        for (int i = 0; i < planeVisual.bodyColor.materials.Length; i++)
        {
            Color col = planeVisual.bodyColor.materials[i].GetColor("_Color");
            bodyColors.Add(new CustomColor(col.r, col.g, col.b, col.a));
        }

        Color textLeftColor = new Color(0, 0, 0, 1);
        Color textRightColor = new Color(0, 0, 0, 1);
        Color bodyTextColor = new Color(0, 0, 0, 1);
        Color tailTextColor = new Color(0, 0, 0, 1);
        string wingTextLeftText = planeVisual.leftWingText.GetComponent<TextMeshPro>().text;
        string wingTextRightText = planeVisual.rightWingText.GetComponent<TextMeshPro>().text;
        string bodyLeftText = string.Empty;
        string tailLeftText = string.Empty;
        if (planeVisual.bodyLeftText != null)
            bodyLeftText = planeVisual.bodyLeftText.GetComponent<TextMeshPro>().text;
        if (planeVisual.tailLeftText != null)
            tailLeftText = planeVisual.tailLeftText.GetComponent<TextMeshPro>().text;
        UpgradeVisual upgradeVisual = new UpgradeVisual(bodyColors, new CustomColor(textLeftColor.r, textLeftColor.g, textLeftColor.b, textLeftColor.a), new CustomColor(textRightColor.r, textRightColor.g, textRightColor.b, textRightColor.a),
            new CustomColor(tailTextColor.r, tailTextColor.g, tailTextColor.b, tailTextColor.a), new CustomColor(bodyTextColor.r, bodyTextColor.g, bodyTextColor.b, bodyTextColor.a), wingTextLeftText, wingTextRightText,
            bodyLeftText, tailLeftText);
        MyPlane myPlane = new MyPlane(currentPlane, upgradeVisual);
        GameStatus.BuyPlane(myPlane);
    }

    /// <summary>
    /// Achievements are checked before ownership. The first fires when the shown plane differs from
    /// the saved selection, the second when the owned count equals the PlaneName count. An unowned
    /// plane goes through BuyPlane(true, true), which calls back here; the recursion ends only once
    /// OwnedPlane reports the plane.
    /// </summary>
    void SelectPlane()
    {
        if(GameStatus.SelectedPlane != currentPlane)
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_trying_new_things);

        if (planeNumber == GameStatus.GetMyOwnedPlaneNumber())
            GameManager.Instance.AchievementsManager.SumbitAchievement(AchievementName.achievement_i_like_planes);

        if (!GameStatus.OwnedPlane(currentPlane))
        {
            Debug.Log("BUY PLANE");
            BuyPlane(true, true);
            return;
        }
        // The choice is saved before the garage loads, because the transition handler instantiates
        // GameStatus.SelectedPlane.
        GameStatus.SelectedPlane = currentPlane;
        GameStatus.SaveGameStatus();
        AssetsLoaderManager.onMiddleTransitionReached += AssetsLoaderManager_onMiddleTransitionReached;
        AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
    }

    void EnableClick()
    {
        canClick = true;
    }

    /// <summary>
    /// The index wraps around. With 8 planes, index 7 plus 1 gives 0, and 0 minus 1 gives 7. The
    /// plane is instantiated before the refresh calls.
    /// </summary>
    void NextPlane(int val)
    {
        canClick = false;
        Invoke("EnableClick", 1);
        intCurrentPlane += val;
        if (intCurrentPlane >= planeNumber)
        {
            intCurrentPlane = 0;
        }
        else if (intCurrentPlane < 0)
        {
            intCurrentPlane = planeNumber - 1;
        }
        currentPlane = allPlanes[intCurrentPlane];

        planeVisual = GarageProperties.Instance.InstantiatePlane(currentPlane);

        // After a past share, showing any plane re-runs the share reward. That reward does
        // something only while the Fokker is unowned, and saves it only while it is shown.
        if (GameStatus.ShareOnFacebook)
        {
            FacebookShareSuccess();
        }

        if (!statsHolder.activeInHierarchy)
        {
            statsHolder.SetActive(true);
        }
        if (comingSoonHolder.activeInHierarchy)
        {
            comingSoonHolder.SetActive(false);
        }

        RefreshPlaneInfo();
        RefreshButtons();

        // The badge is shown only while NewPlaneShow is below 10. An unseen entry for currentPlane
        // is marked seen and shows the badge, and NewPlaneShow is set to 10, so this check shows
        // no further badges.
        if (GameStatus.NewPlaneShow < 10)
        {
            for (int i = 0; i < GameStatus.NewPlaneName.Length; i++)
            {
                if (GameStatus.NewPlaneName[i].name == currentPlane)
                {
                    if (GameStatus.NewPlaneName[i].seen == false)
                    {
                        GameStatus.NewPlaneName[i].seen = true;
                        newPlaneImage.gameObject.SetActive(true);
                        GameStatus.NewPlaneShow = 10;
                        break;
                    }
                    else
                        newPlaneImage.gameObject.SetActive(false);
                }
                else
                    newPlaneImage.gameObject.SetActive(false);
            }
        }
        else
            newPlaneImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// An owned plane shows Select, or Subscribe if it needs a subscription the player lacks. An
    /// unowned subscription plane shows Select or Subscribe in the same way, and any other unowned
    /// plane shows both buy buttons. The unowned Fokker shows only Share.
    /// </summary>
    void RefreshButtons()
    {
        if (GameStatus.OwnedPlane(currentPlane))
        {
            if (planeForSubscription && !GameStatus.Subscription)
            {
                selectPlaneButton.gameObject.SetActive(false);
                subscribeButton.gameObject.SetActive(true);
            }
            else
            {
                selectPlaneButton.gameObject.SetActive(true);
                subscribeButton.gameObject.SetActive(false);
            }
            buyCoinsPlaneButton.gameObject.SetActive(false);
            buyCreditsPlaneButton.gameObject.SetActive(false);
            shareButton.gameObject.SetActive(false);

        }
        else
        {
            if (currentPlane != PlaneName.Fokker)
            {
                if (planeForSubscription)
                {
                    if (GameStatus.Subscription)
                    {
                        subscribeButton.gameObject.SetActive(false);
                        selectPlaneButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        subscribeButton.gameObject.SetActive(true);
                        selectPlaneButton.gameObject.SetActive(false);
                    }
                    buyCoinsPlaneButton.gameObject.SetActive(false);
                    buyCreditsPlaneButton.gameObject.SetActive(false);
                }
                else
                {
                    subscribeButton.gameObject.SetActive(false);
                    buyCoinsPlaneButton.gameObject.SetActive(true);
                    buyCreditsPlaneButton.gameObject.SetActive(true);
                    selectPlaneButton.gameObject.SetActive(false);
                }
                shareButton.gameObject.SetActive(false);
            }
            else
            {
                buyCoinsPlaneButton.gameObject.SetActive(false);
                buyCreditsPlaneButton.gameObject.SetActive(false);
                selectPlaneButton.gameObject.SetActive(false);
                subscribeButton.gameObject.SetActive(false);
                shareButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Saves currentPlane when it is the Fokker. A share reported while another plane is shown
    /// saves the Fokker the next time it is shown.
    /// </summary>
    void FacebookShareSuccess()
    {
        if (!GameStatus.OwnedPlane(PlaneName.Fokker))
        {
            GameStatus.ShareOnFacebook = true;
            if (currentPlane != PlaneName.Fokker)
                return;
            SetupPlaneToAddInSave();
            // The buttons are set here directly, not through RefreshButtons.
            buyCoinsPlaneButton.gameObject.SetActive(false);
            buyCreditsPlaneButton.gameObject.SetActive(false);
            selectPlaneButton.gameObject.SetActive(true);
            shareButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// CancelInvoke stops the countdown polling and any pending EnableClick or RenewTimer. All
    /// three event subscriptions are then removed.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        CancelInvoke();
        onBuyAllPlanesTimerDone -= BuyAllPlanesExpired;
        AssetsLoaderManager.onMiddleTransitionReached -= AssetsLoaderManager_onMiddleTransitionReached;
        GarageInterface.onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
    }

    /// <summary>
    /// Any popup may have changed balances or subscription status, so the stats and buttons are
    /// refreshed and the money handler is removed.
    /// </summary>
    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);
        GarageInterface.onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
        RefreshPlayerStats();
        RefreshButtons();
    }
}

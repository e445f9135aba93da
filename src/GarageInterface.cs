/*
 * Runs the garage screen. It shows the player's money and XP, translated button labels, and
 * countdowns for a rewarded-video cooldown and a seasonal event, and it routes button clicks to
 * popups, interfaces or scenes. Both countdowns come from TimeManagerWrapper: a saved entry means
 * the timer is still running, and its expiry callback raises a static event that the screen
 * handles. Static events also carry money changes back from the shop popup. Awake subscribes the
 * handlers, PopupWasClosed and OnDestroy remove them, and popups opening and closing toggle
 * GarageProperties' camera input flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GarageInterface : GenericInterfaceController
{
    [SerializeField]
    private Text coinsValueText;
    [SerializeField]
    private Text creditsValueText;
    [SerializeField]
    private Text xpValueText;
    [SerializeField]
    private Text watchText;
    [SerializeField]
    private Text changePlaneText;
    [SerializeField]
    private Text customizeText;
    [SerializeField]
    private Text mapText;
    [SerializeField]
    private Text flyText;
    [SerializeField]
    private Image newPlaneImage;
    [SerializeField]
    private Text seasonalEventTime;

    /// <summary>
    /// The rewarded-video cooldown is 6 hours and the seasonal event runs for 168 hours, which is 7
    /// days.
    /// </summary>
    private System.TimeSpan timeToWatchRewardedVideo = new System.TimeSpan(6, 0, 0);
    private System.TimeSpan timeForSeasonEvent = new System.TimeSpan(168, 0, 0);

    /// <summary>
    /// Internal so that other code can read the video timer; RenewTimeManager replaces it.
    /// </summary>
    internal TimeManager rewardedVideoTimeManager;
    private TimeManager seasonEventsTimeManager;

    public delegate void CanWatchRewardedVideo();
    /// <summary>
    /// The events are static, so any subscriber anywhere is called; Awake subscribes this screen's
    /// handlers and OnDestroy removes them.
    /// </summary>
    public static event CanWatchRewardedVideo onCanWatchRewardedVideo;

    public static void TriggerCanWatchRewardedVideoEvent()
    {
        // The null check avoids a NullReferenceException when nothing is subscribed.
        if (onCanWatchRewardedVideo != null)
            onCanWatchRewardedVideo();
    }

    public delegate void SeasonalEventDone();
    public static event SeasonalEventDone onSeasonalEventDone;

    public static void TriggerSeasonalEventDone()
    {
        if (onSeasonalEventDone != null)
            onSeasonalEventDone();
    }

    public delegate void MoneyChanged();
    public static event MoneyChanged onMoneyChanged;

    public static void TriggerMoneyChangedEvent()
    {
        if (onMoneyChanged != null)
        {
            onMoneyChanged();
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Tilt calibration is reset each time the garage opens.
        Singleton<LevelManager>.Instance.tiltCalibrated = false;
        RefreshPlayerStats();
        changePlaneText.text = TextLoaderManager.GetText(TextIds.ChangePlane.ToString(), true);
        customizeText.text = TextLoaderManager.GetText(TextIds.Customize.ToString(), true);
        mapText.text = TextLoaderManager.GetText(TextIds.Map.ToString(), true);
        flyText.text = TextLoaderManager.GetText(TextIds.Fly.ToString(), true);
        // The new-plane marker is shown while the NewPlaneShow counter is below 10.
        if (GameStatus.NewPlaneShow < 10)
        {
            newPlaneImage.gameObject.SetActive(true);
        }
        else
        {
            newPlaneImage.gameObject.SetActive(false);
        }
        // Subscribing before the timer checks means an expiry reported during these checks already
        // reaches this screen.
        onCanWatchRewardedVideo += DailyRewardPopup_onCanWatchRewardedVideo;
        onSeasonalEventDone += SeasonalEventExpired;
        CheckTimeForRewardedVideo();
        CheckTimeForSeasonalEvent();

        // The banner stays visible until a button that leaves the garage hides it.
        Advertisements.Instance.ShowBanner(BannerPosition.BOTTOM, BannerType.SmartBanner);

    }

    public override void EnableButtons()
    {
        Debug.Log("missions completed " + GameStatus.MissionCompleted + " claimed prizes " + GameStatus.CurrentClaimedPrizes);
        // A prize popup opens when the completed missions reach the threshold for the next
        // unclaimed stage. For example, with one prize claimed, only the stage2Missions threshold
        // counts. The buttons are enabled only when no prize is waiting.
        if ( (GameStatus.MissionCompleted >= SpecialMissionPopup.stage1Missions && GameStatus.CurrentClaimedPrizes == 0)|| (GameStatus.MissionCompleted >= SpecialMissionPopup.stage2Missions && GameStatus.CurrentClaimedPrizes == 1) || (GameStatus.MissionCompleted >= SpecialMissionPopup.stage3Missions && GameStatus.CurrentClaimedPrizes == 2))
        {
            AssetsLoader.Load(PopupNames.ClaimPrizePopup.ToString(), this);
        }else
        {
            base.EnableButtons();
        }
    }

    private void RefreshPlayerStats()
    {
        RefreshTotalCoins();
        RefreshTotalCredits();
        RefreshXP();
    }

    private void RefreshTotalCoins()
    {
        // Note the pairing: coinsValueText shows TotalDollars and creditsValueText shows
        // TotalCoins. "N0" adds group separators and no decimals.
        coinsValueText.text = GameStatus.TotalDollars.ToString("N0");
    }

    private void RefreshTotalCredits()
    {
        creditsValueText.text = GameStatus.TotalCoins.ToString("N0");
    }

    private void RefreshXP()
    {
        xpValueText.text = GeneralFunctions.ColoredText("XP ", new Color32(0, 171, 235, 255)) + GameStatus.TotalXP.ToString("N0");
    }

    private void DailyRewardPopup_onCanWatchRewardedVideo()
    {
        Debug.Log("DailyRewardPopup_onCanWatchRewardedVideo");
        // The string must match the method name, or the repeating countdown keeps overwriting the
        // label.
        CancelInvoke("ShowRemainingTime");
        watchText.text = TextLoaderManager.GetText(TextIds.Watch.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Video.ToString(), true);
        Debug.Log(watchText.text);
    }
    internal void RenewTimeManager(bool val)
    {
        // val is passed straight to CreateNewTimeManager. A new 6-hour manager replaces the field,
        // and the label is refreshed every 0.3 seconds.
        rewardedVideoTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager( "RewardedVideo_Time", timeToWatchRewardedVideo, ReadyToWatchRewardedVideo, val);
        InvokeRepeating("ShowRemainingTime", 0, 0.3f);
        Debug.Log("RENEW TIME MANAGER");
		watchText.text = string.Empty;
    }

    internal void RenewSeasonEvent(bool val)
    {
        Debug.Log("RENEW SEASONAL EVENT");
        seasonEventsTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager( "SeasonEvent_Time", timeForSeasonEvent, SeasonEventTimeExpired, val);
        InvokeRepeating("UpdateSeasonalEventTime", 0, 0.3f);
        // Reload runs on the new manager right after it is created and its countdown is started.
        seasonEventsTimeManager.Reload();
        seasonalEventTime.text = string.Empty;
    }
    private void CheckTimeForRewardedVideo()
    {
        rewardedVideoTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time", timeToWatchRewardedVideo, ReadyToWatchRewardedVideo, false);
        // A saved entry means a cooldown is still running, so the countdown is shown and the
        // manager keeps writing its state to the save. Otherwise the timer is expired and the
        // Watch Video label is set directly.
        if (rewardedVideoTimeManager.CheckIfExistInSave())
        {           
            InvokeRepeating("ShowRemainingTime", 0, 0.3f);
            rewardedVideoTimeManager.InitWriteInSave();
            watchText.text = string.Empty;
            
        }
        else
        {
            rewardedVideoTimeManager.TimeExipre();
			watchText.text = TextLoaderManager.GetText(TextIds.Watch.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Video.ToString(), true);
        }
    }

    private void CheckTimeForSeasonalEvent()
    {
        seasonEventsTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("SeasonEvent_Time", timeForSeasonEvent, SeasonEventTimeExpired, false);

        if (seasonEventsTimeManager.CheckIfExistInSave())
        {
            InvokeRepeating("UpdateSeasonalEventTime", 0, 0.3f);
            seasonEventsTimeManager.InitWriteInSave();
            seasonalEventTime.text = string.Empty;
        }
        else
        {
            seasonEventsTimeManager.TimeExipre();
            // When no event period is saved, a new one is started after 0.1 seconds through
            // RenewSeasonal, which also resets the mission and prize counters.
            Invoke("RenewSeasonal", 0.1f);
            seasonalEventTime.text = string.Empty;
        }
    }

    private void RenewSeasonal()
    {
        RenewSeasonEvent(true);
        GameStatus.MissionCompleted = 0;
        GameStatus.CurrentClaimedPrizes = 0;
    }

    private void ShowRemainingTime()
    {
        watchText.text = rewardedVideoTimeManager.GetRemainingTime();
    }

    private void UpdateSeasonalEventTime()
    {
        var hours = seasonEventsTimeManager.GetRemainingHours();
        // Under a day the label shows the clock. Otherwise it shows whole days rounded up: 48
        // hours gives 2 + 1 = "3 days".
        if (hours < 24)
        {
            seasonalEventTime.text = seasonEventsTimeManager.GetRemainingTime();
        }
        else
        {
            var days = hours / 24;
            seasonalEventTime.text = (days + 1) + " days";
        }
    }

    /// <summary>
    /// This is the time manager's expiry callback; the name is ignored and the static event is
    /// raised instead.
    /// </summary>
    private void ReadyToWatchRewardedVideo(string _name)
    {
        TriggerCanWatchRewardedVideoEvent();
    }

    private void SeasonalEventExpired()
    {
        Debug.Log("Time Expired");
        // The parent of the countdown text is hidden, and progress resets so the prize stages
        // start again.
        seasonalEventTime.transform.parent.gameObject.SetActive(false);
        GameStatus.MissionCompleted = 0;
        GameStatus.CurrentClaimedPrizes = 0;
    }

    private void SeasonEventTimeExpired(string _name)
    {
        TriggerSeasonalEventDone();
    }

    public override void PerformClickActions(GameObject button, int id)
    {
        // The base handling runs first. Each check compares against the clicked GameObject's name,
        // so renaming a button in the scene breaks its action without any error.
        base.PerformClickActions(button, id);

        if (button.name == "SeasonalEvent")
        {
            AssetsLoader.Load(PopupNames.SpecialMissiosPopup.ToString(), this);
        }
        if (button.name == "PhotoButton")
        {
            Advertisements.Instance.HideBanner();
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            // The garage animation is stopped before the in-game interface loads and the picture
            // is started.
            AssetsLoaderManager.stopAnimation = true;
            AssetsLoader.Load(GUIInterfaceNames.InGameInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen, false);
            Singleton<LevelManager>.Instance.StartTakingPicture();
        }
        if(button.name == "FacebookButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            FbFunctions.Instance.ShareOnFacebook(FacebookShareSuccess);
        }
        if (button.name == "GooglePlusButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            Application.OpenURL("https://plus.google.com/share?url=https%3A//play.google.com/store/apps/details?id=com.selvonex.flightsim2018");
        }
        if (button.name == "SubscribeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.SubscribePopup.ToString(),  this);
        }
        if (button.name == "WatchVideoButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DailyRewardPopup.ToString(), this);
        }
        if (button.name == "BackButton")
        {
            Advertisements.Instance.HideBanner();
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.InGameInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen, false);
            Singleton<LevelManager>.Instance.DisableGarage();
        }
        // Fly does the same as Back: it hides the banner, loads the in-game interface and disables
        // the garage.
        if (button.name == "FlyButton")
        {
            Advertisements.Instance.HideBanner();
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.InGameInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen, false);
            Singleton<LevelManager>.Instance.DisableGarage();
        }
        if (button.name == "CreditsButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
            // The money handler is added when the shop opens and removed in PopupWasClosed, so
            // purchases refresh the totals while the shop is open.
            onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
        }
        if (button.name == "CoinsButton" || button.name == "ChristmasButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
            onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
        }
        if (button.name == "MainMenuButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            SoundLoader.StopFxSounds();
            AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.TitleScreenInterface.ToString(), InterfaceLoadingType.UseLoadingScreen, false);
        }
        if (button.name == "SosButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.SOSPopup.ToString(), this);
        }
        if (button.name == "ProgressButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.StatisticsPopup.ToString(), this);
        }
        if (button.name == "ChangePlaneButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.BuyPlanesInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
        }
        if (button.name == "CustomizeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.CustomizeInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
        }
        if (button.name == "MapButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.MapPopup.ToString(), this);
        }
        if (button.name == "ARButton")
        {
            Debug.Log("AR");
            // The start location is set before the AR scene loads, and an analytics design event
            // records where AR was opened from.
            ARInterface.startLocation = StartLocation.Game;
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("AugmentedReality:Garage");
            AssetsLoader.Load(SceneNames.ARScene.ToString(), GUIInterfaceNames.ARInterface.ToString(), InterfaceLoadingType.UseLoadingScreen, false);            
        }
    }

    private void FacebookShareSuccess()
    {
        Debug.Log("SHARE CU SUCCESS");
        // The flag is set only from the share's success callback.
        GameStatus.ShareOnFacebook = true;
    }

    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);
        // Removing a handler that is not subscribed does nothing, so this is harmless after popups
        // other than the shop.
        onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
        RefreshPlayerStats();
        Singleton<GarageProperties>.Instance.otherInputCameraIsActive = false;
        // Closing the SOS popup with LevelManager's SOS flag set sends the player straight to
        // flight.
        if (name == PopupNames.SOSPopup.ToString() && Singleton<LevelManager>.Instance.SOS)
        {
            AssetsLoader.Load(GUIInterfaceNames.InGameInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseLoadingScreen, false);
            Singleton<LevelManager>.Instance.DisableGarage();
        }
    }

    public override void PopupIsActive(GenericPopup popupScript)
    {
        base.PopupIsActive(popupScript);
        // This is paired with PopupWasClosed: the garage camera input is turned off while a popup
        // is showing.
        Singleton<GarageProperties>.Instance.otherInputCameraIsActive = true;
    }

    private void BuyPlanesInterface_onMoneyChanged()
    {
        RefreshPlayerStats();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The static events would otherwise keep calling this destroyed screen.
        onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
        onCanWatchRewardedVideo -= DailyRewardPopup_onCanWatchRewardedVideo;
        onSeasonalEventDone -= SeasonalEventExpired;
    }
}

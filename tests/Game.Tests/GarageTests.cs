/*
 * Checks the garage screen's balances, badge, video and event timers, its buttons, and the popups
 * they open. Reopen loads the garage again through the assets loader and steps before reading the
 * current instance, so each check sees a screen built from the latest state. Timer creates a named
 * countdown through the time manager wrapper. The names SeasonEvent_Time and RewardedVideo_Time
 * are what the garage and the reward popup read for the event week and the video cooldown. The
 * tests rely on a starting balance of 100,000 dollars.
 */
using System;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    static GameStatusTracker Status { get { return Singleton<GameManager>.Instance.GameStatus; } }

    static GarageInterface Reopen()
    {
        Singleton<GameManager>.Instance.AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation);
        // Steps(0.5f) lets the animated load finish before Current picks up the new screen.
        Host.Steps(0.5f);
        return Prefabs.Current<GarageInterface>();
    }

    static TimeManager Timer(string name, TimeSpan left)
    {
        return Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager(name, left, null, true);
    }

    [Fact]
    public void GarageShowsBalancesBadgeVideoAndEventWeek()
    {
        GarageInterface garage = Prefabs.StartGame();
        // XP has a colored prefix. The value 12345 set later shows with a thousands separator, as
        // 12,345.
        Assert.Equal("<color=#00ABEBFF>XP </color>0", Prefabs.Text(garage, "xpValueText"));
        Assert.True(Prefabs.Get<Image>(garage, "newPlaneImage").gameObject.activeSelf);
        Assert.Equal("WATCH VIDEO", Prefabs.Text(garage, "watchText"));
        // With no SeasonEvent_Time timer running, the event shows the full 7 days.
        Assert.Equal("7 days", Prefabs.Text(garage, "seasonalEventTime"));
        Status.TotalXP = 12345;
        // A NewPlaneShow of 10 hides the new plane badge.
        Status.NewPlaneShow = 10;
        Status.MissionCompleted = 7;
        Status.CurrentClaimedPrizes = 1;
        TimeManager week = Timer("SeasonEvent_Time", TimeSpan.FromHours(2));
        garage = Reopen();
        Assert.Equal("<color=#00ABEBFF>XP </color>12,345", Prefabs.Text(garage, "xpValueText"));
        Assert.False(Prefabs.Get<Image>(garage, "newPlaneImage").gameObject.activeSelf);
        // A 2-hour timer reads 01:59:5x after the reopen. Only the prefix is compared because the
        // seconds keep ticking.
        Assert.StartsWith("01:59:5", Prefabs.Text(garage, "seasonalEventTime"));
        Assert.Equal(7, Status.MissionCompleted);
        // When the week expires, the next open resets completed missions and claimed prizes and
        // shows 7 days again.
        week.TimeExipre();
        garage = Reopen();
        Assert.Equal("7 days", Prefabs.Text(garage, "seasonalEventTime"));
        Assert.Equal(0, Status.MissionCompleted);
        Assert.Equal(0, Status.CurrentClaimedPrizes);
    }

    [Fact]
    public void GarageButtonsOpenTheirPopupsAndScreens()
    {
        GarageInterface garage = Prefabs.StartGame();
        // Prefabs for the popups and screens the buttons open are registered before anything is
        // clicked.
        Prefabs.Popup<SOSPopup>();
        Prefabs.Popup<DollarsShopPopup>();
        Prefabs.Screen<BuyPlanesInterface>();
        Prefabs.Screen<CustomizeInterface>();
        AssetsLoaderManager loader = Singleton<GameManager>.Instance.AssetsLoader;
        foreach (string name in new[] { "SosButton", "ChristmasButton", "CreditsButton", "ProgressButton", "SubscribeButton", "FacebookButton", "ChangePlaneButton" })
        {
            // Each button is created on the garage so that the clicks below have a target.
            Prefabs.Button(garage, name);
        }
        Prefabs.Click(garage, "SosButton");
        Assert.NotNull(Prefabs.Open<SOSPopup>());
        loader.Load(PopupNames.ParentPopup.ToString());
        Prefabs.Click(garage, "ChristmasButton");
        Assert.NotNull(Prefabs.Open<DollarsShopPopup>());
        loader.Load(PopupNames.ParentPopup.ToString());
        Prefabs.Click(garage, "CreditsButton");
        DollarsShopPopup shop = Prefabs.Open<DollarsShopPopup>();
        Prefabs.Tap(shop, "WatchVideoDollarsButton");
        // The shop's video adds 25,000 to the starting 100,000 dollars. coinsValueText shows the
        // dollar total.
        Assert.Equal("125,000", Prefabs.Text(garage, "coinsValueText"));
        Status.TotalCoins = 70;
        loader.Load(PopupNames.ParentPopup.ToString());
        Host.Step();
        // creditsValueText shows TotalCoins, and a step is needed before it reflects the new 70.
        Assert.Equal("70", Prefabs.Text(garage, "creditsValueText"));
        Prefabs.Click(garage, "ProgressButton");
        Prefabs.Click(garage, "SubscribeButton");
        // There are no statistics or subscribe prefabs, so those clicks only leave a log entry.
        Assert.Contains("Missing prefab Popups/StatisticsPopup", Host.Logs);
        Assert.Contains("Missing prefab Popups/SubscribePopup", Host.Logs);
        Prefabs.Click(garage, "FacebookButton");
        Assert.Single(FB.SharedLinks);
        Assert.True(Status.ShareOnFacebook);
        Prefabs.Click(garage, "ChangePlaneButton");
        Assert.NotNull(Prefabs.Current<BuyPlanesInterface>());
        garage = Reopen();
        Prefabs.Tap(garage, "CustomizeButton");
        Assert.NotNull(Prefabs.Current<CustomizeInterface>());
    }

    [Fact]
    public void DailyRewardCooldownLocksWatchInPopupAndGarage()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Prefabs.Click(reward, "ShowVideoButton");
        // The video has already started a cooldown of about 6 hours, shown as 05:59:5x both in the
        // reopened garage and in the popup.
        Prefabs.Tap(reward, "CancelButton");
        Assert.Null(Prefabs.Open<DailyRewardPopup>());
        garage = Reopen();
        Assert.StartsWith("05:59:5", Prefabs.Text(garage, "watchText"));
        Prefabs.Tap(garage, "WatchVideoButton");
        Host.Step();
        reward = Prefabs.Open<DailyRewardPopup>();
        Assert.StartsWith("05:59:5", Prefabs.Text(reward, "watchText"));
        // During the cooldown, the popup's watch button stays non-interactable.
        Assert.False(Prefabs.Get<MyButton>(reward, "watchVideoButton").interactable);
    }

    [Fact]
    public void IncompleteVideoPaysNothingButStartsTheCooldown()
    {
        GarageInterface garage = Prefabs.StartGame();
        Advertisements.Instance.VideoCompletes = false;
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Prefabs.Click(reward, "ShowVideoButton");
        // An unfinished video leaves the starting 100,000 unchanged but still starts the cooldown.
        Assert.Equal(100000, Status.TotalDollars);
        Assert.StartsWith("05:59:5", Prefabs.Text(reward, "watchText"));
        Assert.StartsWith("05:59:5", Prefabs.Text(garage, "watchText"));
        Assert.False(Prefabs.Get<MyButton>(reward, "watchVideoButton").interactable);
    }

    [Fact]
    public void WithoutAVideoWatchIsDisabledAndItsClickDropped()
    {
        GarageInterface garage = Prefabs.StartGame();
        Advertisements.Instance.VideoAvailable = false;
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Assert.Equal("WATCH", Prefabs.Text(reward, "watchText"));
        Prefabs.Click(reward, "ShowVideoButton");
        // No rewarded video is shown, and the garage keeps WATCH VIDEO, so no cooldown has
        // started.
        Assert.Equal(0, Advertisements.Instance.RewardedVideosShown);
        Assert.Equal("WATCH VIDEO", Prefabs.Text(garage, "watchText"));
    }

    [Fact]
    public void WhenTheCooldownEndsBothShowWatchAgain()
    {
        Prefabs.StartGame();
        Timer("SeasonEvent_Time", TimeSpan.FromHours(2));
        // A 1-second cooldown. The test waits with a real Thread.Sleep, so these timers follow the
        // clock rather than the steps.
        Timer("RewardedVideo_Time", TimeSpan.FromSeconds(1));
        GarageInterface garage = Reopen();
        Prefabs.Tap(garage, "WatchVideoButton");
        Host.Step();
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Assert.StartsWith("00:00:0", Prefabs.Text(reward, "watchText"));
        // The event countdown text is captured here and must have changed after the sleep.
        string week = Prefabs.Text(garage, "seasonalEventTime");
        Thread.Sleep(1000);
        Host.Steps(0.4f);
        Assert.Equal("WATCH", Prefabs.Text(reward, "watchText"));
        Assert.True(Prefabs.Get<MyButton>(reward, "watchVideoButton").interactable);
        Assert.Equal("WATCH VIDEO", Prefabs.Text(garage, "watchText"));
        Assert.NotEqual(week, Prefabs.Text(garage, "seasonalEventTime"));
    }

    [Fact]
    public void SeasonalEventShowsStagesAndProgress()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Make<SpecialMissionPopup>("Popups/SpecialMissiosPopup");
        // With 16 of 50 missions and one prize claimed, stage 1 is full, stage 2 (at 25 missions)
        // stands at 0.4, and stage 3 is empty.
        Status.MissionCompleted = 16;
        Status.CurrentClaimedPrizes = 1;
        Prefabs.Tap(garage, "SeasonalEvent");
        SpecialMissionPopup popup = Prefabs.Open<SpecialMissionPopup>();
        Assert.Equal("16/50", Prefabs.Text(popup, "remainingMissions"));
        Assert.Equal("3,000,000", Prefabs.Text(popup, "stage3PrizeDollarsText"));
        Assert.Equal("25", Prefabs.Text(popup, "stage2MissionsText"));
        Assert.Equal(1f, Prefabs.Get<Image>(popup, "loadingBar1").fillAmount);
        Assert.Equal(0.4f, Prefabs.Get<Image>(popup, "loadingBar2").fillAmount, 4);
        Assert.Equal(0f, Prefabs.Get<Image>(popup, "loadingBar3").fillAmount);
        Assert.Equal("completeSprite1", Prefabs.Get<Image>(popup, "stage1Image").sprite.name);
        Prefabs.Tap(popup, "CloseButton");
        Assert.Null(Prefabs.Open<SpecialMissionPopup>());
        // Closing the popup clears the garage's popUpIsActive flag.
        Assert.False(garage.popUpIsActive);
    }

    [Fact]
    public void DueStagesArePaidOneByOneOnOpening()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Popup<ClaimPrizePopup>();
        // 50 completed missions with nothing claimed makes all three stages due. Each
        // ClaimPrizePopup opens after its prize is paid, so from 100,000 the dollars rise by
        // 500,000, 1,000,000 and 3,000,000.
        Status.MissionCompleted = 50;
        garage = Reopen();
        int[] dollars = { 600000, 1600000, 4600000 };
        foreach (int expected in dollars)
        {
            ClaimPrizePopup claim = Prefabs.Open<ClaimPrizePopup>();
            Assert.Equal(expected, Status.TotalDollars);
            Prefabs.Tap(claim, "ClaimPrizeButton");
        }
        Assert.Null(Prefabs.Open<ClaimPrizePopup>());
        Assert.Equal(5010, Status.TotalCoins);
        // Once every stage is claimed, the mission count is reset to 0 and the garage buttons are
        // enabled again.
        Assert.Equal(0, Status.MissionCompleted);
        Assert.Equal("4,600,000", Prefabs.Text(garage, "coinsValueText"));
        Assert.True(garage.buttonsAreEnabled);
    }
}

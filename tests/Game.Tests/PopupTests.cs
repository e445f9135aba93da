/*
 * Opens the game's popups over screens started with Prefabs.StartGame. It checks each button's
 * effect on settings, saved counters, opened links, quitting and scene loads. Open registers a
 * popup's prefab, asks the screen's assets loader for it by type name, steps a frame and returns
 * the open instance. Fly reaches the flight screen by tapping the garage's FlyButton. The intro
 * test builds its object by hand and uses no screen.
 */
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    static T Open<T>(GenericInterfaceController screen) where T : GenericPopup
    {
        // Registers T's prefab before the load that asks for T's name. The Step lets the load
        // finish before the open instance is looked up.
        Prefabs.Popup<T>();
        screen.AssetsLoader.Load(typeof(T).Name, screen);
        Host.Step();
        return Prefabs.Open<T>();
    }

    // The garage's FlyButton opens the flight screen.
    static InGameInterface Fly(GarageInterface garage)
    {
        // Registers the flight screen before the tap that should load it.
        Prefabs.Screen<InGameInterface>();
        Prefabs.Tap(garage, "FlyButton");
        Host.Step();
        return Prefabs.Current<InGameInterface>();
    }

    [Fact]
    public void PauseMenuGoesToTheGarageResumesAndPicksTheInput()
    {
        InGameInterface flight = Fly(Prefabs.StartGame());
        Prefabs.Tap(Open<InGameMenuPopup>(flight), "KeyBoardButton");
        // The choice is read back through a new SettingsManager, and choosing the input also
        // closes the menu.
        Assert.Equal(InputOptions.Keyboard, new SettingsManager().SelectedInput);
        Assert.Null(Prefabs.Open<InGameMenuPopup>());
        Prefabs.Tap(Open<InGameMenuPopup>(flight), "ResumeButton");
        Assert.Null(Prefabs.Open<InGameMenuPopup>());
        Prefabs.Tap(Open<InGameMenuPopup>(flight), "GarageButton");
        Host.Step();
        // Index 1 is the second scene loaded in this test.
        Assert.Equal("Garage", Host.LoadedScenes[1]);
        Assert.NotNull(Prefabs.Current<GarageInterface>());
    }

    [Fact]
    public void CalibrationStoresTheDeviceTiltAsTheLevelsOrigin()
    {
        // The first flight with tilt input opens the calibration over the flight screen.
        GarageInterface garage = Prefabs.StartGame();
        // Tilt is selected before flying, so the first flight opens the calibration.
        Singleton<GameManager>.Instance.SettingsManager.SelectedInput = InputOptions.Tilt;
        Prefabs.Popup<CalibrateTiltPopup>();
        Fly(garage);
        CalibrateTiltPopup popup = Prefabs.Open<CalibrateTiltPopup>();
        Assert.Equal("THEN TAP THE BUTTON TO CALIBRATE.", Prefabs.Text(popup, "secondText"));
        // The device's z tilt of -0.6 is stored unchanged as the level's tiltOrigin.
        Input.acceleration = new Vector3(0, 0, -0.6f);
        Prefabs.Tap(popup, "OkButton");
        Assert.Equal(-0.6f, Prefabs.Get<float>(LevelManager.Instance, "tiltOrigin"));
        Assert.Null(Prefabs.Open<CalibrateTiltPopup>());
    }

    [Fact]
    public void AboutFillsItsTextsAndOpensEachLink()
    {
        GarageInterface garage = Prefabs.StartGame();
        AboutPopup about = Open<AboutPopup>(garage);
        Assert.Contains("YOU", Prefabs.Text(about, "youtubeText"));
        Assert.Equal("PRIVACY POLICY", Prefabs.Text(about, "privacyPolicyText"));
        // Each of the six buttons opens one link in tap order, so the sixth tap is the privacy
        // policy link at index 5.
        foreach (string link in new[] { "SelvonexButton", "FacebookButton", "InstagramButton", "YoutubeButton", "GooglePlusButton", "PrivacyPolicyButton" })
        {
            Prefabs.Tap(about, link);
        }
        Assert.Equal(6, Host.OpenedUrls.Count);
        Assert.Equal("http://www.studio.example/privacy-policy/", Host.OpenedUrls[5]);
        Prefabs.Tap(about, "CloseButton");
        Assert.Null(Prefabs.Open<AboutPopup>());
    }

    [Fact]
    public void ExitQuitsOpensTheStoreOrCloses()
    {
        GarageInterface garage = Prefabs.StartGame();
        ExitPopup exit = Open<ExitPopup>(garage);
        // More Games opens one link. Yes quits, and No only closes the popup.
        Prefabs.Tap(exit, "MoreGamesButton");
        Assert.Single(Host.OpenedUrls);
        Prefabs.Tap(exit, "YesButton");
        Assert.True(Host.QuitCalled);
        Prefabs.Tap(exit, "NoButton");
        Assert.Null(Prefabs.Open<ExitPopup>());
    }

    [Fact]
    public void InstallPaysTenCoinsOnceThenNothing()
    {
        GarageInterface garage = Prefabs.StartGame();
        InstallGamesPopup install = Open<InstallGamesPopup>(garage);
        Prefabs.Tap(install, "InstallButton");
        GameStatusTracker saved = new GameStatusTracker();
        // AllTimeCoins of 10 is the ten paid for the install.
        Assert.Equal(20, saved.TotalCoins);
        Assert.Equal(10, saved.AllTimeCoins);
        Assert.Single(Host.OpenedUrls);
        Assert.Null(Prefabs.Open<InstallGamesPopup>());

        install = Open<InstallGamesPopup>(garage);
        // A second open shows the no-prize layout, and its install opens a link but pays nothing.
        Assert.True(Prefabs.Get<GameObject>(install, "installWithoutPrizeHolder").activeSelf);
        Prefabs.Tap(install, "InstallButton");
        Assert.Equal(20, Singleton<GameManager>.Instance.GameStatus.TotalCoins);
        Assert.Equal(2, Host.OpenedUrls.Count);
    }

    [Fact]
    public void CrossPromoShowsItsImageOnceAndCountsTheAnswers()
    {
        GarageInterface garage = Prefabs.StartGame();
        Sprite promo = new Sprite { name = "Promo" };
        GameManager.Instance.PromoImage = promo;
        GameManager.Instance.PromoURL = "https://promo.example/";
        CrossPromoPopup popup = Open<CrossPromoPopup>(garage);
        Assert.Same(promo, popup.bg.sprite);
        // The image moves into the popup and is cleared from GameManager, so it shows only once.
        Assert.Null(GameManager.Instance.PromoImage);
        Prefabs.Tap(popup, "CloseButton");
        // Closing counts 1. Tapping the image later raises the count to 4 and opens PromoURL.
        Assert.Equal(1, new GameStatusTracker().CrossPromo);
        Prefabs.Tap(Open<CrossPromoPopup>(garage), "BG");
        Assert.Equal(4, new GameStatusTracker().CrossPromo);
        Assert.Equal("https://promo.example/", Host.OpenedUrls[0]);
        Assert.Null(Prefabs.Open<CrossPromoPopup>());
    }

    [Fact]
    public void CloudPicksTheOperationThenOpensSaveLoadOverTheScreen()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Make<GenericPopup>("Popups/SaveLoadCloudPopup");
        // Allowing the login lets the Facebook SDK's IsLoggedIn turn true after LoginButton.
        FB.LoginAllowed = true;
        CloudPopup cloud = Open<CloudPopup>(garage);
        Prefabs.Tap(cloud, "LoginButton");
        Assert.True(FB.IsLoggedIn);
        Prefabs.Tap(cloud, "LoadGameButton");
        // Picking Load stores the operation and closes the cloud popup. It leaves
        // SaveLoadCloudPopup open as a child of the garage.
        Assert.Equal(Operation.Load, Singleton<GameManager>.Instance.GameStatus.saveLoadCloudOperation);
        Assert.Null(Prefabs.Open<CloudPopup>());
        GameObject saveLoad = Prefabs.Find(garage.transform, "SaveLoadCloudPopup").gameObject;
        Prefabs.Tap(Open<CloudPopup>(garage), "CloseButton");
        Assert.Null(Prefabs.Open<CloudPopup>());
        // Closing a second cloud popup must not remove the save/load popup or clear the garage's
        // active-popup flag.
        Assert.True(saveLoad != null && garage.popUpIsActive);
    }

    [Fact]
    public void AreYouSureClearsTheProgressAndOpensTheMap()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Make<GenericPopup>("Popups/MapPopup");
        GameStatusTracker status = Singleton<GameManager>.Instance.GameStatus;
        status.TotalCoins = 500;
        status.currentLoadingOption = LoadGameOptions.CrashedAnywhere;
        Advertisements.Instance.ShowBanner(BannerPosition.BOTTOM, BannerType.Banner);
        // No changes nothing. Yes hides the banner and saves a reset to 10 coins. It also sets the
        // loading option back to NewGame and opens the map under the garage.
        Prefabs.Tap(Open<AreYouSurePopup>(garage), "NoButton");
        Assert.Equal(500, status.TotalCoins);
        Prefabs.Tap(Open<AreYouSurePopup>(garage), "YesButton");
        Assert.False(Advertisements.Instance.BannerShown);
        Assert.Equal(10, new GameStatusTracker().TotalCoins);
        Assert.Equal(LoadGameOptions.NewGame, status.currentLoadingOption);
        Assert.NotNull(Prefabs.Find(garage.transform, "MapPopup"));
    }

    [Fact]
    public void IntroStartsItsAnimationThenLoadsTheMainScene()
    {
        GameObject intro = new GameObject("IntroPopup");
        Animator animator = intro.AddComponent<Animator>();
        intro.AddComponent<IntroPopup>();
        Host.Step();
        // One frame fires only the "Start" trigger. LoadNewScene then loads only "MainScene".
        Assert.Equal(new[] { "Start" }, animator.Triggers);
        intro.GetComponent<IntroPopup>().LoadNewScene();
        Assert.Equal(new[] { "MainScene" }, Host.LoadedScenes);
    }
}

/*
 * Drives the game's screen and popup flow from the garage through the Prefabs and Host helpers. An
 * open popup blocks the garage beneath it, and each ParentPopup request closes the topmost popup.
 * The fly, AR, title-screen and map buttons swap screens or ask for them by prefab path. Each test
 * registers its prefabs before tapping and calls Host.Step where a load finishes only on a later
 * frame.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void PopupTakesTheClicksOverItsScreen()
    {
        GarageInterface garage = Prefabs.StartGame();
        // Registers the special mission prefab under the path the seasonal event button loads, so
        // when it later fails to appear, the open popup is the cause and not a missing prefab.
        Prefabs.Make<SpecialMissionPopup>("Popups/SpecialMissiosPopup");
        Prefabs.Button(garage, "SeasonalEvent");
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Assert.True(garage.popUpIsActive);
        // With the reward popup open, neither tapping SeasonalEvent through it nor clicking it on
        // the garage opens the special mission popup; after CancelButton closes the reward, the
        // same garage click does.
        Prefabs.Tap(reward, "SeasonalEvent");
        Prefabs.Click(garage, "SeasonalEvent");
        Assert.Null(Prefabs.Open<SpecialMissionPopup>());
        Prefabs.Tap(reward, "CancelButton");
        Assert.Null(Prefabs.Open<DailyRewardPopup>());
        Prefabs.Click(garage, "SeasonalEvent");
        Assert.NotNull(Prefabs.Open<SpecialMissionPopup>());
    }

    [Fact]
    public void ParentPopupClosesTheTopPopupBackToItsScreen()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Make<SpecialMissionPopup>("Popups/SpecialMissiosPopup");
        AssetsLoaderManager loader = Singleton<GameManager>.Instance.AssetsLoader;
        Prefabs.Click(garage, "WatchVideoButton");
        loader.Load(PopupNames.SpecialMissiosPopup.ToString(), garage);
        Host.Step();
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        // The cancel tap does nothing here, as the special mission popup now sits above the reward
        // popup.
        Prefabs.Tap(reward, "CancelButton");
        Assert.NotNull(Prefabs.Open<DailyRewardPopup>());
        // The first ParentPopup request removes only the special mission popup, so the garage
        // still counts a popup; the second removes the reward and clears popUpIsActive.
        loader.Load(PopupNames.ParentPopup.ToString());
        Host.Step();
        Assert.Null(Prefabs.Open<SpecialMissionPopup>());
        Assert.True(garage.popUpIsActive);
        loader.Load(PopupNames.ParentPopup.ToString());
        Host.Step();
        Assert.Null(Prefabs.Open<DailyRewardPopup>());
        Assert.False(garage.popUpIsActive);
    }

    [Fact]
    public void FlyReplacesTheGarageWithTheInGameScreen()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Screen<InGameInterface>();
        int middle = 0;
        UnityAction count = () => middle++;
        AssetsLoaderManager.onMiddleTransitionReached += count;
        Prefabs.Tap(garage, "FlyButton");
        // Unsubscribed before Host.Step, so a count of one shows the middle-transition event fires
        // inside the tap itself.
        AssetsLoaderManager.onMiddleTransitionReached -= count;
        Host.Step();
        Assert.Equal(1, middle);
        // Compared with == so Unity's destroyed-object check applies; the garage is gone after the
        // step.
        Assert.True(garage == null);
        Assert.True(Prefabs.Current<InGameInterface>().buttonsAreEnabled);
        Assert.False(Singleton<GarageProperties>.Instance.gameObject.activeSelf);
        // The main scene's level flies its plane from the current airport's start.
        Assert.Equal(new Vector3(0, 0.55f, -80), LevelManager.Instance.GetPlaneLocalPosition());
    }

    [Fact]
    public void ARLoadsItsSceneThenItsScreen()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Screen<ARInterface>();
        Prefabs.Tap(garage, "ARButton");
        Host.Step();
        // The AR scene is loaded beside MainScene, at index 1, before the AR screen takes over.
        Assert.Equal("ARScene", Host.LoadedScenes[1]);
        Assert.Contains("Analytics design event: AugmentedReality:Garage", Host.Logs);
        Assert.True(garage == null);
        Assert.True(Prefabs.Current<ARInterface>().buttonsAreEnabled);
    }

    [Fact]
    public void MissingScreensAreAskedForByName()
    {
        GarageInterface garage = Prefabs.StartGame();
        Prefabs.Button(garage, "MainMenuButton");
        Prefabs.Button(garage, "MapButton");
        Prefabs.Click(garage, "MainMenuButton");
        Prefabs.Click(garage, "MapButton");
        Assert.Contains("Missing prefab Interfaces/TitleScreenInterface", Host.Logs);
        Assert.Contains("Missing prefab Popups/MapPopup", Host.Logs);
        // Both missing prefabs are only logged: no scene is loaded and no popup is counted as
        // open.
        Assert.Single(Host.LoadedScenes);
        Assert.False(garage.popUpIsActive);
    }
}

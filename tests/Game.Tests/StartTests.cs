using UnityEngine;
using Xunit;

// Unity runs one world per process and the game keeps static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean world and a fresh save folder.
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        GameManager.multiplayer = false;
    }
}

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheGarageAndTheDailyRewardPays()
    {
        GarageInterface garage = Prefabs.StartGame();
        Assert.Equal("MainScene", Host.LoadedScenes[0]);
        Assert.Equal("100,000", Prefabs.Text(garage, "coinsValueText"));
        Assert.Equal("10", Prefabs.Text(garage, "creditsValueText"));
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Prefabs.Click(reward, "ShowVideoButton");
        Prefabs.Button(reward, "CancelButton");
        Prefabs.Click(reward, "CancelButton");
        Assert.Equal("150,000", Prefabs.Text(garage, "coinsValueText"));
    }
}

// The start: plays the host's part for the game's start (Unity would load the intro, the main scene and its prefabs).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Console.WriteLine("Save folder: " + Host.SaveFolder);
        Prefabs.Screen<GarageInterface>();
        Prefabs.Popup<DailyRewardPopup>("watchVideoButton=ShowVideoButton");
        Host.RegisterScene("MainScene", () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            Singleton<GameManager>.Instance.AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation);
        });

        GameObject intro = new GameObject("IntroPopup");
        intro.AddComponent<Animator>();
        IntroPopup introPopup = intro.AddComponent<IntroPopup>();
        Host.Step();
        Console.WriteLine("Intro animator trigger: " + string.Join(",", intro.GetComponent<Animator>().Triggers));
        introPopup.LoadNewScene();
        Host.Steps(1f);

        GarageInterface garage = Prefabs.Current<GarageInterface>();
        Print(garage);
        Prefabs.Button(garage, "WatchVideoButton");
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Console.WriteLine("Daily reward popup open: " + (reward != null));
        Prefabs.Click(reward, "ShowVideoButton");
        Host.Steps(1f);
        Console.WriteLine("Daily reward popup shows: " + Prefabs.Text(reward, "watchText"));
        Prefabs.Button(reward, "CancelButton");
        Prefabs.Click(reward, "CancelButton");
        Host.Steps(1f);
        Print(garage);
    }

    static void Print(GarageInterface garage)
    {
        Console.WriteLine("Dollars: " + Prefabs.Text(garage, "coinsValueText") + "  Coins: " + Prefabs.Text(garage, "creditsValueText") + "  " + Prefabs.Text(garage, "xpValueText"));
    }
}

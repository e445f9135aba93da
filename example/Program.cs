// The start: plays the host's part for the game's start (Unity would load the intro, the main scene and its prefabs).
using System;
using UnityEngine;

/// <summary>
/// Dollars are printed from coinsValueText and coins from creditsValueText, so the garage line is
/// printed before and after the reward steps to compare the two.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Console.WriteLine("Save folder: " + Host.SaveFolder);
        GarageInterface garage = Prefabs.StartGame();
        Console.WriteLine("Scenes loaded: " + string.Join(", ", Host.LoadedScenes));
        Print(garage);
        Prefabs.Click(garage, "WatchVideoButton");
        DailyRewardPopup reward = Prefabs.Open<DailyRewardPopup>();
        Console.WriteLine("Daily reward popup: " + Prefabs.Text(reward, "prizeText") + ", " + Prefabs.Text(reward, "watchText"));
        Prefabs.Click(reward, "ShowVideoButton");
        // Host.Steps(1f) runs between the video click and the next read, so the printed watchText
        // is the one after that step.
        Host.Steps(1f);
        Console.WriteLine("After the video the popup shows: " + Prefabs.Text(reward, "watchText"));
        Prefabs.Button(reward, "CancelButton");
        Prefabs.Click(reward, "CancelButton");
        Host.Steps(1f);
        Print(garage);
    }

    static void Print(GarageInterface garage)
    {
        Console.WriteLine("Garage: dollars " + Prefabs.Text(garage, "coinsValueText") + ", coins " + Prefabs.Text(garage, "creditsValueText") + ", " + Prefabs.Text(garage, "xpValueText") + ", " + Prefabs.Text(garage, "watchText"));
    }
}

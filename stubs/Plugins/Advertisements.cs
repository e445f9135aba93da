// Stand-in for the mobile ads plug-in (Advertisements, BannerPosition, BannerType): records what was shown.
using UnityEngine;
using UnityEngine.Events;

public enum BannerPosition { TOP, BOTTOM }

public enum BannerType { Banner, SmartBanner }

public class Advertisements
{
    static Advertisements instance;

    static Advertisements() { Host.Resetting += () => instance = null; }

    public static Advertisements Instance { get { return instance ?? (instance = new Advertisements()); } }

    // Host settings.
    public bool VideoAvailable = true;
    public bool VideoCompletes = true;
    public bool InterstitialAvailable = true;

    // What the game asked for.
    public bool BannerShown;
    public BannerPosition BannerPosition;
    public int RewardedVideosShown;
    public int InterstitialsShown;

    public void ShowBanner(BannerPosition position, BannerType type)
    {
        BannerShown = true;
        BannerPosition = position;
    }

    public void HideBanner() { BannerShown = false; }

    public bool IsRewardVideoAvailable() { return VideoAvailable; }

    // Answers at once: true when the video was watched to the end.
    public void ShowRewardedVideo(UnityAction<bool> completeMethod)
    {
        if (VideoAvailable) RewardedVideosShown++;
        if (completeMethod != null) completeMethod(VideoAvailable && VideoCompletes);
    }

    public bool IsInterstitialAvailable() { return InterstitialAvailable; }

    // Shown and closed at once; nothing happens when none is available.
    public void ShowInterstitial(UnityAction completeMethod = null)
    {
        if (!InterstitialAvailable) return;
        InterstitialsShown++;
        if (completeMethod != null) completeMethod();
    }
}

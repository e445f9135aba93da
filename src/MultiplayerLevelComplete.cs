/*
 * Shows the results popup after a won multiplayer match. On Start it credits GameStatus at once
 * with random dollars and coins plus the match XP, and displays those amounts. A completed
 * rewarded video doubles the dollar prize once, and Continue leaves the Photon room; the left-room
 * callback then loads the multiplayer screen. An interstitial ad is requested when the popup is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerLevelComplete : GenericPopup
{
    [SerializeField]
    private Text jobCompleteText;
    [SerializeField]
    private Text statisticsText;
    [SerializeField]
    private Text creditsText;
    [SerializeField]
    private Text creditsValueText;
    [SerializeField]
    private Text dollarsText;
    [SerializeField]
    private Text dollarsValueText;
    [SerializeField]
    private Text xpPointsText;
    [SerializeField]
    private Text xpPointsValueText;
    [SerializeField]
    private Text continueText;
    [SerializeField]
    private Button videoRewardButton;

    private bool videoRewardWasSeen;
    private int missionSoftCurrencyPrize;
    private int missionHardCurrencyPrize;
    private int missionXPPrize;

    public override void Start()
    {
        base.Start();
        jobCompleteText.text = TextLoaderManager.GetText(TextIds.JobComplete.ToString()) + " !";
        statisticsText.text = TextLoaderManager.GetText(TextIds.Statistics.ToString());
        creditsText.text = TextLoaderManager.GetText(TextIds.Credits.ToString());
        dollarsText.text = TextLoaderManager.GetText(TextIds.Coins.ToString());
        xpPointsText.text = "XP " + TextLoaderManager.GetText(TextIds.Points.ToString());
        continueText.text = TextLoaderManager.GetText(TextIds.Continue.ToString());

        // The int ranges exclude their upper bounds, so the prizes are 10000 to 14999 dollars and
        // 10 to 19 coins.
        missionSoftCurrencyPrize = Random.Range(10000, 15000);
        missionHardCurrencyPrize = Random.Range(10, 20);
        missionXPPrize = MultiplayerLevelManager.Instance.GetXP();

        // The prizes are credited as soon as the popup starts, before any button is pressed.
        GameStatus.TotalDollars += missionSoftCurrencyPrize;
        GameStatus.AllTimeDollars += missionSoftCurrencyPrize;
        GameStatus.TotalCoins += missionHardCurrencyPrize;
        GameStatus.AllTimeCoins += missionHardCurrencyPrize;
        GameStatus.TotalXP += missionXPPrize;

        creditsValueText.text = missionHardCurrencyPrize.ToString("N0");
        dollarsValueText.text = missionSoftCurrencyPrize.ToString("N0");
        xpPointsValueText.text = missionXPPrize.ToString("N0");

        if (!Advertisements.Instance.IsRewardVideoAvailable())
        {
            // With no video ready, the reward button stays disabled for the life of the popup.
            videoRewardButton.interactable = false;
        }
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "ContinueButton")
        {
            DisablePopup();
            PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player); // Destroy player objects when leaving the room
            // Leaving the room makes Photon call OnLeftRoom below.
            PhotonNetwork.LeaveRoom(true);
        }

        // Watches reward video for doubling reward
        if (button.name == "RewardVideoButton")
        {
            // The button is disabled before the video starts so it cannot be pressed again while
            // the video plays.
            videoRewardButton.interactable = false;

            GameManager.Instance.Analytics.NewDesignEvent("VideoWatched:LevelComplete");
            Advertisements.Instance.ShowRewardedVideo(VideoRewardWasSeen);
        }

        if (button.name == "FacebookButton")
        {
            FbFunctions.Instance.ShareOnFacebook(FacebookShareSuccess);
        }

        if (button.name == "GooglePlusButton")
        {
            Application.OpenURL("https://plus.google.com/share?url=https%3A//play.google.com/store/apps/details?id=com.selvonex.flightsim2018");
        }
    }

    private void OnLeftRoom()
    {
        AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.MultiplayerInterface.ToString(),
                    InterfaceLoadingType.UseLoadingScreen);
    }

    private void FacebookShareSuccess()
    {

    }

    /// <summary>
    /// Check and get reward for reward video due complete
    /// </summary>
    private void VideoRewardWasSeen(bool complete)
    {
        // The flag makes the doubling apply once, even if the callback is reported more than once,
        // and an incomplete view adds nothing.
        if (complete && videoRewardWasSeen == false)
        {
            videoRewardWasSeen = true;
            // Adds the prize again, then doubles the shown value, e.g. 12000 added twice shows
            // 24,000.
            GameStatus.TotalDollars += missionSoftCurrencyPrize;
            GameStatus.AllTimeDollars += missionSoftCurrencyPrize;
            missionSoftCurrencyPrize *= 2;
            dollarsValueText.text = missionSoftCurrencyPrize.ToString("N0");
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Show interstitial when leaving
        Advertisements.Instance.ShowInterstitial();
    }
}

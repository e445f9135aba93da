/*
 * Daily reward popup that pays a fixed 50,000 dollars for watching a rewarded video, limited by a
 * cooldown timer borrowed from the parent garage interface. Start reads that timer, subscribes to
 * the garage's can-watch event and sets the button state; the event handler stops any countdown
 * and enables the button. After a video, the garage renews the timer and the popup re-reads it and
 * rechecks. OnDestroy removes the event subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : GenericPopup
{
    [SerializeField]
    private Text dailyRewardText;
    [SerializeField]
    private Text prizeText;
    [SerializeField]
    private Text watchText;
    [SerializeField]
    private MyButton watchVideoButton;
    private int prize=50000;

    private TimeManager rewardedVideoTimeManager;


    public override void Start()
    {
        base.Start();

        // The parent must be a garage interface, as both the timer and the renewal call come from
        // it.
        rewardedVideoTimeManager = parent.GetComponent<GarageInterface>().rewardedVideoTimeManager;
        GarageInterface.onCanWatchRewardedVideo += DailyRewardPopup_onCanWatchRewardedVideo;
        CheckTimeForRewardedVideo();

        
        dailyRewardText.text = TextLoaderManager.GetText(TextIds.DailyReward.ToString(),true);
        prizeText.text = prize.ToString("N0");
    }

    private void DailyRewardPopup_onCanWatchRewardedVideo()
    {
        // Stops the countdown polling so it no longer overwrites the Watch caption set next.
        CancelInvoke();
        watchVideoButton.interactable = true;
        watchText.text = TextLoaderManager.GetText(TextIds.Watch.ToString(), true);
    }

    void CheckTimeForRewardedVideo()
    {
        // While a saved cooldown exists the button is disabled and its caption is replaced by a
        // countdown refreshed every 0.3 seconds.
        if (rewardedVideoTimeManager.CheckIfExistInSave())
        {
            InvokeRepeating("ShowRemainingTime", 0.0f, 0.3f);
            watchVideoButton.interactable = false;
            watchText.text = string.Empty;
        }
        else
        {
            // With no cooldown the button is enabled only when an ad is ready; the caption reads
            // Watch in both cases.
            if (Advertisements.Instance.IsRewardVideoAvailable())
            {
                watchVideoButton.interactable = true;
                watchText.text = TextLoaderManager.GetText(TextIds.Watch.ToString(), true);
            }
            else
            {
                watchVideoButton.interactable = false;
                watchText.text = TextLoaderManager.GetText(TextIds.Watch.ToString(), true);
            }
        }
    }

    private void ShowRemainingTime()
    {
        watchText.text = rewardedVideoTimeManager.GetRemainingTime();
    }

    private void VideoWatched(bool complete)
    {
        if (complete)
        {
            // The reward goes to both the current and lifetime dollar totals, and is granted only
            // when the video finished.
            GameStatus.TotalDollars += prize;
            GameStatus.AllTimeDollars += prize;
            GameStatus.SaveGameStatus();
        }
        // The timer is renewed even for an incomplete video, and the parent's field is read again
        // so this popup follows whatever manager the renewal left there.
        parent.GetComponent<GarageInterface>().RenewTimeManager(true);
        rewardedVideoTimeManager = parent.GetComponent<GarageInterface>().rewardedVideoTimeManager;
        CheckTimeForRewardedVideo();
    }
    public override void PerformClickActionsPopup(GameObject button,int id)
    {
        base.PerformClickActionsPopup(button, id);
        if (button.name == "ShowVideoButton")
        {
            // The button is disabled before the video starts so repeated taps cannot request a
            // second video; VideoWatched restores its state.
            watchVideoButton.interactable = false;
            GameManager.Instance.Analytics.NewDesignEvent("VideoWatched:DailyReward");
            Advertisements.Instance.ShowRewardedVideo(VideoWatched);
        }
        if (button.name == "CancelButton")
        {
            ClosePopup();
        }
    }
    
    public override void OnDestroy()
    {
        base.OnDestroy();
        GarageInterface.onCanWatchRewardedVideo -= DailyRewardPopup_onCanWatchRewardedVideo;
    }
}

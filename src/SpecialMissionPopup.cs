/*
 * Shows progress toward three mission-count milestones and their prizes, all fixed by the
 * constants here. Start writes the prize and target labels and a counter of completed missions out
 * of the final target. It then fills three bars, each holding the fraction of missions done within
 * its own stage range. A bar is clamped at 0 below its range, and is set full with a completed
 * sprite once its target is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialMissionPopup : GenericPopup
{

    [SerializeField] private Text stage1PrizeDollarsText;
    [SerializeField] private Text stage2PrizeDollarsText;
    [SerializeField] private Text stage3PrizeCoinsText;
    [SerializeField] private Text stage3PrizeDollarsText;
    [SerializeField] private Text remainingMissions;

    [SerializeField] private Text stage1MissionsText;
    [SerializeField] private Text stage2MissionsText;
    [SerializeField] private Text stage3MissionsText;

    [SerializeField] private Image loadingBar1;
    [SerializeField] private Image loadingBar2;
    [SerializeField] private Image loadingBar3;

    [SerializeField] private Image stage1Image;
    [SerializeField] private Image stage2Image;
    [SerializeField] private Image stage3Image;
    [SerializeField] private Sprite completeSprite1;
    [SerializeField] private Sprite completeSprite2;
    [SerializeField] private Sprite completeSprite3;

    public const int stage1PrizeDollars = 500000;
    public const int stage2PrizeDollars = 1000000;
    public const int stage3PrizeDollars = 3000000;

    public const int stage3PrizeCoins = 5000;

    /// <summary>
    /// The targets are cumulative counts of completed missions, not per-stage counts.
    /// </summary>
    public const int stage1Missions = 10;
    public const int stage2Missions = 25;
    public const int stage3Missions = 50;

    private float percent;

    public override void Start()
    {
        base.Start();

        stage1PrizeDollarsText.text = stage1PrizeDollars.ToString("N0");
        stage2PrizeDollarsText.text = stage2PrizeDollars.ToString("N0");
        stage3PrizeDollarsText.text = stage3PrizeDollars.ToString("N0");
        stage3PrizeCoinsText.text = stage3PrizeCoins.ToString("N0");

        stage1MissionsText.text = stage1Missions.ToString();
        stage2MissionsText.text = stage2Missions.ToString();
        stage3MissionsText.text = stage3Missions.ToString();

        // The counter always compares against the final target, for example 12/50.
        remainingMissions.text = GameStatus.MissionCompleted + "/" + stage3Missions;

        // Bar 1 covers 0 to 10 missions, so 4 completed gives 0.4.
        if (GameStatus.MissionCompleted < stage1Missions)
        {
            loadingBar1.fillAmount = ((float)GameStatus.MissionCompleted / stage1Missions);
        }
        else
        {
            loadingBar1.fillAmount = 1;
            stage1Image.sprite = completeSprite1;
        }

        if (GameStatus.MissionCompleted < stage2Missions)
        {
            // Bar 2 covers missions 10 to 25. With 14 completed, (14 - 10) / 15 is about 0.27;
            // with 6 completed, the negative result is clamped to 0 below.
            percent = ((float)GameStatus.MissionCompleted - stage1Missions) / (stage2Missions - stage1Missions);      
            Debug.Log(percent);

            if (percent < 0)
            {
                percent = 0;
            }

            loadingBar2.fillAmount = percent;
        }
        else
        {
            loadingBar2.fillAmount = 1;
            stage2Image.sprite = completeSprite2;
        }

        if (GameStatus.MissionCompleted < stage3Missions)
        {
            // Bar 3 covers missions 25 to 50, so 30 completed gives 5 / 25 = 0.2.
            percent = ((float)GameStatus.MissionCompleted - stage2Missions) / (stage3Missions - stage2Missions);

            if (percent < 0)
            {
                percent = 0;
            }

            loadingBar3.fillAmount = percent;
        }
        else
        {
            loadingBar3.fillAmount = 1;
            stage3Image.sprite = completeSprite3;
        }
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            // DisablePopup runs before ClosePopup.
            DisablePopup();
            ClosePopup();
        }

    }
}

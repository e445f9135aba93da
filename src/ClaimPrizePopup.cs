/*
 * Seasonal event reward popup that grants the prize as soon as it is shown. Start reads the
 * claimed-stage counter, shows that stage's background and amounts, credits the reward and
 * advances the counter, which cycles 0 → 1 → 2 → 0. The claim button only closes the popup, since
 * the reward is already applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimPrizePopup : GenericPopup
{
    [SerializeField]
    private Text subtitleText;
    [SerializeField]
    private Image bgColor;
    [SerializeField]
    private Sprite stage1Sprite;
    [SerializeField]
    private Sprite stage2Sprite;
    [SerializeField]
    private Sprite stage3Sprite;

    [SerializeField]
    private GameObject doublePrizes;
    [SerializeField]
    private GameObject singlePrize;

    [SerializeField]
    private Text singleDollars;
    [SerializeField]
    private Text doubleDollars;
    [SerializeField]
    private Text doubleCoins;


    public override void Start()
    {
        base.Start();

        // Each branch returns after updating the counter, so one Start awards exactly one stage;
        // counter values outside 0–2 match no branch and change nothing.
        if (GameStatus.CurrentClaimedPrizes == 0)
        {
            subtitleText.text = "You completed STAGE 1 of the seasonal event";
            bgColor.sprite = stage1Sprite;

            doublePrizes.SetActive(false);
            singlePrize.SetActive(true);
            // Stages 1 and 2 use the single-prize layout with a dollar amount only.
            singleDollars.text = SpecialMissionPopup.stage1PrizeDollars.ToString("N0");

            // The counter is advanced together with the dollar credit, so the next opening shows
            // the following stage.
            GameStatus.CurrentClaimedPrizes = 1;
            GameStatus.TotalDollars += SpecialMissionPopup.stage1PrizeDollars;

            return;
        }

        if (GameStatus.CurrentClaimedPrizes == 1)
        {
            subtitleText.text = "You completed STAGE 2 of the seasonal event";
            bgColor.sprite = stage2Sprite;

            doublePrizes.SetActive(false);
            singlePrize.SetActive(true);
            singleDollars.text = SpecialMissionPopup.stage2PrizeDollars.ToString("N0");

            GameStatus.CurrentClaimedPrizes = 2;
            GameStatus.TotalDollars += SpecialMissionPopup.stage2PrizeDollars;

            return;
        }            
        
        if (GameStatus.CurrentClaimedPrizes == 2)
        {
            subtitleText.text = "You completed STAGE 3 of the seasonal event";
            bgColor.sprite = stage3Sprite;

            // Only the final stage switches to the two-prize layout, paying both dollars and
            // coins.
            doublePrizes.SetActive(true);
            singlePrize.SetActive(false);
            doubleDollars.text = SpecialMissionPopup.stage3PrizeDollars.ToString("N0");
            doubleCoins.text = SpecialMissionPopup.stage3PrizeCoins.ToString("N0");

            GameStatus.TotalDollars += SpecialMissionPopup.stage3PrizeDollars;
            GameStatus.TotalCoins += SpecialMissionPopup.stage3PrizeCoins;

            // Resetting both the stage counter and the mission counter starts the event over from
            // stage 1.
            GameStatus.CurrentClaimedPrizes = 0;
            GameStatus.MissionCompleted = 0;

            return;
        }
    }
    
    public override void PerformClickActionsPopup(GameObject button,int id)
    {
        base.PerformClickActionsPopup(button, id);
        if (button.name == "ClaimPrizeButton")
        {
            DisablePopup();
            ClosePopup();
        }
    }
}

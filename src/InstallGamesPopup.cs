/*
 * Offers free credits once for installing another app. Start shows either the "with prize" or the
 * "without prize" holder and button sprite, depending on whether GameStatus already records the
 * InstallGame reward. The install button grants the prize only while it is unclaimed, then opens
 * the store page and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstallGamesPopup : GenericPopup
{
    #region SerializedFields
    [SerializeField]
    private GameObject installWithPrizeHolder, installWithoutPrizeHolder;
    [SerializeField]
    private Image installButtonBg;
    [SerializeField]
    private Text installTitleText, installWithPrizeText, installWithoutPrizeText, prizeText;
    [SerializeField]
    private Sprite installWithPrizeSprite, installWithoutPrizeSprite;
    #endregion

    /// <summary>
    /// Credits added to TotalCoins and AllTimeCoins on the first install click, and shown as "+10".
    /// </summary>
    private int prize = 10;
    #region Methods

    public override void Start()
    {
        base.Start();
        installTitleText.text = TextLoaderManager.GetText(TextIds.Free.ToString()) + " " + TextLoaderManager.GetText(TextIds.Credits.ToString());
        installWithPrizeText.text = TextLoaderManager.GetText(TextIds.Install.ToString());
        installWithoutPrizeText.text = TextLoaderManager.GetText(TextIds.Install.ToString());
        prizeText.text = "+" + prize.ToString();

        //If the player did not install this game yet
        if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.InstallGame))
        {
            // This uses the same check as the click handler, so the prize visuals appear only
            // while the reward is still unclaimed.
            installWithPrizeHolder.SetActive(true);
            installWithoutPrizeHolder.SetActive(false);
            installButtonBg.sprite = installWithPrizeSprite;
        }
        else
        {
            installWithPrizeHolder.SetActive(false);
            installWithoutPrizeHolder.SetActive(true);
            installButtonBg.sprite = installWithoutPrizeSprite;

        }
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        //If we need to close the popup
        if (button.name == "CloseButton")
        {
            ClosePopup();
        }

        //If we want to open the other app
        if (button.name == "InstallButton")
        {
            //We prevent the player from the farming
            if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.InstallGame))
            {                
                // The category is recorded and saved right after the credits are added, so later
                // clicks fail the check and pay nothing.
                GameStatus.TotalCoins += prize;
                GameStatus.AllTimeCoins += prize;

                GameStatus.AddFreeCoinsCategory(FreeCoinsCategory.InstallGame);
                GameStatus.SaveGameStatus(false);                
            }
            // The store page opens and the popup closes on every install click, whether or not a
            // prize was paid.
            Application.OpenURL("https://apps.example/store/details?id=com.example.trainsim");
            ClosePopup();
        }
    }
    #endregion
}

/*
 * Confirmation dialog for starting over, with labels taken from the localized text table. Yes
 * wipes the saved progress, marks the next load as a new game and loads the map popup; No only
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
public class AreYouSurePopup : GenericPopup
{
    [SerializeField]
    private Text mainText;
    [SerializeField]
    private Text yesText;
    [SerializeField]
    private Text noText;

    public override void Start()
    {
        base.Start();
        mainText.text = TextLoaderManager.GetText(TextIds.YourProgressWillBeLost.ToString(), true);
        yesText.text = TextLoaderManager.GetText(TextIds.Yes.ToString(), true);
        noText.text = TextLoaderManager.GetText(TextIds.No.ToString(), true);
    }
    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "YesButton")
        {
            // The banner is hidden before progress is cleared and the map is loaded, so it is not
            // left showing over the new screen.
            Advertisements.Instance.HideBanner();
            GameStatus.ClearProgress();
            // The loading option is set before the load call so that whatever the map popup reads
            // on startup already sees a new game.
            GameStatus.currentLoadingOption = LoadGameOptions.NewGame;
            AssetsLoader.Load(PopupNames.MapPopup.ToString(), null);
        }
        if (button.name == "NoButton")
        {
            ClosePopup();
        }
    }
}

/*
 * Exit confirmation popup. Start fills the localized title and prompt, and clicks, routed by
 * button name, close the popup, quit the application or open an external store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPopup : GenericPopup
{

    #region SerializedFields
    [SerializeField]
    private Text titleText, takeALookText;
    #endregion

    #region Methods

    public override void Start()
    {
        base.Start();
        titleText.text = TextLoaderManager.GetText(TextIds.CoolGames.ToString()) + "!";
        takeALookText.text = TextLoaderManager.GetText(TextIds.TakeALookAtMoreGames.ToString()) + " Selvonex";
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        //If we need to close the popup
        if(button.name == "NoButton")
        {
            ClosePopup();
        }

        //If we want to quit the game
        if (button.name == "YesButton")
        {            
                // Application.Quit has no effect while running in the Unity editor.
                Application.Quit();
        }
        if (button.name == "MoreGamesButton")
        {
            Application.OpenURL("https://apps.example/store/dev?id=1000000000000000001");
        }
    }
    #endregion
}

/*
 * Connection-error popup that fills its title and body with localized text on Start and closes
 * when the button named CloseButton is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerErrorPopup : GenericPopup {

    public Text title;
    public Text body;

    public override void Start()
    {
        base.Start();
        title.text = TextLoaderManager.GetText(TextIds.ConnectionErrorTitle.ToString());
        body.text = TextLoaderManager.GetText(TextIds.ConnectionErrorBody.ToString());
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        // The base handler runs first on every click; closing depends only on the button's
        // GameObject name.
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            ClosePopup(true, null);
        }
    }



}

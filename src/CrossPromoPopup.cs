/*
 * Cross-promotion popup that shows an image prepared by GameManager and counts how the player
 * responds. Dismissing raises the CrossPromo counter by one, while tapping the image sets it to a
 * fixed value and opens the promotion link; both paths save through the ClosePopup override.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromoPopup : GenericPopup
{
    public Image bg;

    public override void Start()
    {
        base.Start();
        // The sprite is taken once and GameManager's reference is cleared, so the same image is
        // not shown again.
        bg.sprite=GameManager.Instance.PromoImage;
        GameManager.Instance.PromoImage = null;
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            GameStatus.CrossPromo = GameStatus.CrossPromo + 1;
            ClosePopup();
        }
        if (button.name == "BG")
        {
            GameStatus.CrossPromo =4;
            Application.OpenURL(GameManager.Instance.PromoURL);
            ClosePopup();
        }
    }

    public override void ClosePopup(bool _enableInterface = true, UnityEngine.Events.UnityAction actionWhenPopupCLoses = null)
    {
        // Saving here, before the base close, persists whichever counter change the click made,
        // whatever path closed the popup.
        GameStatus.SaveGameStatus();
        base.ClosePopup(_enableInterface, actionWhenPopupCLoses);
    }
}

/*
 * Asks the player to hold the device in its playing position and, on any button click, stores the
 * current accelerometer z reading as the tilt origin before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalibrateTiltPopup : GenericPopup
{
    [SerializeField]
    private Text mainText;
    [SerializeField]
    private Text secondText;

    public override void Start()
    {
        base.Start();
        mainText.text = TextLoaderManager.GetText(TextIds.TiltCalibrateInfo1.ToString(), true);
        secondText.text = TextLoaderManager.GetText(TextIds.TiltCalibrateInfo2.ToString(), true);
    }    
    public override void PerformClickActionsPopup(GameObject button,int id)
    {
        base.PerformClickActionsPopup(button, id);

        // The same reading goes to either the multiplayer or the single-player level manager,
        // chosen by the global multiplayer flag.
        if (GameManager.multiplayer)
        {
            // The origin is sampled at the moment of the click, so the device's pose at that
            // instant becomes the new neutral tilt.
            MultiplayerLevelManager.Instance.UpdateOrigin(Input.acceleration.z);
        }
        else
        {
            LevelManager.Instance.UpdateOrigin(Input.acceleration.z);
        }
        ClosePopup();
    }
}

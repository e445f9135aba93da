/*
 * In-game menu popup handled by button name. Its buttons load the garage scene behind a loading
 * screen, resume by closing the popup, or store a chosen input scheme in the settings manager and
 * then close. ShowAds counts calls in GameStatus and shows an interstitial on each multiple of
 * interstitialFrequency.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameMenuPopup : GenericPopup {
    #region Methods


    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        //If we want to go to garage
        if (button.name == "GarageButton")
        {
            AssetsLoader.Load(SceneNames.Garage.ToString(), GUIInterfaceNames.GarageInterface.ToString() ,InterfaceLoadingType.UseLoadingScreen);
        }

        //When we need to close the popup
        if (button.name == "ResumeButton")
        {
            ClosePopup();
        }

        if (button.name == "KeyBoardButton")
        {
            // Each input button writes its scheme to SettingsManager.SelectedInput and then closes
            // the menu.
            Singleton<GameManager>.Instance.SettingsManager.SelectedInput = InputOptions.Keyboard;
            ClosePopup();
        }

        if (button.name == "ArrowsButton")
        {
            Singleton<GameManager>.Instance.SettingsManager.SelectedInput = InputOptions.Arrows;
            ClosePopup();
        }

        if (button.name == "TiltButton")
        {
            Singleton<GameManager>.Instance.SettingsManager.SelectedInput = InputOptions.Tilt;
            ClosePopup();
        }

        if (button.name == "JoystickButton")
        {
            Singleton<GameManager>.Instance.SettingsManager.SelectedInput = InputOptions.Joystick;
            ClosePopup();
        }
    }


    private void ShowAds()
    {
        // The counter grows on every call, even when no ad is shown. Example: with
        // interstitialFrequency 3, the counts 3, 6 and 9 pass the modulo test, but an interstitial
        // must also be available and ads must not have been removed.
        GameStatus.showInterstitialNumber++;
        //If this is a multipliable number of levelFinished=> show interstitial
        if (GameStatus.showInterstitialNumber % GameStatus.interstitialFrequency == 0 && Advertisements.Instance.IsInterstitialAvailable() && !GameStatus.AdsFree)
        {
            Advertisements.Instance.ShowInterstitial(CompleteMethodInterstitial);
        }
    }

    /// <summary>
    /// Empty completion callback; nothing runs after the interstitial closes.
    /// </summary>
    private void CompleteMethodInterstitial()
    {
    }



    public override void OnDestroy()
    {
        base.OnDestroy();        
    }
    #endregion
}

/*
 * Cloud save menu whose labels are assembled from localized words. Save and Load record the chosen
 * operation in GameStatus and close the popup; OnDestroy then opens the save/load cloud popup on
 * the current interface. Close reopens the parent popup instead, and login starts the social login
 * flow.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudPopup : GenericPopup
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text saveGameText;
    [SerializeField]
    private Text loadGameText;
    [SerializeField]
    private Text loginText;
    /// <summary>
    /// True means closing should not chain to the save/load popup; it is reset to true at the start
    /// of every click.
    /// </summary>
    private bool closePopup = true;
    public override void Start()
    {
        base.Start();
        // The title is three localized words joined with spaces, so word order follows the code
        // rather than the translation.
        titleText.text = TextLoaderManager.GetText(TextIds.Cloud.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Save.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Game.ToString(), true);
        saveGameText.text = TextLoaderManager.GetText(TextIds.Save.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Game.ToString(), true);
        loadGameText.text = TextLoaderManager.GetText(TextIds.Load.ToString(), true) + " " + TextLoaderManager.GetText(TextIds.Game.ToString(), true);
        loginText.text = TextLoaderManager.GetText(TextIds.Login.ToString(), true) + "/" + TextLoaderManager.GetText(TextIds.Register.ToString(), true);
    }

    public override void PerformClickActionsPopup(GameObject button,int id)
    {
        base.PerformClickActionsPopup(button, id);
        closePopup = true;
        if (button.name == "CloseButton")
        {
            AssetsLoader.Load(PopupNames.ParentPopup.ToString(), null);
        }
        if (button.name == "SaveGameButton")
        {
            closePopup = false;
            // The chosen operation is stored globally because the next popup is created later,
            // from OnDestroy, and must read it there.
            GameStatus.saveLoadCloudOperation = Operation.Save;
            ClosePopup();
        }
        if (button.name == "LoadGameButton")
        {
            closePopup = false;
            GameStatus.saveLoadCloudOperation = Operation.Load;
            ClosePopup();
        }
        if(button.name== "LoginButton")
        {
            FbFunctions.Instance.CallFBLogin(FacebookLoginSuccess, FacebookLoginFail);
        }
    }


    private void FacebookLoginSuccess()
    {

    }

    private void FacebookLoginFail()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Only Save or Load clicks clear the flag, so only they lead to the save/load cloud popup
        // being loaded onto the current interface.
        if (!closePopup)
        {
            AssetsLoader.Load(PopupNames.SaveLoadCloudPopup.ToString(), AssetsLoader.GetCurrentInterface().GetComponent<GenericInterfaceController>());
        }
    }
}

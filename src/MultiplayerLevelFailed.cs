/*
 * Shows the failed-match popup, and its Continue button leaves the Photon room before OnLeftRoom
 * returns to the multiplayer screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerLevelFailed : GenericPopup
{
    [SerializeField]
    private Text jobFailedText;

    public override void Start()
    {
        base.Start();
        jobFailedText.text = TextLoaderManager.GetText(TextIds.JobFailed.ToString()) + " !";
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if(button.name == "ContinueButton")
        {
            DisablePopup();
            PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player); // Destroy player objects when leaving the room
            // Leaving the room makes Photon call OnLeftRoom, which loads the multiplayer interface
            // again.
            PhotonNetwork.LeaveRoom(true);
        }
    }

    private void OnLeftRoom()
    {
        AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.MultiplayerInterface.ToString(),
                    InterfaceLoadingType.UseLoadingScreen);
    }
}

/*
 * Receives Photon RPCs for the multiplayer waiting and start flow and forwards them to the
 * MultiplayerWaitingInterface object found by name, or to the game's asset loader.
 */
using UnityEngine;

public class LoadMultiplayerGame : MonoBehaviour
{
    #region Members
    GameStatusTracker gameStatus;

    public Transform[] planePositions;
    public Transform mainCamera;

    #endregion

    public GameStatusTracker GameStatus
    {
        get
        {
            // The tracker is fetched from GameManager on first read and cached after that.
            if (gameStatus == null)
            {
                gameStatus = Singleton<GameManager>.Instance.GameStatus;
            }

            return gameStatus;
        }
    }

    public void SetBot()
    {
    }


    [PunRPC]
    void GameOn()
    {
        // Loads the multiplayer game scene with its in-game interface behind a loading screen.
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.MultiplayerGame.ToString(), "MultiplayerInGameInterface",
           InterfaceLoadingType.UseLoadingScreen, true);
    }

    [PunRPC]
    void ShowPannel()
    {
        GameObject.Find("MultiplayerWaitingInterface").GetComponent<MultiplayerWaitingInterface>().ShowPannel();
    }

    [PunRPC]
    void SetPlayerColor(string playerName)
    {
        // The RPC carries a player name; every client receives it, but only the one whose nickname
        // matches changes its color.
        if (playerName == PhotonNetwork.player.NickName)
        {
            UnityEngine.Debug.Log("SetPlayerColor" + PhotonNetwork.player.NickName);
            GameObject.Find("MultiplayerWaitingInterface").GetComponent<MultiplayerWaitingInterface>().SetPlayerColor();
        }
    }

    [PunRPC]
    void ColorRequested(string playerName)
    {
        // Only the master client handles color requests, so one client decides for the room.
        if (PhotonNetwork.isMasterClient)
        {
            GameObject.Find("MultiplayerWaitingInterface").GetComponent<MultiplayerWaitingInterface>().ColorRequested(playerName);
        }
    }


}

/*
 * Receives Photon RPCs for a multiplayer race. StartRace passes the shared start time to
 * MultiplayerLevelManager.StartGame. Start resets the static log text to its header and caches the
 * PhotonView.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class Sync : MonoBehaviour {
    PhotonView view;

    float newPoz;
    float step = 0.01f;
    double time;
    float velocity;
    float RPM;
    static float acc;
    public static string myMultiplayerLog;
    bool updateRequired;
    public GUIStyle myStyle;
    public GUIStyle otherStyle;
    public void Start() {
        myMultiplayerLog = "Mine:\n";
        view = GetComponent<PhotonView>();
    }
    [PunRPC]
    public void RaceFinished(float botTime)
    {
        
    }
  
    /// <summary>
    /// startTime is a network time value sent by the caller, so every client starts from the same
    /// moment.
    /// </summary>
    [PunRPC]
    public void StartRace(double startTime) {
        
        Singleton<MultiplayerLevelManager>.Instance.StartGame(startTime);
    }
    [PunRPC]
    public void UpdatePosition(float distance, double time)
    {
        
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

    }
}

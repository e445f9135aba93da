// Stand-in for PUN 1's PhotonPlayer: a client in a room, with its custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(string nickName) { NickName = nickName; }

    // Actor number in the current room; -1 outside a room.
    public int ID { get; internal set; } = -1;
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
    }
}

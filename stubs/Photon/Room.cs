// Stand-in for PUN 1's RoomInfo, Room and RoomOptions; a Room is the server's own record of the room.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int nextActor = 1;
    protected bool open, visible;
    protected int maxPlayers;

    internal RoomInfo(string name) { Name = name; }

    public string Name { get; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsOpen { get { return open; } }
    public bool IsVisible { get { return visible; } }
    public int MaxPlayers { get { return maxPlayers; } }
    public int PlayerCount { get { return players.Count; } }
}

public class Room : RoomInfo
{
    internal Room(string name, int maxPlayers, bool open, bool visible, Hashtable props) : base(name)
    {
        this.maxPlayers = maxPlayers; this.open = open; this.visible = visible;
        CustomProperties.Merge(props);
    }

    public new bool IsOpen { get { return open; } set { open = value; PhotonServer.RoomChanged(); } }
    public new bool IsVisible { get { return visible; } set { visible = value; PhotonServer.RoomChanged(); } }
    public new int MaxPlayers { get { return maxPlayers; } set { maxPlayers = value; PhotonServer.RoomChanged(); } }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        PhotonServer.RoomChanged();
    }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomRoomProperties { get; set; }
    public string[] CustomRoomPropertiesForLobby { get; set; }
}

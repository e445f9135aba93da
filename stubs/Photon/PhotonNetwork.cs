// Stand-in for PUN 1's PhotonNetwork: this client's side of the in-process game server (PhotonServer).
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using S = PhotonServer;

public static class PhotonNetwork
{
    public static readonly ServerSettings PhotonServerSettings = new ServerSettings();

    public static bool connected { get { return S.connected; } }
    public static PhotonPlayer player { get { return S.player; } }
    public static string playerName { get { return S.player.NickName; } set { S.player.NickName = value; } }
    public static Room room { get { return S.room; } }
    public static bool isMasterClient { get { return S.room != null && S.room.master == S.player; } }
    public static double time { get { return S.clock; } }

    public static PhotonPlayer[] otherPlayers
    {
        get { return S.room == null ? new PhotonPlayer[0] : S.room.players.Where(p => p != S.player).ToArray(); }
    }

    // Players on the master server outside rooms: this client when it is there, plus those the host set.
    public static int countOfPlayersOnMaster
    {
        get { return S.PlayersOnMaster + (S.connected && S.room == null ? 1 : 0); }
    }

    /// <summary>
    /// gameVersion is ignored, so clients of any version meet. In PUN it becomes part of the app
    /// version, and only clients with the same version are matched.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (S.connected || S.connecting) return false;
        S.connecting = true;
        S.Later(() =>
        {
            if (!S.connecting) return;
            S.connecting = false;
            if (S.FailNextConnect)
            {
                S.FailNextConnect = false;
                S.Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                return;
            }
            S.connected = true;
            S.Send("OnConnectedToPhoton");
            S.Send("OnConnectedToMaster");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (!S.connected && !S.connecting) return;
        S.connecting = false;
        S.Later(() =>
        {
            if (!S.connected) return;
            if (S.room != null) S.LeaveRoom();
            S.connected = false;
            S.inLobby = false;
            S.Send("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!S.connected || S.room != null) return false;
        S.Later(() =>
        {
            S.inLobby = true;
            S.lobbyChanged = false;
            S.Send("OnJoinedLobby");
            S.Send("OnReceivedRoomListUpdate");
        });
        return true;
    }

    // The lobby lists the visible rooms on the server. One lobby is enough: an unnamed lobby (TypedLobby.Default) puts a
    // room in the lobby its creator is in, and the game creates and joins at random only from inside lobby "aaa".
    public static RoomInfo[] GetRoomList()
    {
        return S.inLobby ? S.Rooms.Where(r => r.IsVisible).ToArray<RoomInfo>() : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!S.connected || S.room != null) return false;
        var options = roomOptions ?? new RoomOptions();
        var name = roomName ?? Guid.NewGuid().ToString();
        var props = new Hashtable();
        props.Merge(options.CustomRoomProperties);
        S.Later(() =>
        {
            if (S.room != null) return;
            if (S.RefuseNextCreate)
            {
                S.RefuseNextCreate = false;
                S.Send("OnPhotonCreateRoomFailed", (object)new object[] { ErrorCode.ServerFull, "Server full" });
                return;
            }
            if (S.FindRoom(name) != null)
            {
                S.Send("OnPhotonCreateRoomFailed", (object)new object[] { ErrorCode.GameIdAlreadyExists, "A game with the specified id already exist." });
                return;
            }
            var created = new Room(name, options.MaxPlayers, true, options.IsVisible, props);
            S.Rooms.Add(created);
            S.Enter(created);
            S.Send("OnCreatedRoom");
            S.Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!S.connected || S.room != null) return false;
        S.Later(() =>
        {
            var r = S.FindRoom(roomName);
            string error = r == null ? "Game does not exist" : !r.IsOpen ? "Game closed" : S.Full(r) ? "Game full" : null;
            if (error != null)
            {
                S.Send("OnPhotonJoinRoomFailed", (object)new object[] { (short)(r == null ? 32758 : !r.IsOpen ? 32764 : 32765), error });
                return;
            }
            S.Enter(r);
            S.Send("OnJoinedRoom");
        });
        return true;
    }

    // Matches an open, visible room with a free seat, the expected size (0: any) and equal values for every expected property.
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!S.connected || S.room != null) return false;
        S.Later(() =>
        {
            var r = S.Rooms.FirstOrDefault(x => x.IsOpen && x.IsVisible && !S.Full(x)
                && (expectedMaxPlayers == 0 || x.MaxPlayers == expectedMaxPlayers)
                && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(kv => Equals(x.CustomProperties[kv.Key], kv.Value))));
            if (r == null)
            {
                S.Send("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
                return;
            }
            S.Enter(r);
            S.Send("OnJoinedRoom");
        });
        return true;
    }

    // After leaving, the client is back on the master server.
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        // becomeInactive is ignored, so the player always leaves for good. In PUN it can keep the
        // player inactive in the room for a rejoin.
        if (S.room == null) return false;
        S.Later(() =>
        {
            if (S.room == null) return;
            S.LeaveRoom();
            S.Send("OnLeftRoom");
            S.Later(() => { if (S.connected && S.room == null) S.Send("OnConnectedToMaster"); });
        });
        return true;
    }

    // Creates the prefab from Resources as this player's networked object.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (S.room == null)
        {
            Debug.Log("PhotonNetwork.Instantiate " + prefabName + ": not in a room");
            return null;
        }
        // The group argument is ignored here. In PUN it sets the object's interest group.
        return S.Instantiate(S.player, prefabName, position, rotation);
    }

    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        // The objects are destroyed only on this client, with no check. In PUN only the master
        // client may do this for another player, and the other clients are told.
        S.DestroyObjects(o => o.owner == targetPlayer);
    }
}

// Host side of the in-process stand-in for Photon's game and chat servers; also keeps this client's state.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public record SentRpc(PhotonView View, string Method, PhotonTargets Target, object[] Args);

public static class PhotonServer
{
    // Rooms on the server, made by this client or added by the host as other clients' rooms.
    public static readonly List<Room> Rooms = new List<Room>();
    // Every RPC this client sent, in order.
    public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();
    // The next ConnectUsingSettings fails (once).
    public static bool FailNextConnect;
    // The server refuses the next CreateRoom (once), as when it is full.
    public static bool RefuseNextCreate;
    public static int PlayersOnMaster;

    internal static PhotonPlayer player;
    internal static Room room;
    internal static bool connected, connecting, inLobby, lobbyChanged;
    internal static double clock;
    internal static readonly List<PhotonView> views = new List<PhotonView>();
    internal static readonly List<ChatClient> chatClients = new List<ChatClient>();
    static readonly List<(PhotonPlayer owner, GameObject go)> instantiated = new List<(PhotonPlayer, GameObject)>();
    static readonly List<Action> pending = new List<Action>();
    static readonly Action frameHook = Frame;
    static int lastViewId;

    static PhotonServer()
    {
        Host.Resetting += Reset;
        Reset();
    }

    static void Reset()
    {
        Rooms.Clear(); SentRpcs.Clear(); views.Clear(); chatClients.Clear(); instantiated.Clear(); pending.Clear();
        FailNextConnect = RefuseNextCreate = false; PlayersOnMaster = 0;
        player = new PhotonPlayer("");
        room = null;
        connected = connecting = inLobby = lobbyChanged = false;
        clock = 0;
        lastViewId = 0;
    }

    // ---- host side: what other clients do ----

    // Another client's room, its creator (with the player properties its game set) inside as master.
    public static Room AddRoom(string name, string creatorNickName, int maxPlayers = 6, bool open = true, bool visible = true, Hashtable customProperties = null, Hashtable creatorProperties = null)
    {
        var r = new Room(name, maxPlayers, open, visible, customProperties);
        var creator = new PhotonPlayer(creatorNickName);
        creator.CustomProperties.Merge(creatorProperties);
        AddTo(r, creator);
        Rooms.Add(r);
        RoomChanged();
        return r;
    }

    // Another client joins this client's room; OnPhotonPlayerConnected follows next frame.
    public static PhotonPlayer AddPlayer(string nickName, Hashtable customProperties = null)
    {
        var r = room ?? throw new InvalidOperationException("not in a room");
        var p = new PhotonPlayer(nickName);
        p.CustomProperties.Merge(customProperties);
        p.ID = r.nextActor++;
        Later(() =>
        {
            r.players.Add(p);
            RoomChanged();
            if (r == room) Send("OnPhotonPlayerConnected", p);
        });
        return p;
    }

    // The player leaves its room: its networked objects go, and a new master is chosen if it was the master.
    public static void RemovePlayer(PhotonPlayer p)
    {
        Later(() =>
        {
            var r = RoomOf(p);
            if (r == null) return;
            bool wasMaster = r.master == p;
            Remove(r, p);
            DestroyObjects(o => o.owner == p);
            if (r != room) return;
            if (wasMaster) Send("OnMasterClientSwitched", r.master);
            Send("OnPhotonPlayerDisconnected", p);
        });
    }

    // An RPC from another client on this view; it runs next frame if the target includes this client.
    public static void SendRpc(PhotonView view, string methodName, PhotonTargets target, params object[] args)
    {
        Later(() =>
        {
            if (room == null || view == null || target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
            view.Execute(methodName, args ?? new object[0]);
        });
    }

    // The owner's serialized values for a remote view; its components read them next frame.
    public static void Feed(PhotonView view, params object[] values)
    {
        Later(() => { if (view != null) view.Serialize(new PhotonStream(false, values)); });
    }

    // The values this client's view wrote in its last serialization (null before any).
    public static object[] LastState(PhotonView view) { return view.lastState; }

    // A networked object of that player, from the prefab in Resources (another player's PhotonNetwork.Instantiate arriving here).
    public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.Log("Photon: no prefab at Resources/" + prefabName);
            return null;
        }
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        foreach (var v in go.GetComponents<PhotonView>())
        {
            v.ownerId = owner.ID;
            v.viewID = NextViewId();
        }
        instantiated.Add((owner, go));
        return go;
    }

    // A chat message from another user on a channel; subscribers get it on their next Service().
    public static void PublishChat(string sender, string channelName, object message)
    {
        foreach (var c in chatClients.ToArray()) c.Receive(channelName, sender, message);
    }

    // ---- this client's plumbing ----

    internal static void Later(Action action)
    {
        if (!Host.FrameHooks.Contains(frameHook)) Host.FrameHooks.Add(frameHook);
        pending.Add(action);
    }

    internal static void Send(string methodName, params object[] args) { Host.SendToAll(methodName, args); }

    internal static void RoomChanged()
    {
        lobbyChanged = true;
        if (!Host.FrameHooks.Contains(frameHook)) Host.FrameHooks.Add(frameHook);
    }

    // Once a frame: answers and events that arrived, the lobby list update, then this client's views write their state.
    static void Frame()
    {
        clock += Time.unscaledDeltaTime;
        var now = pending.ToArray();
        pending.Clear();
        foreach (var action in now) action();
        if (lobbyChanged && inLobby) Send("OnReceivedRoomListUpdate");
        lobbyChanged = false;
        if (room == null) return;
        foreach (var v in views.ToArray())
            if (v != null && v.isMine && v.gameObject.activeInHierarchy) v.Serialize(new PhotonStream(true, null));
    }

    internal static Room FindRoom(string name) { return Rooms.FirstOrDefault(r => r.Name == name); }
    internal static Room RoomOf(PhotonPlayer p) { return Rooms.FirstOrDefault(r => r.players.Contains(p)); }
    internal static bool Full(Room r) { return r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers; }
    internal static int NextViewId() { return ++lastViewId; }

    internal static PhotonPlayer FindPlayer(int id)
    {
        return room == null ? null : room.players.FirstOrDefault(p => p.ID == id);
    }

    static void AddTo(Room r, PhotonPlayer p)
    {
        p.ID = r.nextActor++;
        r.players.Add(p);
        if (r.master == null) r.master = p;
    }

    static void Remove(Room r, PhotonPlayer p)
    {
        r.players.Remove(p);
        p.ID = -1;
        if (r.master == p) r.master = r.players.FirstOrDefault();
        if (r.PlayerCount == 0) Rooms.Remove(r);
        RoomChanged();
    }

    internal static void Enter(Room r)
    {
        inLobby = false;
        AddTo(r, player);
        room = r;
        RoomChanged();
    }

    // Leaving destroys every networked object here, as PUN does.
    internal static void LeaveRoom()
    {
        Remove(room, player);
        room = null;
        DestroyObjects(o => true);
    }

    internal static void DestroyObjects(Func<(PhotonPlayer owner, GameObject go), bool> which)
    {
        var gone = instantiated.Where(which).ToArray();
        instantiated.RemoveAll(o => gone.Any(g => ReferenceEquals(g.go, o.go)));
        foreach (var o in gone)
            if (o.go != null) UnityEngine.Object.Destroy(o.go);
    }
}

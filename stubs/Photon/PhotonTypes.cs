// Stand-in for PUN 1's small types: PunRPC, PhotonTargets, DisconnectCause, ErrorCode, PhotonStream, PhotonMessageInfo, ServerSettings, Photon.MonoBehaviour.
using System;
using System.Collections.Generic;

public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient }

public enum DisconnectCause { ExceptionOnConnect }

public class ErrorCode
{
    public const short GameIdAlreadyExists = 32766;
    public const short ServerFull = 32762;
}

public enum LobbyType { Default }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby("", LobbyType.Default);

    public TypedLobby(string name, LobbyType type) { }
}

public class ServerSettings
{
    public string ChatAppID = "in-process-chat";
}

// Written by the owner's OnPhotonSerializeView, read back in the same order on the other side.
public class PhotonStream
{
    readonly List<object> items;
    int next;

    internal PhotonStream(bool writing, object[] values)
    {
        isWriting = writing;
        items = values == null ? new List<object>() : new List<object>(values);
    }

    public bool isWriting { get; }
    public void SendNext(object obj) { items.Add(obj); }
    public object ReceiveNext() { return items[next++]; }
    internal object[] ToArray() { return items.ToArray(); }
}

public struct PhotonMessageInfo
{
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

// Stand-in for PUN 1's PhotonView: ownership, RPCs to the [PunRPC] methods on its GameObject, serialize streams.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    // Actor number of the owner; 0 for a scene view, which the master client controls.
    public int ownerId;
    internal object[] lastState;

    public PhotonPlayer owner { get { return PhotonServer.FindPlayer(ownerId); } }

    public bool isMine
    {
        get { return PhotonNetwork.room != null && (ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    void Awake()
    {
        if (viewID == 0) viewID = PhotonServer.NextViewId();
        PhotonServer.views.Add(this);
    }

    void OnDestroy() { PhotonServer.views.RemoveAll(v => ReferenceEquals(v, this)); }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.room == null)
        {
            Debug.Log("RPC " + methodName + " not sent: not in a room");
            return;
        }
        PhotonServer.SentRpcs.Add(new SentRpc(this, methodName, target, parameters));
        if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)
            Execute(methodName, parameters);
    }

    internal void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = Find(mb.GetType(), methodName, true, args.Length);
            if (m == null) continue;
            found = true;
            Call(mb, m, args);
        }
        if (!found) Debug.Log("PhotonView " + viewID + " has no [PunRPC] method " + methodName);
    }

    // Writing: the owner's components fill the stream. Reading: the components take the values in the same order.
    internal void Serialize(PhotonStream stream)
    {
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            // A script writes only once its Start has run.
            if (stream.isWriting && !mb.started) continue;
            var m = Find(mb.GetType(), "OnPhotonSerializeView", false, 1);
            if (m != null) Call(mb, m, new object[] { stream });
        }
        if (stream.isWriting) lastState = stream.ToArray();
    }

    // Any visibility, inherited too; the last parameter may take a PhotonMessageInfo.
    static MethodInfo Find(Type type, string name, bool rpc, int argCount)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || rpc && !m.IsDefined(typeof(PunRPC), true)) continue;
                var ps = m.GetParameters();
                if (ps.Length == argCount || ps.Length == argCount + 1 && ps[argCount].ParameterType == typeof(PhotonMessageInfo))
                    return m;
            }
        }
        return null;
    }

    static void Call(object target, MethodInfo m, object[] args)
    {
        if (m.GetParameters().Length > args.Length) args = args.Append(new PhotonMessageInfo()).ToArray();
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Throw(e.InnerException); }
    }
}

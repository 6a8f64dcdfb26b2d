// Stand-in for Photon PUN's networked objects: PhotonView, [PunRPC], RPC targets, the message info,
// the Photon.MonoBehaviour / Photon.PunBehaviour bases and GameObject.GetPhotonView(). With one
// client, RPC calls the [PunRPC] methods of that name on the view's object when the target includes
// this client (Others reach no one): at once, or two frames later when sent via the server online.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView view;

        public PhotonView photonView
        {
            get
            {
                if (view == null) view = GetComponent<PhotonView>();
                return view;
            }
        }
    }

    /// <summary>Receives PUN's callbacks as overridable methods (sent by name like the others).</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute { }

public enum PhotonTargets { All, Others, AllBuffered, AllViaServer, AllBufferedViaServer }

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    internal PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }

    public static bool GetActive(this GameObject go) { return go.activeInHierarchy; }
}

public class PhotonView : Photon.MonoBehaviour
{
    static readonly Dictionary<string, MethodInfo[]> rpcMethods = new Dictionary<string, MethodInfo[]>();

    int id;
    /// <summary>Owner's player ID; 0 for a scene object, owned by the master client.</summary>
    internal int ownerId;

    public int viewID
    {
        get { return id; }
        set
        {
            PhotonNetwork.RegisterView(id, value, this);
            id = value;
        }
    }

    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

    /// <summary>Owned by this client, or a scene object (or one whose owner is not in the room) while this client is master.</summary>
    public bool isMine
    {
        get
        {
            return ownerId == PhotonNetwork.player.ID || (PhotonNetwork.FindPlayer(ownerId) == null && PhotonNetwork.isMasterClient);
        }
    }

    // A view placed in a scene (or copied outside PhotonNetwork.Instantiate) gets a free scene view ID.
    void Awake()
    {
        if (id == 0 || PhotonNetwork.ViewIdTaken(id, this)) id = 0;
        viewID = id != 0 ? id : PhotonNetwork.AllocateViewID(0);
    }

    void OnDestroy() { PhotonNetwork.RegisterView(id, 0, this); }

    public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner.ID); }

    public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        var sender = PhotonNetwork.player;
        var args = parameters ?? new object[0];
        switch (target)
        {
            case PhotonTargets.Others:
                return;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                if (!PhotonNetwork.offlineMode)
                {
                    PhotonNetwork.SendViaServer(() => Execute(methodName, args, sender));
                    return;
                }
                break;
        }
        Execute(methodName, args, sender);
    }

    void Execute(string methodName, object[] args, PhotonPlayer sender)
    {
        if (this == null) return;
        bool found = false;
        foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (var method in RpcMethods(behaviour.GetType(), methodName))
            {
                var call = Arguments(method, args, sender);
                if (call == null) continue;
                found = true;
                var target = behaviour;
                Host.Guard(() =>
                {
                    if (method.Invoke(target, call) is IEnumerator routine) target.StartCoroutine(routine);
                });
                break;
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + id + " has no method \"" + methodName + "\" marked with [PunRPC] that takes " + args.Length + " argument(s)");
    }

    static MethodInfo[] RpcMethods(Type type, string name)
    {
        string key = type.FullName + ":" + name;
        if (rpcMethods.TryGetValue(key, out var found)) return found;
        var list = new List<MethodInfo>();
        for (var t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.IsDefined(typeof(PunRPCAttribute), true)
                    && !list.Any(seen => seen.GetBaseDefinition() == m.GetBaseDefinition()))
                    list.Add(m);
        return rpcMethods[key] = list.ToArray();
    }

    /// <summary>The call's arguments if the method takes them (with a PhotonMessageInfo last, if it declares one), else null.</summary>
    static object[] Arguments(MethodInfo method, object[] args, PhotonPlayer sender)
    {
        var ps = method.GetParameters();
        bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length != args.Length && !withInfo) return null;
        for (int i = 0; i < args.Length; i++)
        {
            var type = ps[i].ParameterType;
            if (args[i] == null ? type.IsValueType && Nullable.GetUnderlyingType(type) == null : !type.IsInstanceOfType(args[i]))
                return null;
        }
        return withInfo ? args.Concat(new object[] { new PhotonMessageInfo(sender) }).ToArray() : args;
    }
}

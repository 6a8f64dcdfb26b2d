// Stand-in for Photon PUN (multiplayer service): a loopback with one client. Connecting succeeds
// on a later frame and sends PUN's callbacks by name to every MonoBehaviour. Rooms are local, this
// client their only player and master; offline mode gives an offline room. Instantiate creates the
// registered prefab and numbers its PhotonViews. Messages sent "via server" come back two frames
// later (one when SendOutgoingCommands sends them at once).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum CustomAuthenticationType : byte { Custom = 0, None = byte.MaxValue }

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
}

public class PhotonPlayer
{
    public int ID { get; private set; }
    public bool IsLocal { get; private set; }
    public string NickName { get; set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = name ?? "";
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet) CustomProperties[pair.Key] = pair.Value;
    }

    /// <summary>The player in the room with the next higher ID, wrapping to the lowest; null with fewer than two.</summary>
    public PhotonPlayer GetNext()
    {
        var players = PhotonNetwork.playerList;
        if (players.Length < 2) return null;
        PhotonPlayer next = null, lowest = this;
        foreach (var p in players)
        {
            if (p.ID < lowest.ID) lowest = p;
            else if (p.ID > ID && (next == null || p.ID < next.ID)) next = p;
        }
        return next ?? lowest;
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;

    internal Room(string name, RoomOptions options, PhotonPlayer creator)
    {
        Name = name;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
        if (options != null)
        {
            MaxPlayers = options.MaxPlayers;
            IsOpen = options.IsOpen;
            IsVisible = options.IsVisible;
            if (options.CustomRoomProperties != null) SetCustomProperties(options.CustomRoomProperties);
        }
        else IsOpen = IsVisible = true;
        players.Add(creator);
        master = creator;
    }

    public string Name { get; private set; }
    /// <summary>0 means no limit.</summary>
    public int MaxPlayers { get; set; }
    public int PlayerCount { get { return players.Count; } }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    /// <summary>Merges the properties; a null value removes its key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet)
        {
            if (pair.Value == null) CustomProperties.Remove(pair.Key);
            else CustomProperties[pair.Key] = pair.Value;
        }
    }
}

public static class PhotonNetwork
{
    static PhotonNetwork()
    {
        Host.OnReset += Reset;
        Reset();
    }

    const int MaxViewIds = 1000;

    static bool offline;
    static ConnectionState state;
    static Room currentRoom;
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly Dictionary<int, int> lastViewSubId = new Dictionary<int, int>();
    static readonly List<Action> outgoing = new List<Action>();

    public static bool autoJoinLobby = true;
    public static AuthenticationValues AuthValues;
    public static PhotonPlayer player { get; private set; }
    /// <summary>Not PUN's but the host's: the players the service counts in the game's other rooms.</summary>
    public static int playersInOtherRooms;
    public static string gameVersion { get; private set; }
    public static bool insideLobby { get; private set; }

    static void Reset()
    {
        offline = false;
        autoJoinLobby = true;
        AuthValues = null;
        player = new PhotonPlayer(true, 1, "");
        playersInOtherRooms = 0;
        state = ConnectionState.Disconnected;
        currentRoom = null;
        gameVersion = null;
        insideLobby = false;
        instantiated.Clear();
        views.Clear();
        lastViewSubId.Clear();
        outgoing.Clear();
    }

    /// <summary>Offline, the client counts as connected and master, and rooms it creates or joins are its own.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && connected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            currentRoom = null;
            if (offline) Host.Later(() => { if (offline) Host.SendToAll("OnConnectedToMaster"); });
        }
    }

    public static ConnectionState connectionState { get { return offline ? ConnectionState.Connected : state; } }
    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    public static Room room { get { return currentRoom; } }
    public static bool inRoom { get { return currentRoom != null; } }
    public static PhotonPlayer masterClient { get { return offline ? player : currentRoom != null ? currentRoom.master : null; } }
    public static bool isMasterClient { get { return offline || (currentRoom != null && currentRoom.master == player); } }

    /// <summary>The players of the room (only this client), or this client alone outside one.</summary>
    public static PhotonPlayer[] playerList { get { return currentRoom != null ? currentRoom.players.ToArray() : new[] { player }; } }

    /// <summary>Players in the online rooms: the room this client is in, and those the host puts in other rooms.</summary>
    public static int countOfPlayersInRooms { get { return offline ? 0 : (currentRoom != null ? currentRoom.PlayerCount : 0) + playersInOtherRooms; } }

    public static bool ConnectUsingSettings(string version)
    {
        gameVersion = version;
        state = ConnectionState.Connecting;
        Host.Later(() =>
        {
            if (state != ConnectionState.Connecting) return;
            state = ConnectionState.Connected;
            OnMaster();
        });
        return true;
    }

    public static void Disconnect()
    {
        if (offline)
        {
            offline = false;
            currentRoom = null;
            state = ConnectionState.Disconnected;
            Host.Later(() => Host.SendToAll("OnDisconnectedFromPhoton"));
            return;
        }
        if (state == ConnectionState.Disconnected) return;
        state = ConnectionState.Disconnecting;
        Host.Later(() =>
        {
            if (state != ConnectionState.Disconnecting) return;
            if (currentRoom != null) LeftRoomCleanup();
            insideLobby = false;
            state = ConnectionState.Disconnected;
            Host.SendToAll("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>Creates a room this client joins as master (offline: the offline room); OnCreatedRoom and OnJoinedRoom follow.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        EnterRoom(roomName ?? (offline ? "offline room" : Guid.NewGuid().ToString()), roomOptions, true);
        return true;
    }

    /// <summary>Offline, joins the offline room; online, the loopback has no other room, so joining fails on a later frame.</summary>
    public static bool JoinRandomRoom()
    {
        if (!CanEnterRoom("JoinRandomRoom")) return false;
        if (offline) EnterRoom("offline room", null, false);
        else
        {
            insideLobby = false;
            Host.Later(() => Host.SendToAll("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } }));
        }
        return true;
    }

    static bool CanEnterRoom(string operation)
    {
        if (currentRoom != null || !connected)
        {
            Debug.LogError(operation + " failed: the client is " + (currentRoom != null ? "already in a room" : "not connected"));
            return false;
        }
        return true;
    }

    static void EnterRoom(string name, RoomOptions options, bool created)
    {
        var entered = new Room(name, options, player);
        if (offline) currentRoom = entered;
        else insideLobby = false;
        Host.Later(() =>
        {
            if (!offline) currentRoom = entered;
            if (created) Host.SendToAll("OnCreatedRoom");
            Host.SendToAll("OnJoinedRoom");
        });
    }

    /// <summary>Leaves the room; online, what was instantiated in it is destroyed and the client goes back to the master server (or lobby).</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room");
            return false;
        }
        currentRoom = null;
        if (offline)
        {
            Host.Later(() => Host.SendToAll("OnLeftRoom"));
            return true;
        }
        Host.Later(() =>
        {
            LeftRoomCleanup();
            Host.SendToAll("OnLeftRoom");
            OnMaster();
        });
        return true;
    }

    static void OnMaster()
    {
        if (autoJoinLobby)
        {
            insideLobby = true;
            Host.SendToAll("OnJoinedLobby");
        }
        else
            Host.SendToAll("OnConnectedToMaster");
    }

    static void LeftRoomCleanup()
    {
        currentRoom = null;
        foreach (var go in instantiated.ToList()) if (go != null) Object.Destroy(go);
        instantiated.Clear();
        outgoing.Clear();
    }

    public static bool LeaveLobby()
    {
        bool wasInside = insideLobby;
        insideLobby = false;
        if (wasInside) Host.Later(() => Host.SendToAll("OnLeftLobby"));
        return wasInside;
    }

    /// <summary>
    /// Not PUN's but the host's: another client joins this client's room (OnPhotonPlayerConnected
    /// follows on a later frame). The loopback rebuilds no other client, so it never sends anything.
    /// </summary>
    public static PhotonPlayer JoinRemotePlayer(string name)
    {
        var remote = new PhotonPlayer(false, currentRoom.players.Max(p => p.ID) + 1, name);
        currentRoom.players.Add(remote);
        Host.Later(() => Host.SendToAll("OnPhotonPlayerConnected", remote));
        return remote;
    }

    /// <summary>Not PUN's but the host's: a client let in with JoinRemotePlayer, not the master, leaves (OnPhotonPlayerDisconnected, with the player or without, follows on a later frame).</summary>
    public static void LeaveRemotePlayer(PhotonPlayer remote)
    {
        currentRoom.players.Remove(remote);
        Host.Later(() => { Host.SendToAll("OnPhotonPlayerDisconnected", remote); Host.SendToAll("OnPhotonPlayerDisconnected"); });
    }

    /// <summary>Only in a room, by the master; the new master is announced with OnMasterClientSwitched on a later frame.</summary>
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (currentRoom == null || offline || !isMasterClient || masterClientPlayer == null) return false;
        if (!currentRoom.players.Contains(masterClientPlayer))
        {
            Debug.LogError("SetMasterClient failed: player " + masterClientPlayer.ID + " is not in the room");
            return false;
        }
        if (currentRoom.master == masterClientPlayer) return true;
        currentRoom.master = masterClientPlayer;
        Host.Later(() => Host.SendToAll("OnMasterClientSwitched", masterClientPlayer));
        return true;
    }

    /// <summary>Sends what waits to go out now instead of on the next frame.</summary>
    public static void SendOutgoingCommands()
    {
        var sending = outgoing.ToList();
        outgoing.Clear();
        foreach (var message in sending) Host.Later(message);
    }

    /// <summary>Queues a message for the server; it goes out on the next frame and comes back on the one after.</summary>
    internal static void SendViaServer(Action arrive)
    {
        if (outgoing.Count == 0) Host.Later(SendOutgoingCommands);
        outgoing.Add(arrive);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        if (!connected || currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionState: " + connectionState);
            return null;
        }
        return Create(prefabName, position, rotation, player.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!connected || currentRoom == null || !isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be the master client in a room.");
            return null;
        }
        return Create(prefabName, position, rotation, 0);
    }

    static GameObject Create(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
    {
        var prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        var go = Host.Build(() =>
        {
            var copy = Object.Instantiate(prefab, position, rotation);
            foreach (var view in copy.GetComponentsInChildren<PhotonView>(true))
            {
                view.ownerId = ownerId;
                view.viewID = AllocateViewID(ownerId);
            }
            return copy;
        });
        instantiated.Add(go);
        return go;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
            return;
        }
        Destroy(targetView.gameObject);
    }

    /// <summary>The owner, or the master for an object whose owner is not in the room, destroys it for everyone.</summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        var view = targetGo.GetComponent<PhotonView>();
        if (view != null && !view.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient: " + targetGo.name);
            return;
        }
        instantiated.Remove(targetGo);
        Object.Destroy(targetGo);
    }

    // ---- views and players --------------------------------------------------------------------

    internal static PhotonPlayer FindPlayer(int id)
    {
        if (currentRoom != null) return currentRoom.players.FirstOrDefault(p => p.ID == id);
        return id == player.ID ? player : null;
    }

    /// <summary>The next free view ID of the owner (owner * 1000 + a sub ID from 1 to 999); 0 owns scene objects.</summary>
    internal static int AllocateViewID(int ownerId)
    {
        lastViewSubId.TryGetValue(ownerId, out int last);
        for (int i = 1; i < MaxViewIds; i++)
        {
            int sub = (last + i) % MaxViewIds;
            if (sub == 0) continue;
            int id = ownerId * MaxViewIds + sub;
            if (views.ContainsKey(id)) continue;
            lastViewSubId[ownerId] = sub;
            return id;
        }
        throw new InvalidOperationException("AllocateViewID() failed: owner " + ownerId + " has no free view ID");
    }

    internal static bool ViewIdTaken(int id, PhotonView by) { return views.TryGetValue(id, out var v) && v != by && v != null; }

    internal static void RegisterView(int oldId, int newId, PhotonView view)
    {
        if (oldId != 0 && views.TryGetValue(oldId, out var old) && ReferenceEquals(old, view)) views.Remove(oldId);
        if (newId != 0) views[newId] = view;
    }
}

// Stand-in for Photon PUN (multiplayer service): a loopback with one client. Connecting succeeds
// on a later frame and sends PUN's callbacks by name to every MonoBehaviour.
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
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
    public string NickName { get; set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    public PhotonPlayer(int id)
    {
        ID = id;
        NickName = "";
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet) CustomProperties[pair.Key] = pair.Value;
    }
}

public static class PhotonNetwork
{
    static PhotonNetwork()
    {
        Host.OnReset += Reset;
        Reset();
    }

    public static bool offlineMode;
    public static bool autoJoinLobby = true;
    public static AuthenticationValues AuthValues;
    public static PhotonPlayer player { get; private set; }
    public static ConnectionState connectionState { get; private set; }
    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    public static string gameVersion { get; private set; }
    public static bool insideLobby { get; private set; }

    static void Reset()
    {
        offlineMode = false;
        autoJoinLobby = true;
        AuthValues = null;
        player = new PhotonPlayer(1);
        connectionState = ConnectionState.Disconnected;
        gameVersion = null;
        insideLobby = false;
    }

    public static bool ConnectUsingSettings(string version)
    {
        gameVersion = version;
        connectionState = ConnectionState.Connecting;
        Host.Later(() =>
        {
            connectionState = ConnectionState.Connected;
            if (autoJoinLobby)
            {
                insideLobby = true;
                Host.SendToAll("OnJoinedLobby");
            }
            else
                Host.SendToAll("OnConnectedToMaster");
        });
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true) { return false; }

    public static bool LeaveLobby()
    {
        bool wasInside = insideLobby;
        insideLobby = false;
        if (wasInside) Host.Later(() => Host.SendToAll("OnLeftLobby"));
        return wasInside;
    }
}

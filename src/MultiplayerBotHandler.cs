using UnityEngine;

/// <summary>
/// Creates the bots that fill a match and keeps the list of the bots in the scene.
/// </summary>
public class MultiplayerBotHandler : MonoBehaviour
{
    /// <summary>
    /// The bot prefab; its name is the one the multiplayer service instantiates.
    /// </summary>
    public GameObject botPrefab;

    [HideInInspector]
    public BotControl[] bots;

    void Awake()
    {
        RefreshBots();
    }

    /// <summary>
    /// Creates a bot as a scene object, so it belongs to the room (the master client drives it)
    /// and stays when its creator leaves. The caller places it and sets its team.
    /// </summary>
    public GameObject CreateBot()
    {
        GameObject bot = PhotonNetwork.InstantiateSceneObject(botPrefab.name, transform.position, Quaternion.identity, 0, null);
        bot.GetComponent<BotControl>().SetupMultiplayer();
        RefreshBots();
        return bot;
    }

    /// <summary>
    /// Re-reads the bots from the scene, dropping destroyed ones and adding new ones.
    /// </summary>
    public void RefreshBots()
    {
        bots = FindObjectsOfType<BotControl>();
    }
}

/*
 * Sends the game back to the "Loading" scene when Photon is disconnected, checking once on Start
 * and again on Photon's disconnect callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ConnectionWatcher : Photon.MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (!PhotonNetwork.connected)
        {
            Debug.Log("ConnectionWatcher.Start(): Photon not connected");
            // Only a disconnecting or disconnected state reloads; other states, such as
            // connecting, are left to finish.
            switch (PhotonNetwork.connectionState)
            {
                case ConnectionState.Disconnecting:
                case ConnectionState.Disconnected:
                    Debug.Log("ConnectionWatcher.Start(): Disconnected from photon!");
                    ChangeScene();
                    break;
                default:
                    Debug.Log(string.Format("ConnectionWatcher.Start(): State is {0}, nothing to be done.", PhotonNetwork.connectionState));
                    break;
            }
        }
    }

    void OnDisconnectedFromPhoton()
    {
        ChangeScene();
    }

    void ChangeScene()
    {
        SceneManager.LoadScene("Loading");
    }

}

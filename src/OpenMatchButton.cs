/*
 * Sets the match type from modeId, then shows a loading modal, asks Photon to create a room with
 * no given name and capped at maxPlayers, waits briefly and loads sceneName asynchronously.
 */
using UnityEngine;
using Photon;
using UnityEngine.SceneManagement;
using Ez.Pooly;
using System.Collections;

public class OpenMatchButton : UnityEngine.MonoBehaviour
{
    public string sceneName;
    public byte maxPlayers;
    public int modeId;
    AsyncOperation asyncLevel;

    public void OpenMatch()
    {
        DataModels.MatchData.SetCurrentMatchType(modeId);
        StartCoroutine(CheckSceneLoaded());
    }

    IEnumerator CheckSceneLoaded()
    {
        Modals.ShowLoading("Carregando Jogo");
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = maxPlayers });
        yield return new WaitForSeconds(0.1f);

        asyncLevel = SceneManager.LoadSceneAsync(sceneName);
        // Activation stays held until progress reaches 0.9, the point at which Unity has finished
        // loading and waits to activate.
        asyncLevel.allowSceneActivation = false;
        // check if the scene is loaded    
        while (asyncLevel.progress < 0.9f)
        {
            yield return new WaitForSeconds(0.1f);
        }

        asyncLevel.allowSceneActivation = true;
    }
}

/*
 * Looks for a scene object named "GameSparks Manager" on start and loads the "Loading" scene when
 * none exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSparksChecker : MonoBehaviour {

    GameObject gameSparksManager;

	// Use this for initialization
	void Start ()
    {
        gameSparksManager = GameObject.Find("GameSparks Manager");
        if (gameSparksManager == null)
        {
            SceneManager.LoadScene("Loading");
        }
    }
}

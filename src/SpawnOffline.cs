/*
 * Sets up a single-player match. Awake disconnects Photon and turns on offline mode once the
 * connection has closed. Start begins the countdown and waits for the HUD's loadStart event, which
 * instantiates the hero, hands its CharModel to the HUD and moves it to the spawn point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;
public class SpawnOffline : MonoBehaviour
{

    HudManager hudManager;
    PoolySpawner poolySpawner;
    public GameObject hero;
    public Transform position;
    void Awake()
    {
        StartCoroutine(DisableMultiplayer());
        
    }
    IEnumerator DisableMultiplayer()
    {
        PhotonNetwork.Disconnect();
        while (PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.1f);
        }
        PhotonNetwork.offlineMode = true;
    }
    void Start()
    {
        FindObjectOfType<StartUI>().StartCountdown();
        FindObjectOfType<HudManager>().loadStart += SpawnHero;
    }
    void SpawnHero()
    {
        GameObject charHero = Instantiate(hero);
        FindObjectOfType<HudManager>().SetupHud(charHero.GetComponent<CharModel>());
        charHero.transform.localPosition = position.localPosition;
    }

}

/*
 * Shows an emote picker and sends the chosen emote index to every client over Photon. It then
 * hides the picker and brings its open button back after 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class EmotionsUI : MonoBehaviour
{
    public GameObject hudEmotions;
    public GameObject buttomEmotions;
    private HudManager hudManager;

    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
    }

    public void OpenUIEmotions()
    {
        hudEmotions.SetActive(true);
        buttomEmotions.SetActive(false);
    }

    public void SelectEmotion(int whichEmotion)
    {
        // PhotonTargets.All includes the sender, so the local character plays the emote too;
        // hudManager is set in Start, which must have run first.
        hudManager.charModel.photonView.RPC("OpenEmotion", PhotonTargets.All, whichEmotion);
        CloseUIEmotions();
    }

    void CloseUIEmotions()
    {
        hudEmotions.SetActive(false);
        StartCoroutine(IEButtomEmotion());
    }

    IEnumerator IEButtomEmotion()
    {
        // A realtime wait, unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(5);
        buttomEmotions.SetActive(true);
    }
}

/*
 * Shows an emotion sprite for five real-time seconds when OpenEmotion arrives as a Photon RPC;
 * whichEmotion must index spritesEmotions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmotionManager : MonoBehaviour
{
    public GameObject emotionObj;
    public SpriteRenderer sprite;
    
    public Sprite[] spritesEmotions;

    private IEnumerator IEEmotion(int whichEmotion)
    {
        emotionObj.SetActive(true);
        sprite.sprite = spritesEmotions[whichEmotion];
        yield return new WaitForSecondsRealtime(5);
        // An earlier call's timer can hide a newer emotion before its own five seconds end.
        emotionObj.SetActive(false);
    }
    
    [PunRPC]
    public void OpenEmotion(int whichEmotion)
    {
        StartCoroutine(IEEmotion(whichEmotion));
    }
}

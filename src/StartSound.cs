/*
 * On Start, asks the linked SoundScene to play the menu music.
 */
using UnityEngine;

public class StartSound : MonoBehaviour
{
    public SoundScene soundScene;
    void Start()
    {
        soundScene.StartSoundMenu();
    }
}

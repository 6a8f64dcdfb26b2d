/*
 * Loads the scene's music and jingle clips from Resources in Start and offers methods that play
 * the countdown clip as an effect and the menu or gameplay music as background. The countdown and
 * menu methods skip a clip that failed to load. A call made before Start sees the inspector
 * values.
 */
using UnityEngine;

public class SoundScene : MonoBehaviour
{
    public AudioClip bgSound;
    public AudioClip victorySound;
    public AudioClip defeatSound;
    public AudioClip startSound;
    public AudioClip menuSound;
    // Start is called before the first frame update
    void Start()
    {
        bgSound = Resources.Load<AudioClip>("Sounds/music_gameplay02");
        victorySound = Resources.Load<AudioClip>("Sounds/sound_Victory");
        defeatSound = Resources.Load<AudioClip>("Sounds/sound_GameOver");
        startSound = Resources.Load<AudioClip>("Sounds/321_Fight");
        menuSound = Resources.Load<AudioClip>("Sounds/music_menu01");
    }

    public void StartSound123()
    {
        if (startSound != null)
            AudioManager.PlaySFX(startSound, 1.0f);
    }
    public void StartSoundMenu()
    {
        if (menuSound != null)
        {
            AudioManager.PlayBGS(menuSound);
        }
    }
    public void StartSoundBG()
    {
        AudioManager.PlayBGS(bgSound);
    }
}

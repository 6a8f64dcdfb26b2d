/*
 * Plays a clip through the attached AudioSource, drawing a new volume and pitch from the
 * configured ranges on each play. SoundButton sets the clip and plays at once, ignoring a null
 * clip; Setup only stores the clip so later PlaySound calls reuse it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundRandom : MonoBehaviour
{
    AudioSource aSource;
    AudioClip sfx;
    [Header("Volume and Pitch")]
    public float minVolume = 0.6f;
    public float maxVolume = 1f;
    public float minPitch = 0.9f;
    public float maxPitch = 1.1f;
    void Start()
    {
        aSource = GetComponent<AudioSource>();
    }
    public void SoundButton(AudioClip _sfx)
    {
        if (_sfx == null)
        {
            return;
        }
        sfx = _sfx;
        aSource.clip = sfx;
        ShuffleSound();
    }
    public void Setup(AudioClip _sfx)
    {
        sfx = _sfx;
        aSource.clip = sfx;
    }
    public void PlaySound()
    {
        ShuffleSound();
    }
    void ShuffleSound()
    {
        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);
        AudioManager.PlaySFXSource(aSource, sfx, 1.0f);
    }
}

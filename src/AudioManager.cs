using UnityEngine;

/// <summary>
/// Plays background music (BGS) and sound effects (SFX) on two sources of its own. Muting effects
/// silences every effect it plays; Mute and Unmute silence everything through the listener.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    AudioSource bgsSource;
    AudioSource sfxSource;

    void Awake()
    {
        bgsSource = gameObject.AddComponent<AudioSource>();
        bgsSource.loop = true;
        sfxSource = gameObject.AddComponent<AudioSource>();
    }

    public static void PlaySFX(AudioClip clip, float volume = 1)
    {
        PlaySFXSource(Instance.sfxSource, clip, volume);
    }

    public static void PlaySFXSource(AudioSource source, AudioClip clip, float volume = 1)
    {
        if (clip == null || Instance.sfxSource.mute)
            return;

        source.PlayOneShot(clip, volume);
    }

    public static void PlayBGS(AudioClip clip)
    {
        Instance.bgsSource.clip = clip;
        Instance.bgsSource.Play();
    }

    public static void Mute()
    {
        AudioListener.volume = 0;
    }

    public static void Unmute()
    {
        AudioListener.volume = 1;
    }

    /// <summary>
    /// With stop set, the music also stops and has to be played again after unmuting.
    /// </summary>
    public static void MuteBGS(bool stop)
    {
        Instance.bgsSource.mute = true;
        if (stop)
            Instance.bgsSource.Stop();
    }

    public static void UnmuteBGS(bool resume)
    {
        Instance.bgsSource.mute = false;
        if (resume && !Instance.bgsSource.isPlaying)
            Instance.bgsSource.Play();
    }

    public static void MuteSFX(bool stop)
    {
        Instance.sfxSource.mute = true;
        if (stop)
            Instance.sfxSource.Stop();
    }

    public static void UnmuteSFX(bool resume)
    {
        Instance.sfxSource.mute = false;
    }
}

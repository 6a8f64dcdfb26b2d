/*
 * Drives the options menu's music, quality, effects and master sound buttons and checks each one
 * three ways: the label shown, the value written to PlayerPrefs and the live audio or quality
 * state. Music and effects are read as AudioSource components on AudioManager.Instance by
 * position, so the component order matters. Each test boots the game first and then opens the menu
 * through MainMenuControl.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// The music source is the first AudioSource on the manager; the effects test takes the second.
    /// </summary>
    static AudioSource Music { get { return AudioManager.Instance.GetComponents<AudioSource>()[0]; } }

    static ConfigUI OpenOptions()
    {
        Find<MainMenuControl>().OpenMenu("OptionsMenu");
        return Find<ConfigUI>();
    }

    [Fact]
    public void SavedMusicSettingIsAppliedAtLoadAndToggled()
    {
        // A stored 1 means muted: after Boot the label reads Off and the source is muted, and one
        // toggle writes 0, shows On and plays music_menu01.
        PlayerPrefs.SetInt("SoundBG", 1);
        Boot();
        var config = OpenOptions();
        Assert.Equal("Off", Shown("OptionsMenu/MusicText"));
        Assert.True(Music.mute);

        config.ButtonBGSound();

        Assert.Equal(0, PlayerPrefs.GetInt("SoundBG"));
        Assert.Equal("On", Shown("OptionsMenu/MusicText"));
        Assert.False(Music.mute);
        Assert.True(Music.isPlaying);
        Assert.Equal("music_menu01", Music.clip.name);

        config.ButtonBGSound();
        Assert.True(Music.mute);
        Assert.False(Music.isPlaying);
    }

    [Fact]
    public void QualityCyclesAndIsSaved()
    {
        Boot();
        var config = OpenOptions();
        Assert.Equal("Low", Shown("OptionsMenu/QualityText"));

        config.ButtonQuality();
        Assert.Equal("Normal", Shown("OptionsMenu/QualityText"));
        Assert.Equal(1, PlayerPrefs.GetInt("Qualidade"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        // One press moved Low (level 0) to Normal (level 1); two more presses return to Low and
        // level 0, so the cycle has three steps and wraps.
        config.ButtonQuality();
        config.ButtonQuality();
        Assert.Equal("Low", Shown("OptionsMenu/QualityText"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void MutedEffectsPlayNothingAndTheSoundButtonSilencesAll()
    {
        Boot();
        var config = OpenOptions();
        var clip = new AudioClip();
        var effects = AudioManager.Instance.GetComponents<AudioSource>()[1];

        // As with music, SoundFX 1 means off, and PlaySFX then leaves lastPlayedShot null; the
        // second toggle lets the same clip play.
        config.ButtonFXSound();
        AudioManager.PlaySFX(clip);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundFX"));
        Assert.Equal("Off", Shown("OptionsMenu/EffectsText"));
        Assert.Null(effects.lastPlayedShot);

        config.ButtonFXSound();
        AudioManager.PlaySFX(clip);
        Assert.Same(clip, effects.lastPlayedShot);

        var sound = Find<AudioControl>();
        // Each press flips AudioListener.volume: the first gives 1, the second 0 with the label
        // OFF.
        sound.SoundButton();
        Assert.Equal(1, AudioListener.volume);
        sound.SoundButton();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("OFF", Shown("OptionsMenu/SoundText"));
    }
}

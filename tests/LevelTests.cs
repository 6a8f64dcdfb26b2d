/*
 * LevelTest gives level tests their helpers: entering the first campaign's first level through the
 * menu buttons, and beating earlier levels to reach a later one. It also waits out the start
 * countdown, sets stick axes from world directions and spawns pooled zombies near the hero.
 * LevelTests checks the level start, the hero's death and respawn, worms that bite on after death,
 * and the pause menu's options, restarts and way back to the main menu. Hero and Hud are looked up
 * on every read, so after a restart they name the new scene's objects.
 */
using Ez.Pooly;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Tests that play a campaign level entered from the main menu.</summary>
public abstract class LevelTest : GameTest
{
    /// <summary>
    /// Never cached: each read returns whichever CharModel exists then, or null before the hero
    /// spawns.
    /// </summary>
    protected static CharModel Hero { get { return Find<CharModel>(); } }
    protected static HudManager Hud { get { return Find<HudManager>(); } }

    /// <summary>
    /// Clicks the Button directly with a null event data, within the current frame. GameObject.Find
    /// only sees active objects, so a hidden path fails with a null reference.
    /// </summary>
    protected static void Click(string path) { GameObject.Find(path).GetComponent<Button>().OnPointerClick(null); }

    /// <summary>Boots, picks the first campaign's first level on its map and plays it.</summary>
    protected static void EnterLevel(bool untilStarted = true)
    {
        Boot();
        // Clicks the first campaign button found, then the first LevelButton found, then Play on
        // the pre-level menu. Passing untilStarted false lets a test watch the countdown.
        Click("MainMenu/CampaignGrid/CampaignButton(Clone)");
        Find<LevelButton>().button.OnPointerClick(null);
        Click("PreLevelMenu/Play");
        if (untilStarted) RunUntilStarted();
    }

    /// <summary>Beats the levels before it, then plays that level of the first campaign from its map.</summary>
    protected static void Play(int level)
    {
        Boot();
        // Beats indices 0 to level-1 with the last flag false; Play(2), for example, beats levels
        // 0 and 1 and then clicks the level button at index 2 among those found.
        for (int i = 0; i < level; i++) PlayerData.Instance.BeatLevel("5c0a1f0000000000e1000001", i, 1, true, true, false);
        Host.RunFrames(3);
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);
        Click("MainMenu/CampaignGrid/CampaignButton(Clone)");
        Object.FindObjectsOfType<LevelButton>()[level].button.OnPointerClick(null);
        Click("PreLevelMenu/Play");
        RunUntilStarted();
    }

    protected static void RunUntilStarted()
    {
        // The null check comes first because Hero is null until the level spawns it; activeChar
        // turning on marks the end of the countdown.
        Assert.True(Host.RunUntil(() => Hero != null && Hero.CharControler.activeChar, 10), "the countdown did not end");
    }

    /// <summary>Sets the stick (aim or walk) toward that direction; the camera turns the stick by 45 degrees.</summary>
    protected static void Stick(string axis, Vector3 direction)
    {
        // Applies the inverse of the camera's 45-degree turn. Vector3.right gives the stick
        // (0.707, 0, 0.707), and Vector3.zero normalizes to zero, which releases the stick. Pass
        // "" for walking; "Aim" selects the HorizontalAim and VerticalAim axes.
        var stick = Quaternion.Euler(0, -45, 0) * new Vector3(direction.x, 0, direction.z).normalized;
        ReInput.SetAxis(0, "Horizontal" + axis, stick.x);
        ReInput.SetAxis(0, "Vertical" + axis, stick.z);
    }

    /// <summary>A pooled zombie of that kind at that offset from the hero, facing it.</summary>
    protected static StateControlEnemy Spawn(string kind, Vector3 offset)
    {
        // LookRotation(-offset) points the spawned zombie from its position back toward the hero.
        return Pooly.Spawn(kind, Hero.transform.position + offset, Quaternion.LookRotation(-offset)).GetComponent<StateControlEnemy>();
    }

    /// <summary>A pooled zombie at that offset from the hero, facing it, its state machine off: a target that stands still.</summary>
    protected static Transform Zombie(Vector3 offset)
    {
        var zombie = Spawn("Zombie", offset);
        // Disabling the StateControlEnemy component stops its state machine, so the zombie stays
        // where it was placed.
        zombie.enabled = false;
        return zombie.transform;
    }
}

public class LevelTests : LevelTest
{
    [Fact]
    public void TheLevelGoesOfflineCountsDownAndSpawnsTheEquippedHero()
    {
        // EnterLevel(false) returns while the countdown still runs, so 1.5 in the test sees the
        // GetReady sprite and an inactive hero, with Photon already offline.
        EnterLevel(false);
        Host.RunSeconds(1.5f);
        Assert.True(PhotonNetwork.offlineMode);
        Assert.Equal("GetReady", Find<StartUI>().spriteImage.sprite.name);
        Assert.False(Hero.CharControler.activeChar);

        RunUntilStarted();
        var view = Hero.CharView;
        Assert.Same(Hero.transform, view.body.transform.parent);
        Assert.Equal("Jack(Clone)", view.body.name);
        Assert.Equal("Jack_Default_Mesh", Hero.textureChange.skinnedMesh.sharedMesh.name);
        Assert.True(Hero.textureChange.skinnedMesh.enabled);
        Assert.Equal("Pistol_Default(Clone)", view.weaponAppearence.name);
        Assert.Same(view.charCustomization.rightHandPivot, view.weaponAppearence.transform.parent);
        Assert.Same(Hero, Hud.charModel);
        Assert.Null(GameObject.Find("HUD/TimeScreen"));
        Assert.Equal(2, Object.FindObjectsOfType<PoolyExtension>().Length);
        Assert.Equal(Hero.transform.position + Find<SmoothFollow>().offset, Camera.main.transform.position);
    }

    [Fact]
    public void TheHerosDeathFailsTheLevelAndARespawnRestoresHealth()
    {
        EnterLevel();
        int failed = 0;
        Hud.gameFalied += () => failed++;

        foreach (float x in new[] { -1.5f, 0, 1.5f }) Spawn("Zombie", new Vector3(x, 0, 1.5f)); // three strike together; the one that kills leaves two more in flight
        // Death turns activeChar off. The agent is off half a second later, but the fail event
        // fires only after one more second, and only once.
        Assert.True(Host.RunUntil(() => !Hero.CharControler.activeChar, 20));
        Host.RunSeconds(0.5f);
        Assert.False(Hero.CharControler.agent.enabled);
        Assert.Equal(0, failed);
        Host.RunSeconds(1);
        Assert.Equal(1, failed);
        Assert.NotNull(GameObject.Find("HUD/Failed"));

        // After calling onRespawn directly, the hero must be back at full health, active and
        // visible within 1.5.
        Hero.onRespawn();
        Host.RunSeconds(1.5f);
        Assert.Equal(Hero.health.maxHP, Hero.health.hp);
        Assert.True(Hero.CharControler.activeChar);
        Assert.True(Hero.textureChange.skinnedMesh.enabled);
    }

    [Fact]
    public void WormsBitingOnAfterTheHerosDeathFailTheLevelOnce()
    {
        EnterLevel();
        int failed = 0;
        Hud.gameFalied += () => failed++;

        var fat = Spawn("FatZombie", new Vector3(0, 0, 6));
        ReInput.SetButton(0, "Fire", true);
        Assert.True(Host.RunUntil(() => fat.health.hp == 0, 15));
        ReInput.SetButton(0, "Fire", false);
        Assert.True(Host.RunUntil(() => Hero.wormsList.Count == 3, 5)); // its worms hold on to her and bite

        foreach (float x in new[] { -1.5f, 0, 1.5f }) Spawn("Zombie", new Vector3(x, 0, 1.5f));
        // Four seconds after death, with worms still biting, failed must stay at 1: later bites
        // may not fire the fail event again.
        Assert.True(Host.RunUntil(() => !Hero.CharControler.activeChar, 20));
        Host.RunSeconds(4);
        Assert.Equal(1, failed);
    }

    [Fact]
    public void EscPauseOptionsRestartsAndTheWayBackToTheMenu()
    {
        EnterLevel();
        // Each Escape press toggles the options panel: the first press must open it, the second
        // close it.
        foreach (bool open in new[] { true, false })
        {
            Host.PressKey(KeyCode.Escape);
            Host.RunFrame();
            Host.ReleaseKey(KeyCode.Escape);
            Assert.Equal(open, GameObject.Find("HUD/Options") != null);
        }
        Click("HUD/GameHud/Pause");
        Click("HUD/Options/Resume");
        Assert.Null(GameObject.Find("HUD/Options"));
        Click("HUD/GameHud/Pause");
        // Quality cycles from LOW to MEDIUM and saves 1 under the Qualidade preference.
        Assert.Equal("LOW", Shown("HUD/Options/QualityText"));
        Click("HUD/Options/Quality");
        Assert.Equal("MEDIUM", Shown("HUD/Options/QualityText"));
        Assert.Equal(1, PlayerPrefs.GetInt("Qualidade"));

        var hud = Hud;
        // Restart reloads cid_mald_0 with a new HudManager, which NotSame checks against the one
        // kept before.
        Click("HUD/Options/Restart");
        Host.RunFrames(2);
        Assert.NotSame(hud, Hud);
        Assert.Equal("cid_mald_0", ActiveScene);
        RunUntilStarted();
        Rewired.ReInput.SetButton(0, "Fire", true);
        Host.RunFrame();
        Rewired.ReInput.SetButton(0, "Fire", false);
        Assert.Single(Object.FindObjectsOfType<BulletManager>()); // the new hero's shot; the first level's destroyed hero fires none
        Host.RunFrame();
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("error")); // nor does the press and release reach it

        hud = Hud;
        // Damaging by the full current hp kills the hero; 1.5 later the failed screen offers
        // PaidRestart.
        Hero.health.Damage(Hero.health.hp, false, null);
        Host.RunSeconds(1.5f);
        Click("HUD/Failed/PaidRestart");
        Host.RunFrames(3);
        Assert.NotSame(hud, Hud);
        // The paid restart takes the account from its starting 1000 coins to 900 and sends
        // CONSUME_CURRENCY.
        Assert.Equal(900, CurrencyManager.Instance.Coin);
        Assert.Contains("CONSUME_CURRENCY", Keys("LogEventRequest"));
        RunUntilStarted();

        Click("HUD/GameHud/Pause");
        Click("HUD/Options/MainMenu");
        Assert.True(Host.RunUntil(() => ActiveScene == "MainMenu", 30));
    }
}

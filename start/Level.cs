/*
 * Registers the campaign content with Host. It registers the pooled effect prefabs, then calls the
 * abilities, heroes and zombies, then adds one scene builder for every campaign level name plus
 * two pool scenes. Every level scene uses the same Build, which lays out a camera, an offline
 * spawn holding the "Hero" prefab, and a canvas with the HUD from Hud followed by the other
 * modules' layouts. Hud and Icon are public because Match's arena builds its HUD with them as
 * well. Pool fills a PoolyExtension with prefabs loaded by name.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the campaign levels: one layout serves every level scene (camera, spawn
/// point, HUD canvas), the pool scenes the HUD and the menu load additively, and the pooled
/// prefabs. Only layout; the game's classes do the work.
/// </summary>
public static class Level
{
    /// <summary>The campaign level scenes, "&lt;prefix&gt;_&lt;id&gt;" of the backend's campaigns.</summary>
    public static readonly string[] Names = { "cid_mald_0", "cid_mald_1", "cid_mald_2", "cid_mald_3", "cid_port_0", "cid_port_1", "cid_port_2" };

    /// <summary>The pooled effects by the names the game spawns them under.</summary>
    public static readonly string[] Effects = { "TextDamage", "FootPrintObj", "RollSmoke", "Impact", "FX_revive_respawn", "FX_ExplosionHeroesAzul", "FX_ExplosionHeroesVermelho", "bulletShell", "bulletShellHandGuns", "bulletShellHotGun" };

    public static void Register()
    {
        Campaign.RegisterMaps();
        // Effects come before Hero.Register because the heroes' bullets load "Impact" by name.
        foreach (var name in Effects) Effect(name);
        Abilities.Register();
        Hero.Register();
        Zombies.Register();
        // All seven level names share one builder.
        foreach (var name in Names) Host.RegisterScene(name, Build);
        // The FX pool holds every name in Effects.
        Host.RegisterScene("PoolyExtesionFX", () => Pool("PoolyExtesionFX", Effects));
        Host.RegisterScene("PoolyExtesionEnemys", () =>
        {
            // Pool adds the PoolyExtension, so GetComponent on the same object finds it for
            // PoolyRestart.
            var warm = Pool("PoolyExtesionEnemys", "Zombie").AddComponent<PoolyRestart>();
            warm.pooly = warm.GetComponent<PoolyExtension>();
            warm.poolyObjects = new[] { "Zombie" };
        });
    }

    /// <summary>A level: the camera, the hero's spawn point and the HUD.</summary>
    public static void Build()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        var follow = camera.AddComponent<SmoothFollow>();
        camera.AddComponent<Camera>();
        // With an offset of (0, 12, -8) and a pitch of 55°, the camera looks down from above and
        // behind its target, and it starts at that offset from the origin.
        follow.offset = new Vector3(0, 12, -8);
        camera.transform.position = follow.offset;
        camera.transform.rotation = Quaternion.Euler(55, 0, 0);
        camera.AddComponent<AudioListener>();
        var shake = camera.AddComponent<CamShakeSimple>();
        shake.shakeIntensity = 0.03f;
        // camPosition repeats the camera's euler angles (55, 0, 0), not its position.
        shake.camPosition = new Vector3(55, 0, 0);
        Scenes.Panel("PointView", camera.transform).transform.localPosition = new Vector3(0, 0, -1);

        var spawn = new GameObject("SpawnOffline").AddComponent<SpawnOffline>();
        spawn.hero = Resources.Load<GameObject>("Hero");
        // The spawn point is a fresh object at the origin.
        spawn.position = new GameObject("SpawnPoint").transform;
        Scenes.Panel("StartEffect", null).AddComponent<StartEffect>().obj = Scenes.Panel("Effect", null, false);

        var canvas = Scenes.Panel("Canvas", null).transform;
        Hud(canvas);
        Abilities.Zones();
        Scenes.Popups(canvas);
        Zombies.Layout(canvas);
        Missions.Layout(canvas);
    }

    /// <summary>The HUD object: the HUD manager with the parts it finds beside it, and its screens.</summary>
    public static HudManager Hud(Transform canvas)
    {
        var go = Scenes.Panel("HUD", canvas);
        var t = go.transform;
        // HudManager, SoundScene, StartUI and the other UI managers below all sit on this one HUD
        // object.
        var hud = go.AddComponent<HudManager>();
        var sound = go.AddComponent<SoundScene>();
        hud.gameHud = Scenes.Panel("GameHud", t);
        var game = hud.gameHud.transform;

        var start = go.AddComponent<StartUI>();
        start.soundScene = sound;
        // StartUI and HudManager hold the same inactive time screen.
        start.timeScreen = hud.timeScreen = Scenes.Panel("TimeScreen", t, false);
        start.spriteImage = Scenes.Panel("Count", start.timeScreen.transform).AddComponent<Image>();
        start.textBase = Scenes.Panel("TextBase", start.timeScreen.transform, false);
        start.fakeLoading = Scenes.Panel("FakeLoading", t);
        start.spriteGetReady = Resources.Load<Sprite>("UI/GetReady");
        start.sprite3 = Resources.Load<Sprite>("UI/Count3");
        start.sprite2 = Resources.Load<Sprite>("UI/Count2");
        start.sprite1 = Resources.Load<Sprite>("UI/Count1");
        start.spriteReady = Resources.Load<Sprite>("UI/Ready");

        var weapon = go.AddComponent<WeaponUI>();
        weapon.reloadObj = Scenes.Panel("Reload", game, false);
        weapon.reloadFill = weapon.reloadObj.AddComponent<Image>();
        weapon.bulletsText = Scenes.Label("Bullets", game);
        var melee = Scenes.Panel("Melee", game).AddComponent<Button>();
        // The melee button calls WeaponUI.ButtonMelee.
        melee.onClick.AddListener(weapon.ButtonMelee);
        weapon.buttonMelee = melee.transform;

        go.AddComponent<CoinManager>().textCoin = Scenes.Label("Coins", game);
        var special = go.AddComponent<SpecialUI>();
        special.buttonSpecial = Scenes.Panel("Special", game).AddComponent<Button>();
        // Each ability button's reload Image sits on the button's own object.
        special.buttonSpecialReload = special.buttonSpecial.gameObject.AddComponent<Image>();
        special.buttonUltimate = Scenes.Panel("Ultimate", game).AddComponent<Button>();
        special.buttonUltimateReload = special.buttonUltimate.gameObject.AddComponent<Image>();
        special.reloadDashFeedback = Scenes.Panel("Dash", game).AddComponent<Image>();
        Abilities.Buttons(special);
        hud.iconSpecial = Icon("IconSpecial", game);
        hud.iconTurret = Icon("IconTurret", game);

        var blood = go.AddComponent<BloodFadeUI>();
        blood.redFade = Scenes.Panel("RedFade", t);
        blood.greenFade = Scenes.Panel("GreenFade", t, false);
        blood.imageLowHP = blood.redFade.AddComponent<Image>();
        blood.fadeVelocity = 4;

        var options = go.AddComponent<OptionsUI>();
        hud.hudOptions = Scenes.Panel("Options", t, false);
        // Pause in the game HUD and Resume in the options both call OpenCloseOption, so one toggle
        // opens and closes the options.
        Scenes.Panel("Pause", game).AddComponent<Button>().onClick.AddListener(options.OpenCloseOption);
        Scenes.Panel("Resume", hud.hudOptions.transform).AddComponent<Button>().onClick.AddListener(options.OpenCloseOption);
        Scenes.Panel("Quality", hud.hudOptions.transform).AddComponent<Button>().onClick.AddListener(options.BtnQualidade);
        options.textoQualidade = Scenes.Label("QualityText", hud.hudOptions.transform);

        var gameOver = go.AddComponent<GameOverUI>();
        hud.deathTimeScreen = Scenes.Panel("DeathTime", t, false);
        gameOver.deathBar = hud.deathTimeScreen.AddComponent<Image>();
        gameOver.moneyButtom = Scenes.Panel("MoneyRevive", hud.deathTimeScreen.transform);
        gameOver.moneyReviveButton = gameOver.moneyButtom.AddComponent<Button>();
        // The money revive on the death timer and PaidRestart on the failed screen both call
        // MoneyRestart.
        gameOver.moneyReviveButton.onClick.AddListener(hud.MoneyRestart);
        hud.faliedScreen = Scenes.Panel("Failed", t, false);
        hud.endingScreen = Scenes.Panel("Ending", t, false);
        hud.trialScreen = Scenes.Panel("Trial", t, false);
        // The options, failed and ending screens each get Restart and MainMenu; the trial screen
        // gets neither.
        foreach (var screen in new[] { hud.hudOptions, hud.faliedScreen, hud.endingScreen })
        {
            Scenes.Panel("Restart", screen.transform).AddComponent<Button>().onClick.AddListener(hud.Restart);
            Scenes.Panel("MainMenu", screen.transform).AddComponent<Button>().onClick.AddListener(hud.MainMenuButton);
        }
        Scenes.Panel("PaidRestart", hud.faliedScreen.transform).AddComponent<Button>().onClick.AddListener(hud.MoneyRestart);
        return hud;
    }

    public static IconChanger Icon(string name, Transform parent)
    {
        var icon = Scenes.Panel(name, parent).AddComponent<IconChanger>();
        icon.icon = icon.gameObject.AddComponent<Image>();
        // iconStructs starts empty rather than null. Match's arena uses Icon for the special and
        // ultimate icons when SpecialUI has none.
        icon.iconStructs = new InterfaceIconStruct[0];
        return icon;
    }

    /// <summary>A pool scene: its pool extension with the registered prefabs of those names, far from play.</summary>
    public static GameObject Pool(string name, params string[] items)
    {
        var go = new GameObject(name);
        // The pool object sits 100 units below the origin.
        go.transform.position = new Vector3(0, -100, 0);
        var pool = go.AddComponent<PoolyExtension>();
        // Resources.Load returns null for a name it can't find, and .transform then throws, so
        // each item must name a loadable prefab.
        foreach (var item in items) pool.items.Add(new Pooly.Item { prefab = Resources.Load<GameObject>(item).transform });
        return go;
    }

    /// <summary>A pooled effect: floating damage text, footprints, particles.</summary>
    static GameObject Effect(string name)
    {
        return Host.Prefab(name, () =>
        {
            var go = new GameObject(name);
            // Every name other than TextDamage and FootPrintObj becomes a particle effect, e.g.
            // "Impact" or "bulletShell".
            if (name == "TextDamage")
            {
                var text = go.AddComponent<DamageTextManager>();
                text._textInfo = go.AddComponent<TMPro.TextMeshPro>();
                text.sprite = go.AddComponent<SpriteRenderer>();
                text.textColors = new[] { new Color(1, 1, 1), new Color(1, 1, 0), new Color(0, 1, 0) };
            }
            else if (name == "FootPrintObj")
            {
                var print = go.AddComponent<FadeFootPrint>();
                print.sprite = go.AddComponent<SpriteRenderer>();
                print.startAlpha = 200;
                print.velocityAlpha = 5;
            }
            else go.AddComponent<DisableParticles>().particle = new[] { go.AddComponent<ParticleSystem>() };
            return go;
        });
    }
}

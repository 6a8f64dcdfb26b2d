using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the online matches: the main menu's mode buttons, one match scene per
/// mode (team spawns, waypoints, match HUD, lineup and result screens, host watch, and the mode's
/// own pieces: gas and zombie spawners, cargo paths and coins), and the prefabs the multiplayer
/// service instantiates by name (the bot with its state assets, the cargo). Only layout; the
/// game's classes do the work.
/// </summary>
public static class Match
{
    /// <summary>The online modes' scenes, and the players of a full room in each.</summary>
    public static readonly string[] Modes = { "Match_1x1", "Match_2x2", "Match_BattleRoyale", "Match_Cargo" };
    static readonly byte[] Players = { 2, 4, 4, 4 };

    public static void Register()
    {
        Emotes(Resources.Load<GameObject>("Hero"));
        Host.Prefab("Bot", Bot);
        Host.Prefab("KillFeedback", KillFeedback);
        Host.RegisterScene(Modes[0], () => TeamDeathMatch("1x1", DeathMatch.DMType.x1, Players[0]));
        Host.RegisterScene(Modes[1], () => TeamDeathMatch("2x2", DeathMatch.DMType.x2, Players[1]));
        Host.RegisterScene(Modes[2], () => BattleRoyale(Players[2]));
        Host.RegisterScene(Modes[3], () => CargoEscort(Players[3]));
        Host.Prefab("Cargo", Cargo);
    }

    /// <summary>The main menu's online button and the mode selection's match buttons.</summary>
    public static void Menu(MainMenuControl control)
    {
        Button("Online", control.historyHud.transform).onClick.AddListener(control.OpenOnlineModeSelection);
        control.historyHud.GetComponent<CampaignMenu>().MultiplayerLevel = Modes[0];
        for (int i = 0; i < Modes.Length; i++)
        {
            var button = Button(Modes[i], control.onlineModeSelection.transform);
            var open = button.gameObject.AddComponent<OpenMatchButton>();
            open.sceneName = Modes[i];
            open.maxPlayers = Players[i];
            open.modeId = i + 1;
            button.onClick.AddListener(open.OpenMatch);
        }
    }

    static GameObject Panel(string name, Transform parent, bool active = true) { return Scenes.Panel(name, parent, active); }

    static Text Label(string name, Transform parent) { return Scenes.Label(name, parent); }

    static Button Button(string name, Transform parent) { return Panel(name, parent).AddComponent<Button>(); }

    static Image Image(string name, Transform parent) { return Panel(name, parent).AddComponent<Image>(); }

    /// <summary>The emote shown over a hero (and over a bot, which is a hero too).</summary>
    static void Emotes(GameObject hero)
    {
        var emotes = hero.AddComponent<EmotionManager>();
        emotes.emotionObj = Hero.Child("Emotion", hero.transform, new Vector3(0, 3, 0), false);
        emotes.sprite = emotes.emotionObj.AddComponent<SpriteRenderer>();
        emotes.spritesEmotions = new Sprite[4];
        for (int i = 0; i < emotes.spritesEmotions.Length; i++) emotes.spritesEmotions[i] = Resources.Load<Sprite>("UI/Emotion" + i);
    }

    // ---- bots -----------------------------------------------------------------------------------

    static BotStates State(string name, params BotAction[] actions)
    {
        return new BotStates { name = name, nameState = name, actions = actions };
    }

    /// <summary>A bot: the hero with the bot driver, its random look and its states (patrol, shot, follow, dead).</summary>
    static GameObject Bot()
    {
        var go = Object.Instantiate(Resources.Load<GameObject>("Hero"));
        go.name = "Bot";
        var model = go.GetComponent<CharModel>();
        model.isBot = true;
        model.moveSpeed = 4;
        go.AddComponent<BotShuffle>();
        var bot = go.AddComponent<BotControl>();
        bot.charModel = model;
        bot.charControler = go.GetComponent<CharControler>();
        bot.charControler.agent = go.GetComponent<NavMeshAgent>();
        bot.stateNames = new[] { "BotPatrolState", "BotShotState", "BotFollowState", "BotDeadState" };
        bot.states = new[]
        {
            State(bot.stateNames[0], new PatrolActionBot(), new LookActionBot { lookRange = 10, mask = 1 << LayerMask.NameToLayer("Player") }),
            State(bot.stateNames[1], new ShotActionBot { shotRange = 10 }),
            State(bot.stateNames[2], new FollowActionBot { followRange = 7 }),
            State(bot.stateNames[3], new DefaultAction()),
        };
        bot.currentState = bot.states[0];
        bot.remainState = State("RemainState", new DefaultAction());
        // Pauses of 0.5 to 2 s at the waypoints; four shots a burst; always reacts and follows.
        bot.minDelayAction = 0.5f;
        bot.maxDelayAction = 2;
        bot.shotAmount = 3;
        bot.chanceToFollow = 10;
        bot.angleLimit = 0.5f;
        bot.eyeRef = go.transform.Find("Eye");
        bot.wayPointList = new List<Transform>();
        return go;
    }

    /// <summary>One line of the kill feed.</summary>
    static GameObject KillFeedback()
    {
        var go = new GameObject("KillFeedback");
        var line = go.AddComponent<KillFeedback>();
        line.killerText = Label("Killer", go.transform);
        line.killedText = Label("Killed", go.transform);
        line.showTime = 3;
        return go;
    }

    // ---- the match scenes -----------------------------------------------------------------------

    static void TeamDeathMatch(string mode, DeathMatch.DMType type, int players)
    {
        var match = Arena(players, true);
        var deathMatch = match.AddComponent<DeathMatch>();
        deathMatch.type = type;
        deathMatch.killToEnd = 5;
        deathMatch.ui = Object.FindObjectOfType<MultiplayerUI>();
        Results(Object.FindObjectOfType<HudManager>().transform, players / 2);
        Flow(match, mode, players, true);
    }

    /// <summary>Every one for himself, no respawn, in the closing gas, with zombies spawned online.</summary>
    static void BattleRoyale(int players)
    {
        var match = Arena(players, false);
        match.AddComponent<BattleRoyale>();
        var gas = new GameObject("Gas").AddComponent<GasCloud>();
        gas.cloudAnimators = new Animator[4];
        for (int i = 0; i < gas.cloudAnimators.Length; i++)
            gas.cloudAnimators[i] = Hero.Child("Cloud" + i, gas.transform, Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 20)).AddComponent<Animator>();
        RoyaleResults(Object.FindObjectOfType<HudManager>().transform);
        Zombies();
        var flow = Flow(match, "Battle Royale", players, false);
        flow.respawnOnDeath = false;
        flow.matchDuration = 180;
    }

    /// <summary>
    /// Two teams each escort their cargo along its line; at its stop points the cargo waits for the
    /// team to pay with the coins they pick up; the first cargo home wins.
    /// </summary>
    static void CargoEscort(int players)
    {
        var match = Arena(players, true);
        var cargo = match.AddComponent<CargoMatch>();
        cargo.waypointsLine1 = Line("Line1", new Vector3(10, 0, -4));
        cargo.waypointsLine2 = Line("Line2", new Vector3(-10, 0, -4));
        cargo.cargosSpawn = new[] { cargo.waypointsLine1[0], cargo.waypointsLine2[0] };
        for (int i = 0; i < 3; i++)
        {
            var coin = Hero.Child("Coin" + i, null, new Vector3(12.4f + i / 2f, 1, -8 - i / 2f));
            coin.AddComponent<PhotonView>();
            var shape = coin.AddComponent<SphereCollider>();
            shape.isTrigger = true;
            shape.radius = 1.5f;
            var pickup = coin.AddComponent<PickupCoin>();
            pickup.PickupOnTrigger = true;
            pickup.value = 1;
        }
        Results(Object.FindObjectOfType<HudManager>().transform, players / 2);
        cargo.multiplayerMatch = Flow(match, "Cargo", players, true);
        cargo.multiplayerMatch.isTimed = false;
    }

    /// <summary>A cargo's line: 16 units straight ahead of its start.</summary>
    static Transform[] Line(string name, Vector3 start)
    {
        var line = new GameObject(name).transform;
        return new[] { Hero.Child("Start", line, start).transform, Hero.Child("Middle", line, start + new Vector3(0, 0, 8)).transform, Hero.Child("End", line, start + new Vector3(0, 0, 16)).transform };
    }

    /// <summary>
    /// The cargo: it creeps alone and goes faster with allies in reach; from halfway on it stops
    /// three times, each time until its price is paid by touching its price (a progressive debit
    /// of the coins carried).
    /// </summary>
    static GameObject Cargo()
    {
        var go = new GameObject("Cargo");
        go.AddComponent<PhotonView>();
        go.AddComponent<Cargo>();
        var reach = go.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 4;
        var train = go.AddComponent<TrainPath>();
        train.speed = new[] { 0.04f, 0.08f, 0.12f };
        train.stopPoint = new[] { 0.5f, 0.52f, 0.54f };
        train.cargoMaterial = go.AddComponent<MeshRenderer>().material;
        var debit = go.AddComponent<TouchDebitCoin>();
        debit.price = 1;
        debit.isProgressive = true;
        debit.priceLabel = Hero.Child("Price", go.transform, new Vector3(0, 3, 0)).AddComponent<TMPro.TextMeshPro>();
        train.debitCoin = debit;
        var pay = Panel("Pay", go.transform).AddComponent<Button>();
        pay.onClick.AddListener(debit.DoDebit);
        return go;
    }

    /// <summary>
    /// The match flow, added last to the match object, so its Awake subscribes after the mode's
    /// own Awake has cleared the match events.
    /// </summary>
    static MultiplayerMatch Flow(GameObject match, string mode, int players, bool teams)
    {
        var flow = match.AddComponent<MultiplayerMatch>();
        flow.modeName = mode;
        flow.playersCountToFind = players;
        flow.isTeamGame = teams;
        flow.matchDuration = 60;
        flow.charModelsList = new List<CharModel>();
        flow.cameraSmoothFollow = Object.FindObjectOfType<SmoothFollow>();
        return flow;
    }

    /// <summary>
    /// What every match scene holds: camera, spawns (one per team or player, index 0 the lobby),
    /// waypoints, the bot handler, the HUD with the match screens and popups, the connection and
    /// host watch; returns the match object (its photon view carries the match's messages).
    /// </summary>
    static GameObject Arena(int players, bool teams)
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        var follow = camera.AddComponent<SmoothFollow>();
        follow.selectedCamera = camera.AddComponent<Camera>();
        follow.offset = new Vector3(0, 12, -8);
        camera.transform.rotation = Quaternion.Euler(55, 0, 0);
        camera.AddComponent<AudioListener>();
        Panel("PointView", camera.transform).transform.localPosition = new Vector3(0, 0, -1);
        var sight = camera.AddComponent<ClearSight>();
        sight.obstacleMask = 1 << LayerMask.NameToLayer("Default");
        sight.enabled = false;

        var spawns = new GameObject("SpawnHandler").AddComponent<SpawnHandler>();
        spawns.teamSpawns = new Transform[(teams ? 2 : players) + 1];
        for (int i = 0; i < spawns.teamSpawns.Length; i++)
            spawns.teamSpawns[i] = Hero.Child("Spawn" + i, spawns.transform, Quaternion.Euler(0, 360f * i / spawns.teamSpawns.Length, 0) * new Vector3(0, 0, i == 0 ? 0 : 12)).transform;
        for (int i = 0; i < 4; i++)
            Hero.Child("WayPoint" + i, null, Quaternion.Euler(0, 90 * i + 45, 0) * new Vector3(0, 0, 8)).AddComponent<WayPoints>();
        new GameObject("Bots").AddComponent<MultiplayerBotHandler>().botPrefab = Resources.Load<GameObject>("Bot");
        new GameObject("ConnectionWatcher").AddComponent<ConnectionWatcher>();

        var canvas = Panel("Canvas", null).transform;
        var hud = Level.Hud(canvas);
        var special = hud.GetComponent<SpecialUI>();
        if (special.ultimateIconChanger == null) special.ultimateIconChanger = Level.Icon("UltimateIcon", hud.gameHud.transform);
        if (special.specialIconChanger == null) special.specialIconChanger = Level.Icon("SpecialIcon", hud.gameHud.transform);
        var searching = MatchHud(hud.transform);
        Lineup(searching.transform, players);
        Emotions(hud.gameHud.transform);
        HostWatch(hud.transform);
        Scenes.Popups(canvas);

        var match = new GameObject("Match");
        match.AddComponent<PhotonView>();
        return match;
    }

    /// <summary>The match HUD: timer, gold, corner and bottom texts, kill grids and feed, combo banners, death, end and search panels.</summary>
    static GameObject MatchHud(Transform hud)
    {
        var ui = Panel("MatchHud", hud).AddComponent<MultiplayerUI>();
        var t = ui.transform;
        ui.multiplayerUI = ui.gameObject;
        ui.gameUI = Panel("GameUI", t, false);
        ui.gamePanel = Panel("GamePanel", t);
        ui.smilePanel = Panel("SmilePanel", t);
        ui.timeCounter = Label("Time", ui.gamePanel.transform);
        ui.goldLabel = Label("Gold", ui.gamePanel.transform);
        ui.cornerText = Label("Corner", ui.gamePanel.transform);
        ui.waitingText = Label("Bottom", ui.gamePanel.transform);
        ui.killGrid = Panel("KillFeed", t).AddComponent<GridLayoutGroup>();
        ui.killFeedbackT1Grid = Panel("KillsT1", ui.gamePanel.transform).AddComponent<GridLayoutGroup>();
        ui.killFeedbackT2Grid = Panel("KillsT2", ui.gamePanel.transform).AddComponent<GridLayoutGroup>();
        ui.killFeedbackPrefab = Host.Prefab("UI/KillMark", () => new GameObject("KillMark", typeof(Image)));
        ui.killFeedbackMarked = Resources.Load<Sprite>("UI/KillMarked");
        ui.killFeedbackUnmarked = Resources.Load<Sprite>("UI/KillUnmarked");
        ui.doubleKillGO = Panel("DoubleKill", t, false);
        ui.tripleKillGO = Panel("TripleKill", t, false);
        ui.ultraKillGO = Panel("UltraKill", t, false);
        ui.doubleKillSound = Resources.Load<AudioClip>("Sounds/sound_DoubleKill");
        ui.tripleKillSound = Resources.Load<AudioClip>("Sounds/sound_TripleKill");
        ui.ultraKillSound = Resources.Load<AudioClip>("Sounds/sound_UltraKill");
        ui.killSfx = Resources.Load<AudioClip>("Sounds/sound_Kill");
        ui.deathScreen = Panel("DeathScreen", t, false);
        ui.deathCountdownLabel = Label("Countdown", ui.deathScreen.transform);
        ui.victoryPanel = Panel("Victory", t, false);
        ui.defeatPanel = Panel("Defeat", t, false);
        ui.rewardGold = Label("RewardGold", t);
        ui.rewardEXP = Label("RewardEXP", t);
        return ui.searchingPanel = Panel("Searching", t);
    }

    /// <summary>A team's rows: each a row object holding a tinted slot with the name, and the hero icon.</summary>
    static Text[] Rows(Transform parent, string team, int rows, out IconChanger[] heroes, out Text[] kills)
    {
        var names = new Text[rows];
        heroes = new IconChanger[rows];
        kills = new Text[rows];
        for (int i = 0; i < rows; i++)
        {
            var row = Panel(team + "Row" + i, parent).transform;
            var slot = Image("Slot", row).transform;
            names[i] = Label("Name", slot);
            heroes[i] = Level.Icon("Hero", row);
            kills[i] = Label("Kills", slot);
        }
        return names;
    }

    /// <summary>The lineup, on the search panel shown while the room fills.</summary>
    static void Lineup(Transform hud, int rows)
    {
        var screen = Panel("TeamFormation", hud).AddComponent<TeamFormationScreen>();
        screen.playersNameT1 = Rows(screen.transform, "T1", rows, out screen.heroesT1, out _);
        screen.playersNameT2 = Rows(screen.transform, "T2", rows, out screen.heroesT2, out _);
        screen.modeName = Label("Mode", screen.transform);
        screen.feedbackText = Label("Feedback", screen.transform);
        screen.T1Color = Color.blue;
        screen.T2Color = Color.red;
    }

    /// <summary>The team results at the end of a match, with the way back to the menu.</summary>
    static void Results(Transform hud, int rows)
    {
        var results = Panel("Results", hud).AddComponent<ResultsScreen>();
        var t = results.transform;
        results.panel = Panel("Panel", t, false);
        results.playersNameT1 = Rows(results.panel.transform, "T1", rows, out results.heroesT1, out results.killTextT1);
        results.playersNameT2 = Rows(results.panel.transform, "T2", rows, out results.heroesT2, out results.killTextT2);
        results.modeName = Label("Mode", results.panel.transform);
        results.winnerLabel = new[] { Panel("WinnerOther", results.panel.transform), Panel("WinnerOwn", results.panel.transform) };
        results.loserLabel = new[] { Panel("LoserOther", results.panel.transform), Panel("LoserOwn", results.panel.transform) };
        results.drawLabel = Panel("Draw", results.panel.transform);
        Button("Close", results.panel.transform).onClick.AddListener(results.CloseMatch);
        results.rewardPanel = Panel("Rewards", t, false);
        Button("Continue", results.rewardPanel.transform).onClick.AddListener(results.ShowAd);
    }

    /// <summary>
    /// The online zombie spawners: a wave at the match start, a spawner keeping three alive (a
    /// plain and a slow zombie in turn) and one sending from five seconds into the match on a
    /// plain and a fast zombie in turn, ten seconds apart, and from eighteen seconds on a plain or
    /// a fat zombie at random every half second.
    /// </summary>
    static void Zombies()
    {
        var wave = Hero.Child("ZombieWave", null, new Vector3(15, 0, 15)).AddComponent<SpawnZombieOnline>();
        wave.auto = true;
        wave.zombie = Resources.Load<GameObject>("Zombie");
        wave.amount = 2;
        wave.delaySpawn = 0.5f;
        wave.spawnPoints = new[] { Hero.Child("Point0", wave.transform, new Vector3(2, 0, 0)).transform, Hero.Child("Point1", wave.transform, new Vector3(-2, 0, 0)).transform };
        wave.photonView = wave.gameObject.AddComponent<PhotonView>();
        var reach = wave.gameObject.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 4;
        wave.collider = reach;

        var kept = Spawner("ZombiesKept", new Vector3(-15, 0, 15), SpawnerType.REPEATED,
            new SpawnMode { enemies = new[] { SpawnMode.Enemy.Zombie, SpawnMode.Enemy.ZombieSlow }, amount = 1, delayToNextSpawn = 0.5f });
        kept.countZombiesToSpawn = 3;
        kept.countToStartRespawn = 1;
        Spawner("ZombiesLater", new Vector3(0, 0, -18), SpawnerType.PROGRESSIVE,
            new SpawnMode { enemies = new[] { SpawnMode.Enemy.Zombie, SpawnMode.Enemy.ZombieFast }, amount = 2, delayToNextSpawn = 10, timeFactor = 175 },
            new SpawnMode { enemies = new[] { SpawnMode.Enemy.Zombie, SpawnMode.Enemy.FatZombie }, amount = 1, isRandom = true, delayToNextSpawn = 0.5f, timeFactor = 162 });
    }

    static EnemySpawner Spawner(string name, Vector3 position, SpawnerType type, params SpawnMode[] groups)
    {
        var spawner = Hero.Child(name, null, position).AddComponent<EnemySpawner>();
        spawner.gameObject.AddComponent<PhotonView>();
        spawner.type = type;
        spawner.creature = groups;
        return spawner;
    }

    /// <summary>The battle royale's own result: the player's name, kills, hero, place and rewards.</summary>
    static void RoyaleResults(Transform hud)
    {
        var results = Panel("RoyaleResults", hud).AddComponent<RoyaleResults>();
        results.panel = Panel("Panel", results.transform, false);
        var t = results.panel.transform;
        results.heroName = Label("Name", t);
        results.heroKills = Label("Kills", t);
        results.matchName = Label("Match", t);
        results.playerIcon = Level.Icon("Hero", t);
        Button("Close", t).onClick.AddListener(results.CloseMatch);
        results.panelRewards = Panel("Rewards", results.transform, false);
        results.expReward = Label("EXP", results.panelRewards.transform);
        results.goldReward = Label("Gold", results.panelRewards.transform);
        Button("Continue", results.panelRewards.transform).onClick.AddListener(results.ShowAd);
    }

    /// <summary>The emote picker beside the open button.</summary>
    static void Emotions(Transform game)
    {
        var emotions = Panel("Emotions", game).AddComponent<EmotionsUI>();
        emotions.buttomEmotions = Button("Open", emotions.transform).gameObject;
        emotions.buttomEmotions.GetComponent<Button>().onClick.AddListener(emotions.OpenUIEmotions);
        emotions.hudEmotions = Panel("Picker", emotions.transform, false);
        for (int i = 0; i < 4; i++)
        {
            int emotion = i;
            Button("Emotion" + i, emotions.hudEmotions.transform).onClick.AddListener(() => emotions.SelectEmotion(emotion));
        }
    }

    /// <summary>The host's heartbeat and the popup shown while it is silent.</summary>
    static void HostWatch(Transform hud)
    {
        var tick = Panel("MasterTick", hud).AddComponent<MasterTick>();
        tick.photonView = tick.gameObject.AddComponent<PhotonView>();
        tick.hostDCPopup = Panel("HostPopup", hud, false);
        Label("Text", tick.hostDCPopup.transform).text = "hostDisconnected";
    }
}

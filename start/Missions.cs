using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the offline missions: the missions manager on the level's "Canvas", the
/// mission HUD beside the HUD manager (mission lines, end screen with stars, texts and the end
/// chest, failure text, revive countdown, trial screen), each level's objectives for its missions
/// (zombies to kill in a far yard, crates to shoot, supplies and survivors to reach, the survival
/// waves' end panel, the exit of the distance mission) and the hero's arrow to that exit. Only
/// layout; the game's classes do the work.
/// </summary>
public static class Missions
{
    /// <summary>Where the kill objectives stand, far from the start, the waypoints and the arena.</summary>
    static readonly Vector3 Yard = new Vector3(-15, 0, -70);

    public static void Layout(Transform canvas)
    {
        var manager = canvas.gameObject.AddComponent<MissionsManager>();
        var hud = canvas.GetComponentInChildren<HudManager>();
        Screens(hud);

        var level = SceneManager.GetActiveScene().name;
        hud.tutorial = level == Level.Names[0];
        if (level == Level.Names[0])
        {
            Horde("Zombie", MissionType.MAIN, 20, 1, Yard);
            Reach("Supply", MissionType.SECONDARY2, new Vector3(-20, 0, 0), 3);
        }
        if (level == Level.Names[1])
        {
            Reach("Survivor", MissionType.MAIN, new Vector3(-20, 0, 20), 2);
            Horde("Zombie", MissionType.SECONDARY1, 10, 4, Yard);
        }
        if (level == Level.Names[2])
        {
            for (int i = 0; i < 4; i++) Crate(new Vector3(20 + 4 * i, 0, -20), MissionType.MAIN);
            // Survival: each wave's end after the first counts a wave's kills.
            Objective(hud.gameHud.transform.Find("Wave/EndWave").gameObject, MissionObjectiveType.ENABLED, MissionType.SECONDARY1, 3);
        }
        if (level == Level.Names[3] || level == Level.Names[6])
        {
            Horde("BodyBuilderZombie", MissionType.MAIN, 1, 1, Yard + new Vector3(0, 0, 15));
            Horde("Zombie", MissionType.SECONDARY1, 10, level == Level.Names[3] ? 8 : 10, Yard);
        }
        if (level == Level.Names[4])
        {
            manager.completePoint = Scenes.Panel("CompletePoint", null).transform;
            manager.completePoint.position = new Vector3(0, 0, 40);
            Horde("Zombie", MissionType.SECONDARY1, 10, 6, Yard);
            Reach("Supply", MissionType.SECONDARY2, new Vector3(-20, 0, 0), 5);
        }
        if (level == Level.Names[5])
        {
            Reach("Survivor", MissionType.MAIN, new Vector3(-20, 0, 20), 3);
            for (int i = 0; i < 3; i++) Crate(new Vector3(20 + 4 * i, 0, -20), MissionType.SECONDARY1);
        }
    }

    /// <summary>The hero's arrow to the exit, at its feet.</summary>
    public static void Arrow(Transform hero)
    {
        var find = Hero.Child("FindEnd", hero, Vector3.zero).AddComponent<CharFindEnd>();
        find.findEndObj = Hero.Child("ExitArrow", find.transform, new Vector3(0, 0.1f, 0), false);
    }

    static MissionObjective Objective(GameObject go, MissionObjectiveType kind, MissionType type, int bonus)
    {
        var objective = go.AddComponent<MissionObjective>();
        objective.objectiveType = kind;
        objective.missionType = type;
        objective.tickBonus = bonus;
        return objective;
    }

    /// <summary>Zombies of that kind standing in rows from there, each counting bonus kills.</summary>
    static void Horde(string kind, MissionType type, int count, int bonus, Vector3 at)
    {
        for (int i = 0; i < count; i++)
        {
            var zombie = Object.Instantiate(Resources.Load<GameObject>(kind), at + new Vector3(3 * (i % 10), 0, -3 * (i / 10)), Quaternion.identity);
            Objective(zombie, MissionObjectiveType.KILLS, type, bonus);
        }
    }

    /// <summary>
    /// Things the hero reaches in a row from there, each gone with a flash once touched so it counts
    /// once (a secondary one is gone in a time trial).
    /// </summary>
    static void Reach(string name, MissionType type, Vector3 from, int count)
    {
        for (int i = 0; i < count; i++)
        {
            var box = Scenes.Panel(name, null).AddComponent<BoxCollider>();
            box.transform.position = from + new Vector3(0, 0, 6 * i);
            box.isTrigger = true;
            box.size = new Vector3(2, 2, 2);
            var objective = Objective(box.gameObject, MissionObjectiveType.PLAYER_COLLISION, type, 1);
            objective.destroyOnTick = true;
            objective.particleName = "Impact";
        }
    }

    /// <summary>A crate to shoot down.</summary>
    static void Crate(Vector3 at, MissionType type)
    {
        var crate = Scenes.Panel("Crate", null);
        crate.transform.position = at;
        crate.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
        crate.AddComponent<Health>().maxHP = 50;
        crate.AddComponent<BulletDetect>().teamImmunity = new int[0];
        crate.AddComponent<InteractiveItems>();
        Objective(crate, MissionObjectiveType.KILLS, type, 1);
    }

    /// <summary>The mission HUD and the screens it opens, on the HUD object beside the HUD manager.</summary>
    static void Screens(HudManager hud)
    {
        var go = hud.gameObject;
        var ui = go.AddComponent<MissionUI>();
        var panel = ui.missionPanel = Scenes.Panel("Missions", hud.gameHud.transform);
        ui.iconMission = Scenes.Panel("Icon", panel.transform).AddComponent<Image>();
        ui.missionText = Scenes.Label("Main", panel.transform);
        ui.mission2Obj = Scenes.Panel("Secondary", panel.transform);
        ui.iconMission2 = Scenes.Panel("Icon", ui.mission2Obj.transform).AddComponent<Image>();
        ui.missionText2 = Scenes.Label("Text", ui.mission2Obj.transform);
        ui.missionText3 = Scenes.Label("Third", panel.transform);
        ui.missionTapeObj = Scenes.Panel("Tape", panel.transform);
        ui.iconTapes = new[] { ui.missionTapeObj.AddComponent<Image>() };
        ui.timeTrialTextObj = Scenes.Panel("TrialTime", panel.transform, false);
        ui.trialTimeText = ui.timeTrialTextObj.AddComponent<Text>();

        var end = hud.endingScreen.transform;
        ui.starComplete = Resources.Load<Sprite>("UI/StarFilled");
        ui.starFailed = Resources.Load<Sprite>("UI/StarEmpty");
        ui.stars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            ui.stars[i] = Scenes.Panel("Star" + i, end).AddComponent<Image>();
            ui.stars[i].sprite = ui.starFailed;
        }
        ui.mission1Text = Scenes.Label("Mission1", end);
        ui.mission2Text = Scenes.Label("Mission2", end);
        ui.mission3Text = Scenes.Label("Mission3", end);
        ui.missionCompleteText = Scenes.Label("Result", end);
        var gameOver = go.GetComponent<GameOverUI>();
        gameOver.textEndGold = Scenes.Label("Gold", end);
        ui.buttonMenu = end.Find("MainMenu").gameObject;
        ui.buttonRestart = end.Find("Restart").gameObject;
        ui.missionCompleteText2 = Scenes.Label("Result", hud.faliedScreen.transform);

        var chest = Scenes.Panel("Chest", end).AddComponent<GameChest>();
        Host.Set(chest, "coinText", Scenes.Label("Coin", chest.transform));
        Host.Set(chest, "cartridgeText", Scenes.Label("Cartridge", chest.transform));
        Scenes.Panel("Double", chest.transform).AddComponent<Button>().onClick.AddListener(chest.OnClickDuplicateReward);
        Scenes.Panel("Close", chest.transform).AddComponent<Button>().onClick.AddListener(chest.ClosePopup);

        go.AddComponent<DailyMissionManager>().missionNames = MenuScreens.DailyMissionNames();

        var video = go.AddComponent<VideoTimeUI>();
        video.deathBar = gameOver.deathBar;
        video.moneyReviveButton = gameOver.moneyReviveButton;
        video.delayDeathHud = 5;

        var trial = go.AddComponent<TrialUI>();
        var screen = hud.trialScreen.transform;
        trial.recordText = Scenes.Panel("Record", screen, false);
        trial.timeCount = Scenes.Label("Time", screen);
        Scenes.Panel("Restart", screen).AddComponent<Button>().onClick.AddListener(hud.Restart);
        Scenes.Panel("MainMenu", screen).AddComponent<Button>().onClick.AddListener(hud.MainMenuButton);
    }
}

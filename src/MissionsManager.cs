using System;
using UnityEngine;
using GameSparks.Core;
using I2.Loc;

/// <summary>
/// The offline level's missions: reads the main and the two secondary missions of the level to
/// start and the Night choice. Night 0 plays the three missions, one star each; any other night is
/// a time trial of the main objective. MissionObjectives tick it, and it raises the tick and
/// completion events the mission HUD listens to.
/// </summary>
public class MissionsManager : MonoBehaviour
{
    [HideInInspector]
    public int night;

    public MissionState mainMission;
    public MissionState trialMission;

    public ObjectiveType mainMissionType;
    public ObjectiveType secondaryMission1;
    public ObjectiveType secondaryMission2;

    public bool star1Complete;
    public bool star2Complete;
    public bool star3Complete;

    // True from the match start until the mission ends or the hero dies; the clocks run only then.
    public bool startMission;

    // The exit of WALK_METERS missions, reached within completeRadius.
    public Transform completePoint;
    public float completeRadius = 3f;

    // Seconds the time trial has run.
    public float currentTimeTrial;

    public Action OnTick;
    public Action OnTickSecondary1;
    public Action OnTickSecondary2;
    public Action OnTickTrial;
    public Action OnMissionComplete;

    private HudManager hudManager;
    private bool hasMissions;

    private MissionState secondary1State;
    private MissionState secondary2State;

    // Each target is the level data's "tick": a count, or seconds for the time objectives.
    private int mainTarget;
    private int secondary1Target;
    private int secondary2Target;

    private int mainCount;
    private int secondary1Count;
    private int secondary2Count;
    private int trialCount;

    // Seconds the mission has run, in either mode.
    private float missionTime;

    /// <summary>
    /// Read in Awake, so objectives and the HUD find the missions set when they start. Online no
    /// mission runs. Booted straight into the tutorial level, no level was chosen: it is the first
    /// campaign's first level.
    /// </summary>
    private void Awake()
    {
        if (!PhotonNetwork.offlineMode)
        {
            enabled = false;
            return;
        }

        night = PlayerPrefs.GetInt("Night", 0);

        if (Singleton<PlayerData>.Instance.levelToStart == null)
        {
            GSData first = Singleton<PlayerData>.Instance.campaignData[0];
            Singleton<PlayerData>.Instance.levelToStart = new LevelData { campaignID = first.GetGSData("_id").GetString("$oid"), campaignPrefix = first.GetString("prefix") };
        }

        GSData level = Singleton<PlayerData>.Instance.GetLevelToStartCampaign();
        if (level == null)
        {
            return;
        }

        mainMissionType = ReadType(level.GetGSData("main_mission"));
        mainTarget = level.GetGSData("main_mission").GetInt("tick").Value;
        secondaryMission1 = ReadType(level.GetGSData("secundary_mission1"));
        secondary1Target = level.GetGSData("secundary_mission1").GetInt("tick").Value;
        secondaryMission2 = ReadType(level.GetGSData("secundary_mission2"));
        secondary2Target = level.GetGSData("secundary_mission2").GetInt("tick").Value;
        hasMissions = true;

        if (night == 0)
        {
            mainMission = MissionState.RUNNING;
            secondary1State = MissionState.RUNNING;
            secondary2State = MissionState.RUNNING;
        }
        else
        {
            trialMission = MissionState.RUNNING;
        }
    }

    private void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        hudManager.gameStart += StartMission;
        hudManager.onLoadHud += WatchHero;
    }

    /// <summary>
    /// Runs the clocks, checks the time and distance objectives and redraws their texts every
    /// frame of the mission.
    /// </summary>
    private void Update()
    {
        if (!startMission)
        {
            return;
        }

        missionTime += Time.deltaTime;
        if (trialMission == MissionState.RUNNING)
        {
            currentTimeTrial += Time.deltaTime;
        }

        CheckMissionCompletion();
        hudManager.missionUI.UpdateTimeText();
    }

    ObjectiveType ReadType(GSData mission)
    {
        return (ObjectiveType)Enum.Parse(typeof(ObjectiveType), mission.GetString("type"));
    }

    private void StartMission()
    {
        startMission = mainMission == MissionState.RUNNING || trialMission == MissionState.RUNNING;
    }

    /// <summary>
    /// Once the HUD has the hero: the trial screen and the mission HUD are set up.
    /// </summary>
    private void WatchHero()
    {
        hudManager.charModel.health.onDeath += HeroDied;
        hudManager.trialUI.StartSetup(hudManager);
        hudManager.missionUI.SetUp();
    }

    /// <summary>
    /// A dead hero fails every mission still running and stops the clocks.
    /// </summary>
    private void HeroDied()
    {
        startMission = false;
        mainMission = Fail(mainMission);
        trialMission = Fail(trialMission);
        secondary1State = Fail(secondary1State);
        secondary2State = Fail(secondary2State);
    }

    MissionState Fail(MissionState state)
    {
        return state == MissionState.RUNNING ? MissionState.FAILED : state;
    }

    public void Tick()
    {
        TickObjective(mainMission, ref mainCount, OnTick);
    }

    public void TickSecondary1()
    {
        TickObjective(secondary1State, ref secondary1Count, OnTickSecondary1);
    }

    public void TickSecondary2()
    {
        TickObjective(secondary2State, ref secondary2Count, OnTickSecondary2);
    }

    public void TickTrial()
    {
        TickObjective(trialMission, ref trialCount, OnTickTrial);
    }

    /// <summary>
    /// Counts one tick of an objective still running, tells its listeners and settles the missions.
    /// </summary>
    void TickObjective(MissionState state, ref int count, Action onTick)
    {
        if (state != MissionState.RUNNING)
        {
            return;
        }

        count++;
        if (onTick != null)
        {
            onTick();
        }
        CheckMissionCompletion();
    }

    /// <summary>
    /// Settles the secondaries first, then the main mission or the trial; finishing either ends
    /// the mission.
    /// </summary>
    public void CheckMissionCompletion()
    {
        if (secondary1State == MissionState.RUNNING)
        {
            secondary1State = Evaluate(secondaryMission1, secondary1Count, secondary1Target, false);
            star2Complete = secondary1State == MissionState.COMPLETED;
        }

        if (secondary2State == MissionState.RUNNING)
        {
            secondary2State = Evaluate(secondaryMission2, secondary2Count, secondary2Target, false);
            star3Complete = secondary2State == MissionState.COMPLETED;
        }

        if (mainMission == MissionState.RUNNING)
        {
            mainMission = Evaluate(mainMissionType, mainCount, mainTarget, true);
            if (mainMission == MissionState.COMPLETED)
            {
                star1Complete = true;
                EndMission();
            }
        }

        if (trialMission == MissionState.RUNNING)
        {
            trialMission = Evaluate(mainMissionType, trialCount, mainTarget, true);
            if (trialMission == MissionState.COMPLETED)
            {
                star1Complete = true;
                EndMission();
            }
        }
    }

    /// <summary>
    /// A secondary FINISH_TIME is won now if the level was finished in time; any secondary still
    /// running has failed.
    /// </summary>
    void EndMission()
    {
        if (secondary1State == MissionState.RUNNING)
        {
            secondary1State = Fail(Evaluate(secondaryMission1, secondary1Count, secondary1Target, false));
            star2Complete = secondary1State == MissionState.COMPLETED;
        }

        if (secondary2State == MissionState.RUNNING)
        {
            secondary2State = Fail(Evaluate(secondaryMission2, secondary2Count, secondary2Target, false));
            star3Complete = secondary2State == MissionState.COMPLETED;
        }

        startMission = false;

        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    /// <summary>
    /// Counted objectives are done at their target; SURVIVE_TIME after its seconds; FINISH_TIME
    /// when the level ends (for the main mission, its first tick) within its seconds, failed after;
    /// WALK_METERS when the hero reaches completePoint.
    /// </summary>
    MissionState Evaluate(ObjectiveType type, int count, int target, bool main)
    {
        switch (type)
        {
            case ObjectiveType.SURVIVE_TIME:
                return missionTime >= target ? MissionState.COMPLETED : MissionState.RUNNING;

            case ObjectiveType.FINISH_TIME:
                if (missionTime > target)
                {
                    return MissionState.FAILED;
                }

                bool finished = main ? count > 0 : (mainMission == MissionState.COMPLETED || trialMission == MissionState.COMPLETED);
                return finished ? MissionState.COMPLETED : MissionState.RUNNING;

            case ObjectiveType.WALK_METERS:
                return startMission && DistanceToEnd() <= completeRadius ? MissionState.COMPLETED : MissionState.RUNNING;

            default:
                return count >= target ? MissionState.COMPLETED : MissionState.RUNNING;
        }
    }

    float DistanceToEnd()
    {
        return Vector3.Distance(hudManager.playerTarget.position, completePoint.position);
    }

    public string GetMainMissionText()
    {
        return MissionText(mainMissionType, mainCount, mainTarget);
    }

    public string GetSecondary1MissionText()
    {
        return MissionText(secondaryMission1, secondary1Count, secondary1Target);
    }

    public string GetSecondary2MissionText()
    {
        return MissionText(secondaryMission2, secondary2Count, secondary2Target);
    }

    public string GetTrialMissionText()
    {
        return MissionText(mainMissionType, trialCount, mainTarget);
    }

    /// <summary>
    /// The objective in the words of the mission labels with its progress, e.g. "Kill 5/20
    /// Zombies" or "Survival 42/90 Seconds"; empty when the level has no missions.
    /// </summary>
    string MissionText(ObjectiveType type, int count, int target)
    {
        if (!hasMissions)
        {
            return string.Empty;
        }

        int seconds = Mathf.FloorToInt(missionTime);

        switch (type)
        {
            case ObjectiveType.KILL_ALL:
                return ScriptLocalization.Get("Kill") + " " + Progress(count, target) + " " + ScriptLocalization.Get("Zombies");
            case ObjectiveType.KILL_BOSS:
                return ScriptLocalization.Get("Kill") + " " + Progress(count, target) + " " + ScriptLocalization.Get("Boss");
            case ObjectiveType.WALK_METERS:
                // The distance left is known only while the mission runs.
                if (startMission)
                {
                    return ScriptLocalization.Get("Specific point") + " " + Mathf.CeilToInt(DistanceToEnd()) + " m";
                }
                return ScriptLocalization.Get("Specific point");
            case ObjectiveType.SURVIVE_TIME:
                return ScriptLocalization.Get("Survival") + " " + Progress(seconds, target) + " " + ScriptLocalization.Get("Seconds");
            case ObjectiveType.FINISH_TIME:
                // Not clamped, so a level finished late shows the time it took.
                return ScriptLocalization.Get("Finish") + " " + seconds + "/" + target + " " + ScriptLocalization.Get("Seconds");
            case ObjectiveType.RESCUE_SURVIVOR:
                return ScriptLocalization.Get("Rescue") + " " + Progress(count, target) + " " + ScriptLocalization.Get("Survivals");
            case ObjectiveType.DESTROY_OBJ:
                return ScriptLocalization.Get("Destroy") + " " + Progress(count, target) + " " + ScriptLocalization.Get("Objects");
            default:
                return ScriptLocalization.Get("Collect") + " " + Progress(count, target) + " " + ScriptLocalization.Get("Objects");
        }
    }

    string Progress(int count, int target)
    {
        return Mathf.Clamp(count, 0, target) + "/" + target;
    }
}

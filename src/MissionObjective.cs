/*
 * Links an object in the level to MissionsManager's counters. Start finds the manager, hooks
 * Health.onDeath for KILLS objectives and, if autoSetup is on, binds tick handlers by objective
 * and mission type; SetupTick then binds more depending on the night and mission states. OnTick
 * fires on enable for ENABLED, on death for KILLS and on player contact for PLAYER_COLLISION,
 * calling every bound handler once per binding.
 */
using System.Collections;
using UnityEngine;

public class MissionObjective : MonoBehaviour
{
    public MissionType missionType;
    public MissionObjectiveType objectiveType;

    private MissionsManager missionManager;

    public System.Action OnTick;

    public bool autoSetup;
    public bool destroyOnTick;

    public int tickBonus;

    public string particleName;
    IEnumerator SetupTick()
    {
        // Binding happens 0.2 seconds after Start, so an OnTick raised earlier reaches only the
        // handlers bound by autoSetup.
        yield return new WaitForSeconds(0.2f);
        if (missionManager.night == 0)
        {
            // The same handler is added tickBonus times, so with tickBonus 3 one OnTick calls Tick
            // three times, and with 0 none are bound here; the secondary types also depend on
            // mainMission being RUNNING.
            for (int i = 0; i < tickBonus; i++)
            {
                if (missionManager.mainMission == MissionState.RUNNING && missionType == MissionType.MAIN)
                {
                    OnTick += missionManager.Tick;
                }

                if (missionManager.mainMission == MissionState.RUNNING && missionType == MissionType.SECONDARY1)
                {
                    OnTick += missionManager.TickSecondary1;
                }

                if (missionManager.mainMission == MissionState.RUNNING && missionType == MissionType.SECONDARY2)
                {
                    OnTick += missionManager.TickSecondary2;
                }
            }
        }
        else
        {
            // On a night other than 0 only main objectives bind TickTrial, once, whatever
            // tickBonus is.
            if (missionManager.trialMission == MissionState.RUNNING && missionType == MissionType.MAIN)
            {
                OnTick += missionManager.TickTrial;
            }

            // Objectives the trial does not count go; main ones stay to tick it.
            if (destroyOnTick && missionType != MissionType.MAIN)
            {
                Destroy(gameObject);
            }
        }
    }

    void Start()
    {
        missionManager = FindObjectOfType<MissionsManager>();

        if (objectiveType == MissionObjectiveType.KILLS)
        {
            // KILLS objectives need a Health on this object or a child.
            GetComponentInChildren<Health>().onDeath += OnDeath;
        }

        // With autoSetup and a tickBonus both set, handlers are bound here and again in SetupTick,
        // and every binding adds one more call per tick.
        if (autoSetup)
        {
            SetUpDisablead();
            SetUpColectMisison();
        }
        StartCoroutine(SetupTick());
    }
    private void OnEnable()
    {
        // The first enable runs before Start, while OnTick is still null, so only later re-enables
        // tick.
        if(objectiveType == MissionObjectiveType.ENABLED)
        {
            if(OnTick != null)
            {
                OnTick();
            }
        }
    }

    public void OnDeath()
    {
        if (objectiveType == MissionObjectiveType.KILLS)
        {
            if (OnTick != null)
            {
                OnTick();
            }
        }
        // Completion is checked on every death, whatever the objective type, after the ticks.
        missionManager.CheckMissionCompletion();
    }

    void SetUpColectMisison()
    {
        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && missionType == MissionType.MAIN)
        {
            OnTick += missionManager.Tick;
        }

        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && missionType == MissionType.SECONDARY1)
        {
            OnTick += missionManager.TickSecondary1;
        }

        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && missionType == MissionType.SECONDARY2)
        {
            OnTick += missionManager.TickSecondary2;
        }
    }

    void SetUpDisablead()
    {
        if (objectiveType == MissionObjectiveType.KILLS && missionType == MissionType.MAIN)
        {
            OnTick += missionManager.Tick;
        }

        if (objectiveType == MissionObjectiveType.KILLS && missionType == MissionType.SECONDARY1)
        {
            OnTick += missionManager.TickSecondary1;
        }

        if (objectiveType == MissionObjectiveType.KILLS && missionType == MissionType.SECONDARY2)
        {
            OnTick += missionManager.TickSecondary2;
        }
    }
    
    private void OnTriggerEnter(Collider collision)
    {
        if (objectiveType == MissionObjectiveType.PLAYER_COLLISION && collision.gameObject.CompareTag("Player"))
        {
            if (destroyOnTick)
            {
                // The effect spawns from the pool by name at this position before the object goes.
                Ez.Pooly.Pooly.Spawn(particleName, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
            // After Destroy it still ticks in this frame.
            if (OnTick != null)
            {
                OnTick();
            }
        }
    }
}

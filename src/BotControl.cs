/*
 * Drives a bot as a state machine. Once the HUD's game start fires, waypoints are gathered and
 * Update hands the bot to the current BotStates each frame. Damage, detected shots, fired shots
 * and death arrive as events wired in SetupScript, and they move the bot between states[0],
 * states[1] and states[3]. Online, state changes and AI setup are sent by the master client as
 * Photon RPCs that every client applies; offline, the same RPC methods are called directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using ExitGames.Client.Photon;
using Ez.Pooly;


public class BotControl : MonoBehaviour
{
    #region Declarations
    int _killCount = 0;
    public int killCount
    {
        get
        {
            return _killCount;
        }
        set
        {
            // Only the owning client broadcasts the count, unbuffered, to all clients. Any other
            // client, and offline mode, only sets its local value.
            if (photonView != null && !PhotonNetwork.offlineMode && photonView.isMine)
            {
                photonView.RPC("RPCSetKillCount", PhotonTargets.All, value);
            }
            else
            {
                RPCSetKillCount(value);
            }
        }
    }

    [PunRPC]
    void RPCSetKillCount(int value)
    {
        _killCount = value;
    }

    public string BotName
    {
        get
        {
            return charModel.NickName;
        }
        set
        {

            // photonView is assigned in Awake only when online, so offline this takes the local
            // call. Online the name is buffered, so clients that join later also receive it.
            if (photonView != null)
            {
                photonView.RPC("RPCSetBotName", PhotonTargets.AllBuffered, value);
            }
            else
            {
                RPCSetBotName(value);
            }
        }
    }

    [PunRPC]
    void RPCSetBotName(string value)
    {
        charModel.NickName = value;
    }

    /// <summary>
    /// SetToSpawnPosition uses the team spawn while this is true and clears it after the first
    /// warp.
    /// </summary>
    private bool isFirstSpawn = true;
    public bool onAI;
    public bool onMove;
    public bool onShot;
    [HideInInspector] public bool heroView;
    [HideInInspector] public bool zombieView;
    [HideInInspector] public bool zombieDamage;
    [HideInInspector] public bool enemyDetect;
    public CharControler charControler;
    [HideInInspector] public BotShuffle botShuffle;
    [HideInInspector] public CharModel charModel;
    [HideInInspector] public PhotonView photonView;
    public PhotonPlayer photonPlayer;

    [Header("Bot States")]
    public string[] stateNames;
    /// <summary>
    /// states[0], states[1] and states[3] are used by index below. Each nameState must be unique,
    /// because SetupScript adds them to statesDictionary, which RPCTransitionToState reads by name.
    /// </summary>
    public BotStates[] states;
    public Dictionary<string, BotStates> statesDictionary;
    public BotStates currentState;
    /// <summary>
    /// Passing this state to TransitionToState means "stay in the current state", so no switch and
    /// no RPC happen.
    /// </summary>
    public BotStates remainState;

    public Transform eyeRef;
    public Transform targetEnemy;
    public CharModel targetModel;
    public List<Transform> wayPointList;

    /// <summary>
    /// Index into wayPointList, picked at random in RPCSetupAI.
    /// </summary>
    [HideInInspector] public int nextWayPoint;
    [HideInInspector] public float minDelayAction;
    [HideInInspector] public float maxDelayAction;
    [HideInInspector] public float dist;
    [HideInInspector] public float currentDelay;
    [HideInInspector] public float stateTimeElapsed;

    public bool autoRespawn;

    /// <summary>
    /// BackToPatrol returns the bot to states[0] once currentShotAmount goes above this value.
    /// </summary>
    [HideInInspector] public float shotAmount;
    [HideInInspector] public float currentShotAmount;

    [HideInInspector] public float angleLimit;
    [HideInInspector] public float randomAIM;
    /// <summary>
    /// Exclusive upper bound of the roll in ShootDetect. Only rolls below 10 react, so 20 gives a
    /// 10-in-20 chance, and any value from 1 to 10 always reacts.
    /// </summary>
    [HideInInspector] public int chanceToFollow;

    public SpawnHandler spawnHandler;
    private MultiplayerMatch multiplayerMatch;

    [HideInInspector] public Health enemyHealth;

    public int stageDeath;

    private bool angleLeft;

    string _botName;
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        // The view is read only online, so photonView stays null offline and the property setters
        // fall back to local calls.
        if (gameObject.GetPhotonView() != null && !PhotonNetwork.offlineMode)
        {
            photonView = gameObject.GetPhotonView();
        }
    }

    void Start()
    {
        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            // Integer Random.Range excludes the maximum, so the index runs from 0 to Length - 1.
            BotName = Singleton<PropertiesData>.Instance.botNames[UnityEngine.Random.Range (0, Singleton<PropertiesData>.Instance.botNames.Length)];
        }
        
        botShuffle = GetComponent<BotShuffle>();
        botShuffle.SetUp();

        // Events and statesDictionary are set up here, before the game-start hook, so they are
        // ready when the AI starts.
        SetupScript();

        // Online, setup goes through the master's RPC to all clients; offline, the RPC method is
        // called directly.
        if (!PhotonNetwork.offlineMode)
        {
            multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
            // Online, respawning follows the match setting; offline, the inspector value stays.
            autoRespawn = multiplayerMatch.respawnOnDeath;

            FindObjectOfType<HudManager>().gameStart += SetupAI;
        }
        else
        {
            FindObjectOfType<HudManager>().gameStart += RPCSetupAI;
        }
    }

    void StartAI()
    {
        onAI = true;
    }

    /// <summary>
    /// Each call subscribes the handlers again. A repeated nameState makes Dictionary.Add throw.
    /// </summary>
    void SetupScript()
    {
        charControler = GetComponent<CharControler>();
        charModel = GetComponent<CharModel>();

        statesDictionary = new Dictionary<string, BotStates>();

        charModel.health.onDamageTaken += HitTake;
        charModel.onDetectShoot += ShootDetect;
        foreach (BotStates state in states)
        {
            statesDictionary.Add(state.nameState, state);
        }

		// Handlers run in subscription order, so each shot first picks a new aim offset and then
		// counts toward BackToPatrol.
		charModel.weapon.onShotFired += AimVariation;
		charModel.weapon.onShotFired += BackToPatrol;

        charModel.health.onDeath += Death;
        // The team copied here is the index SetToSpawnPosition uses for the first spawn.
        charModel.team = GetComponent<BulletDetect>().myTeam;

        // Integer Range gives 0 to 4, so neighbouring bots get mixed avoidance priorities on their
        // NavMeshAgents.
        charControler.agent.avoidancePriority = UnityEngine.Random.Range(0, 5);
    }

    public void SetupAI()
    {
        // Only the master sends this. Going via the server, it reaches every client, including the
        // master.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("RPCSetupAI", PhotonTargets.AllViaServer);
    }

    public void SetupMultiplayer()
    {
        if (!PhotonNetwork.offlineMode)
        {
            // Creates a non-local PhotonPlayer with actor number 1000, named "Bot". Offline,
            // nothing is created.
            photonPlayer = new PhotonPlayer(false, 1000, "Bot");
        }
    }

    [PunRPC]
    public void RPCSetupAI()
    {

        // Appends every WayPoints object in the scene, so a second call would list each one again.
        WayPoints[] waypoints = FindObjectsOfType(typeof(WayPoints)) as WayPoints[];

        foreach (WayPoints waypoint in waypoints)
        {
            wayPointList.Add(waypoint.transform);
        }
        // With no waypoints, Random.Range(0, 0) returns 0.
        nextWayPoint = UnityEngine.Random.Range(0, wayPointList.Count);
        StartAI();
    }

    void Update()
    {
        if (onAI == true)
        {
            // Nothing runs until StartAI sets onAI. After that, the current state receives this
            // bot every frame.
            currentState.UpdateState(this);
        }

        
    }

    public void AimVariation()
    {

        // Float range, for example angleLimit 5 gives any offset from -5 to 5, written to angleBot
        // for the next shot.
        randomAIM = UnityEngine.Random.Range(-angleLimit, angleLimit);
        charControler.angleBot = randomAIM;
    }

    /// <summary>
    /// Picks the same kind of offset as AimVariation, but clears it again after 0.1 s.
    /// </summary>
    IEnumerator IEBackAim()
    {
        randomAIM = UnityEngine.Random.Range(-angleLimit, angleLimit);
        charControler.angleBot = randomAIM;
        yield return new WaitForSeconds(0.1f);
        StopAngle();
    }

    public void StopAngle()
    {
        charControler.angleBot = 0;
    }

    public bool CheckifCountDownElapsed(float duration)
    {
        // Accumulates frame time across calls until OnExiteState, HitTake or IEBullectDetec zero
        // it. At 60 fps, a duration of 2 is reached after about 120 calls within one state.
        stateTimeElapsed += Time.deltaTime;
        return stateTimeElapsed >= duration;
    }

    public void TransitionToState(BotStates nextState)
    {
        if (nextState != remainState)
        {
            // Online, only the master broadcasts, buffered so that later joiners replay the
            // change. On any other client this call changes nothing locally; the switch happens
            // when the RPC arrives.
            if (!PhotonNetwork.offlineMode)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("RPCTransitionToState", PhotonTargets.AllBufferedViaServer, nextState.nameState);
                }
            }
            else
            {
                currentState = nextState;
                OnExiteState();
            }
        }
    }

    [PunRPC]
    void RPCTransitionToState(string transitionState)
    {
        // A name missing from statesDictionary throws KeyNotFoundException.
        currentState = statesDictionary[transitionState];
        OnExiteState();
    }

    /// <summary>
    /// Runs after each switch. After zombie damage the new state waits 5; otherwise it waits a
    /// random delay between minDelayAction and maxDelayAction. The state timer restarts and the
    /// zombie flag is cleared.
    /// </summary>
    void OnExiteState()
    {
        if(zombieDamage)
        {
            currentDelay = 5;
        }
        else
        {
            currentDelay = UnityEngine.Random.Range(minDelayAction, maxDelayAction);
        }

        stateTimeElapsed = 0f;
        zombieDamage = false;
    }

    public void BackToPatrol()
    {
        // For example, with shotAmount 3, the fourth shot makes the count 4. The bot then goes
        // back to states[0], stops firing and restarts the count at 0.
        currentShotAmount++;
        if (currentShotAmount > shotAmount)
        {
            onMove = true;
            TransitionToState(states[0]);
            charControler.OnFireStopped(default(InputActionEventData));
            currentShotAmount = 0;
            ResetAllSelect();
        }
    }

    public void ResetAllSelect()
    {
        targetModel = null;
        targetEnemy = null;
        zombieView = false;
        heroView = false;
        enemyDetect = false;
        charControler.charModel.lookEnemy = false;
        charControler.charPhysics.ResetAllSelect();
    }

    public void HitTake(int valor, bool isCritical) 
    {
        // While heroView is set, hits do not interrupt the bot. Otherwise it drops its target and
        // falls back to states[0]. In both cases it resumes moving.
        if (!heroView)
        {
            ResetAllSelect();
            TransitionToState(states[0]);
            stateTimeElapsed = 0f;
        }
        onMove = true;
    }

    public void ShootDetect(CharModel targetModel, Transform target)
    {
        int randomShot = UnityEngine.Random.Range(0, chanceToFollow);
        if (randomShot >= 10)
        {
            return;
        }
        
        // Compares the asset name of the current state, so only a state named BotPatrolState
        // reacts, and only while hp is above 0.
        if (currentState.name == "BotPatrolState" && charModel.health.hp > 0)
        {
            StartCoroutine(IEBullectDetec(targetModel, target));
        }
    }

    IEnumerator IEBullectDetec(CharModel targetModel, Transform target)
    {
        // The wait uses real time, so Time.timeScale does not affect it. The target may be gone by
        // then, which is why it is null-checked before dist is measured.
        yield return new WaitForSecondsRealtime(0.1f);
        charControler.charModel.targetedEnemy = target;
        if (target != null)
        {
            dist = Vector3.Distance(target.position, transform.position);
        }

        charControler.charModel.lookEnemy = true;
        charControler.lockTargetShooting = true;
        stateTimeElapsed = 0f;
        onShot = true;
        heroView = true;

        // states[1] is the state entered with the detected target locked.
        TransitionToState(states[1]);
    }

    void Death()
    {
        if (autoRespawn == true)
        {
            StartCoroutine(IERespawn());
        }
        else
        {
            StartCoroutine(IERemove());
        }
    }

    IEnumerator IERemove()
    {
        // isStopped is set only on an enabled agent, because Unity reports an error when it is set
        // on an inactive one.
        TransitionToState(states[3]);
        if (charControler.agent.enabled)
        {
            charControler.agent.isStopped = true;
        }
        ResetAllSelect();
        charControler.charView.ControlAnimation(0, new Vector2(0f, 0f), 0f, 0f);

        yield return new WaitForSeconds(1);

        // The bot object is removed 1 s after death, with its target cleared and its animation
        // zeroed.
        Destroy(gameObject);
    }

    void Respawn()
    {
        ResetAllSelect();
        TransitionToState(states[0]);
        onMove = true;
    }

    IEnumerator IERespawn()
    {
        // Waits 2 s, then 1.5 s, 0.1 s and 0.5 s, so the cursor and shadow return about 4.1 s
        // after death.
        charControler.charModel.cursor.SetActive(false);
        charControler.charView.shadow.SetActive(false);
        TransitionToState(states[3]);

        yield return new WaitForSeconds(2);

        // If the match ended during the wait, the coroutine stops here and the cursor and shadow
        // stay hidden.
        if (MatchFSM.state == MatchState.ENDED)
        {
            yield break;
        }
        if (charControler.agent.enabled)
        {
            charControler.agent.isStopped = true;
        }

        // autoRespawn is read again after the wait. If it was cleared meanwhile, the match's
        // onDeathOver is raised instead of respawning.
        if (!autoRespawn)
        {
            if (multiplayerMatch.onDeathOver != null)
            {
                multiplayerMatch.onDeathOver(true);
            }
        }
        else
        {
            ResetAllSelect();
            yield return new WaitForSeconds(1.5f);
            // Respawn state is restored before the warp, so the FX spawns at the new position.
            charModel.onRespawn();
            SetToSpawnPosition();
            yield return new WaitForSeconds(0.1f);
            Pooly.Spawn("FX_revive_respawn", transform.position, Quaternion.identity);
            yield return new WaitForSeconds(0.5f);
            charControler.charModel.cursor.SetActive(true);
            charControler.charView.shadow.SetActive(true);
            Respawn();
        }
    }

    #endregion

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // && binds tighter than ||, so the ray is drawn in the follow or shot state whenever a
        // target is set.
        if (currentState.name == "BotFollowState" && charControler.charModel.targetedEnemy != null || currentState.name == "BotShotState" && charControler.charModel.targetedEnemy != null)
        {
            Gizmos.DrawRay(eyeRef.position, charControler.charModel.targetedEnemy.position - eyeRef.position);
        }
    }

    void DoDash()
    {
        StartCoroutine(IEDashBot());
    }

    IEnumerator IEDashBot()
    {
        // The dash first counts as one shot toward BackToPatrol.
        BackToPatrol();
        yield return new WaitForSeconds(0.1f);
        // Integer Range gives -10 to 9 as the aim spread during the dash, reset to 0 0.1 s later.
        angleLimit = UnityEngine.Random.Range(-10, 10);
        charControler.DashStart();
        yield return new WaitForSeconds(0.1f);

        angleLimit = 0;
    }

    public void SetToSpawnPosition()
    {
        // The SpawnHandler is looked up once, then kept.
        if (spawnHandler == null)
        {
            spawnHandler = FindObjectOfType<SpawnHandler>();            
        }

        if(isFirstSpawn)
        {
            // teamSpawns is indexed by team number, so it needs an entry for every team a bot can
            // have. Warp places the agent directly, without pathing.
            charControler.agent.Warp(spawnHandler.teamSpawns[charModel.team].position);
        }
        else
        {
            charControler.agent.Warp(spawnHandler.GetRandomSpawn().position);
        }
        isFirstSpawn = false;
    }
}

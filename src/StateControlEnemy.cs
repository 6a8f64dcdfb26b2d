using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Ez.Pooly;

/// <summary>
/// Enemy driver: runs its current state every frame and holds the per-enemy data the shared
/// action and decision assets read and write (targets, two count-downs, flags, waypoints), plus the
/// hit, death and state-change helpers they call.
/// </summary>
public class StateControlEnemy : MonoBehaviour
{
    #region Declarations
    [Header("Enemy States")]
    public string[] stateNames;
    public StateEnemy[] states;
    public StateEnemy currentState;
    public StateEnemy remainState;
    /// <summary>
    /// The state set in the inspector; a pooled enemy starts in it again on every enable.
    /// </summary>
    private StateEnemy startState;

    [Header("Enemy Components")]
    public EnemyStats enemyStats;
    public Transform eye;
    public Transform smokeDeathPivot;
    public string zombieName;
    /// <summary>
    /// Layers that count as walls between the eye and the chased target.
    /// </summary>
    public LayerMask wallMask;
    [HideInInspector] public NavMeshAgent agent;
    [HideInInspector] public Health health;
    [HideInInspector] public EnemyAnimator enemyAnimator;
    [HideInInspector] public EnemySoundControl enemySound;
    [HideInInspector] public PlayerSelect playerSelect;
    [HideInInspector] public PhotonView photonView;
    private DropItem dropItem;
    private HealthBar healthBar;

    [HideInInspector] public Transform chaseTarget;
    [HideInInspector] public Transform enemyTarget;
    [HideInInspector] public Vector3 misteryTarget;
    [HideInInspector] public CharControler charControler;
    [HideInInspector] public float dist;

    [Header("Patrol")]
    public List<Transform> wayPointList = new List<Transform>();
    [HideInInspector] public int nextWayPoint;
    /// <summary>
    /// 1 starts in patrol (StartDecision); any other value starts idle.
    /// </summary>
    public int whichStartedState;
    /// <summary>
    /// 1 sends the enemy to idle (GoToIdle); PatrolActionEnemy rolls it at each waypoint.
    /// </summary>
    [HideInInspector] public int idleOrPatrol;

    [HideInInspector] public float stateTimeElapsed;
    [HideInInspector] public float stateTimeElapsed2;

    [HideInInspector] public float currentSpeed;
    [HideInInspector] public int currentPriority;

    [HideInInspector] public int firtContact;
    [HideInInspector] public bool mystery;
    [HideInInspector] public bool dash;
    /// <summary>
    /// Set while AnalyzeAction dashes at misteryTarget (dash is set once it gets there).
    /// </summary>
    [HideInInspector] public bool dashing;
    /// <summary>
    /// Set by RestDecision when a player comes within reach while resting; the area attack clears it.
    /// </summary>
    [HideInInspector] public bool areaAttack;
    [HideInInspector] public bool holding;
    [HideInInspector] public bool wallHit;
    [HideInInspector] public bool death;
    [HideInInspector] public bool explodeZombie;
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        health = GetComponent<Health>();
        enemyAnimator = GetComponentInChildren<EnemyAnimator>();
        enemySound = GetComponentInChildren<EnemySoundControl>();
        playerSelect = GetComponentInChildren<PlayerSelect>();
        dropItem = GetComponent<DropItem>();
        healthBar = GetComponentInChildren<HealthBar>();
        photonView = gameObject.GetPhotonView();

        enemyAnimator.stateControl = this;
        startState = currentState;
    }

    /// <summary>
    /// Pooled enemies are reused, so every enable starts a fresh life: stats rolled again from
    /// the shared EnemyStats, flags and timers cleared, first state restored.
    /// </summary>
    void OnEnable()
    {
        currentState = startState;
        OnExitState();

        chaseTarget = null;
        enemyTarget = null;
        charControler = null;
        firtContact = 0;
        mystery = false;
        dash = false;
        dashing = false;
        areaAttack = false;
        holding = false;
        wallHit = false;
        death = false;
        explodeZombie = false;

        // EnemyStats.hp is raised by WaveSpawner on every cycle through the waves.
        health.maxHP = enemyStats.hp;
        health.hp = health.maxHP;

        idleOrPatrol = enemyStats.idleOrPatrol;
        currentSpeed = Random.Range(enemyStats.minSpeed, enemyStats.maxSpeed);
        currentPriority = Random.Range(enemyStats.prioridadeMin, enemyStats.prioridadeMax + 1);

        agent.enabled = true;
        agent.speed = currentSpeed;
        agent.avoidancePriority = currentPriority;
        agent.isStopped = false;

        enemyAnimator.SetupBasicAnimation();
        StartCoroutine(IEBasicSound());
    }

    /// <summary>
    /// The sound loop reads EnemySoundControl's Start, so it begins a moment after the enable
    /// (an enemy spawned online late in a frame starts on the next one).
    /// </summary>
    IEnumerator IEBasicSound()
    {
        yield return new WaitForSeconds(0.1f);
        enemySound.BasicSound();
    }

    void Start()
    {
        // Subscribed after the first enable, so Health's own enable reset cannot count as a death.
        health.onDeath += Death;
        health.onDamageTaken += enemySound.DamageSound;

        // Pooled enemies cannot reference scene waypoints, so an empty list takes every WayPoints
        // of the scene, as bots do.
        if (wayPointList.Count == 0)
        {
            WayPoints[] waypoints = FindObjectsOfType<WayPoints>();
            foreach (WayPoints waypoint in waypoints)
            {
                wayPointList.Add(waypoint.transform);
            }
        }
        nextWayPoint = Random.Range(0, wayPointList.Count);
    }

    void OnDestroy()
    {
        health.onDeath -= Death;
        health.onDamageTaken -= enemySound.DamageSound;
    }

    void Update()
    {
        // Online the enemy belongs to the master client (scene object): only its owner thinks,
        // hits and despawns; the others only show it.
        if (PhotonNetwork.offlineMode || photonView == null || photonView.isMine)
        {
            CheckWall();
            currentState.UpdateState(this);
        }

        enemyAnimator.ControlBaseAnimation(agent.velocity.magnitude, agent.speed);
        enemyAnimator.UpdateAnimation();

        // The bar over the head faces the camera and shows the health left.
        if (healthBar != null)
        {
            healthBar.HealthBarcontrol(health.hp, health.maxHP);
            healthBar.HPLookToCamera();
        }
    }
    #endregion

    /// <summary>
    /// wallHit is true when something on wallMask stands between the eye and the chased target.
    /// </summary>
    void CheckWall()
    {
        if (chaseTarget == null)
        {
            wallHit = false;
            return;
        }

        Vector3 direction = chaseTarget.position - eye.position;
        RaycastHit hit;
        wallHit = Physics.Raycast(eye.position, direction, out hit, direction.magnitude, wallMask);
    }

    /// <summary>
    /// Accumulates frame time toward duration; state changes reset it to zero.
    /// </summary>
    public bool CheckifCountDownElapsed(float duration)
    {
        stateTimeElapsed += Time.deltaTime;
        return stateTimeElapsed >= duration;
    }

    /// <summary>
    /// The second count-down, used by attacks and by waits inside a state that already uses the
    /// first one.
    /// </summary>
    public bool CheckifCountDownElapsed2(float duration)
    {
        stateTimeElapsed2 += Time.deltaTime;
        return stateTimeElapsed2 >= duration;
    }

    public void TransitionToState(StateEnemy nextState)
    {
        // Transitioning to remainState means staying in the current state.
        if (nextState != remainState)
        {
            currentState = nextState;
            OnExitState();
        }
    }

    void OnExitState()
    {
        stateTimeElapsed = 0f;
        stateTimeElapsed2 = 0f;
    }

    /// <summary>
    /// The strike of an attack, delay seconds after its animation starts; it lands only if this
    /// enemy and the target are still alive and the target still within reach.
    /// </summary>
    public IEnumerator DelayHit(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (chaseTarget != null && health.hp > 0 && chaseTarget.GetComponent<Health>().hp > 0 &&
            Vector3.Distance(chaseTarget.position, eye.position) < enemyStats.lookEyeRange + 1)
        {
            chaseTarget.GetComponent<Health>().Damage(enemyStats.damage, false, null);
            CharView charView = chaseTarget.GetComponent<CharView>();
            charView.textureChange.DamageSkins(enemyStats.damage, false);
            charView.AnimaDamage();
        }
    }

    /// <summary>
    /// Marks the enemy dead: it stops, plays its death animation and sound and may drop a coin;
    /// DeathAction then removes it after deathTime while death is set.
    /// </summary>
    public void Death()
    {
        if (death)
        {
            return;
        }
        death = true;

        if (agent.enabled)
        {
            agent.isStopped = true;
        }
        enemyAnimator.DeathAnimation();
        enemySound.DeathSound();
        if (dropItem != null)
        {
            dropItem.ChanceDrop();
        }
    }

    /// <summary>
    /// Online fat-worm death, sent by DeathAction to every client: three worms aimed at the
    /// enemy's target, and the smoke at the smoke pivot.
    /// </summary>
    [PunRPC]
    void RPCDeathFat()
    {
        for (int i = 0; i < 3; i++)
        {
            Transform worm = Pooly.Spawn("Worm", transform.position, Quaternion.identity);
            worm.GetComponent<WormControl>().playerPosition = enemyTarget;
        }
        Pooly.Spawn("ExplosionZombieFat", smokeDeathPivot.position, Quaternion.identity);
    }
}

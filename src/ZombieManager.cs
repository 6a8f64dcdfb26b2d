/*
 * Runs a pooled zombie. OnEnable rolls one of three variants with its hit points and scale, Update
 * steers the NavMeshAgent toward player, and trigger events react to bullets, melee hits,
 * explosions, player contact and player sound. Hits show the bar through ZombieHP for a few
 * seconds; at zero hit points DeathZombie stops the zombie, plays a death clip and despawns it to
 * Pooly ten seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Ez.Pooly;

public class ZombieManager : MonoBehaviour
{
    CharControler charControler;
    Weapon weapon;

    [HideInInspector] public ZombieHP zombieHP;
    [HideInInspector] public MissionsManager missionsManager;

    NavMeshAgent agent;
    public bool _findPlayer;
    public GameObject player;
    public BoxCollider boxCollider;

    [HideInInspector] public GameObject zombieObj;
    [HideInInspector] public GameObject particulaSangue;

    [HideInInspector] public GameObject hpObj;
    public GameObject zombieAttackObj;
    public GameObject zombieColliderSelect;

    public Animator _animaZombie;

    [Header("Status Textura")]
    private int randomTextures;
    public Texture[] basicZombieTextures;
    public Renderer body;

    [Header("Status Animação")]
    private int baseAnimation;
    private int randomAttackAnimation;
    private int randomDamageAnimation;
    private int randomDeathAnimation;
    public string[] idleAnimation;
    public string[] walkAnimation;
    public string[] attackAnimation;
    public string[] damageAnimation;
    public string[] deathAnimation;

    [Header("Status Zombie")]
    private float timeAttacking;
    public float delayAttacking;

    public float speedZombie;
    public int selectZombie;
    public float hpZombie;
    public float hpZombieInicial;
    public bool hpSelect;
    public bool zombieSelectOn;
    public bool zombieAttacking;
    public bool deathZombie;

    IEnumerator StopFollow()
    {
        // After ten seconds a zombie that has not heard the player retargets to the
        // Survival-tagged object; one that has switches to the Respawn-tagged object and stops
        // moving.
        yield return new WaitForSeconds(10f);
        if (!_findPlayer)
        {
            player = GameObject.FindGameObjectWithTag("Survival");
        }
        else
        {
            player = GameObject.FindGameObjectWithTag("Respawn");
            agent.speed = 0f;
        }
    }
    IEnumerator CallHealthBar()
    {
        // hpSelect marks a recent hit: a hit arriving during the two-second wait sets it true
        // again, so this run leaves the bar shown for the newer one.
        hpSelect = true;
        hpObj.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        zombieHP.HealthBar();
        yield return new WaitForSeconds(1f);
        hpSelect = false;
        yield return new WaitForSeconds(2f);
        if (!hpSelect)
        {
            hpObj.SetActive(false);
        }

    }
    IEnumerator ZombieAttacking()
    {
        // The attack object is active for only 0.1 seconds per attack, the window in which it can
        // touch anything.
        zombieAttackObj.SetActive(true);
        AnimationAttack();
        yield return new WaitForSeconds(0.1f);
        zombieAttackObj.SetActive(false);
    }
    IEnumerator DeathZombie()
    {

        // Stopping the agent and disabling boxCollider keep the dying zombie still and out of that
        // collider's contacts, and deathZombie stops WalkorIdle from replacing the death clip.
        agent.speed = 0f;
        boxCollider.enabled = false;
        deathZombie = true;
        zombieAttacking = false;

        yield return new WaitForSeconds(0.1f);
        AnimaitonDeath();

        yield return new WaitForSeconds(10f);
        // The flags are reset after despawning so the pooled instance starts its next spawn alive
        // with its collider enabled.
        Pooly.Despawn(transform);

        deathZombie = false;
        boxCollider.enabled = true;
    }
    void Start()
    {
        // Start runs once per instance, unlike OnEnable, so the walk clip and texture chosen here
        // persist across reuse while the variant is rolled again on each enable.
        charControler = GameObject.FindGameObjectWithTag("Player").GetComponent<CharControler>();
        SetUp_BaseAnimation();
        SetUp_ZombieTexture();
    }

    //Settando alguns status de player e animação e valores;
    private void OnEnable()
    {
        agent = GetComponent<NavMeshAgent>();
        missionsManager = GameObject.Find("Canvas").GetComponent<MissionsManager>();
        // This near-zero speed is always replaced, because each of the three variant branches sets
        // speedZombie.
        agent.speed = 0.01f;
        hpObj.SetActive(false);

        // The integer Random.Range excludes its upper bound, so selectZombie is 0, 1 or 2 and
        // hpZombie becomes 5–9, 1–2 or 20–49.
        selectZombie = Random.Range(0, 3);
        if (selectZombie == 0)
        {
            agent.speed = speedZombie;
            hpZombie = Random.Range(5, 10);
            zombieObj.transform.localScale = new Vector3(1, 1, 1);
        }
        if (selectZombie == 1)
        {
            agent.speed = speedZombie;
            hpZombie = Random.Range(1,3);
            _animaZombie.Play("ZombieRaste");
            zombieObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if (selectZombie == 2)
        {
            agent.speed = speedZombie;
            hpZombie = Random.Range(20, 50);
            zombieObj.transform.localScale = new Vector3(2f, 2f, 2f);
        }

        FindTarget();
        // hpZombieInicial keeps the rolled value as the denominator ZombieHP uses for the bar.
        hpZombieInicial = hpZombie;

    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            FindTarget();
        }
        else
        {
            agent.destination = player.transform.position;
        }
        if (zombieAttacking)
        {
            ZombieAttack();
        }
        WalkorIdle();

    }
    void FindTarget()
    {
    }
    void ZombieAttack()
    {
        // Attacks repeat every delayAttacking seconds of contact; timeAttacking is not reset when
        // contact ends, so the next contact can attack sooner.
        timeAttacking += Time.deltaTime;
        if (timeAttacking >= delayAttacking)
        {
            StartCoroutine(ZombieAttacking());
            timeAttacking = 0;
        }

    }
    void OnMouseUp()
    {
        zombieColliderSelect.SetActive(false);
    }
    /// <summary>
    /// status de texturas e animações zumbi
    /// </summary>

    void SetUp_BaseAnimation()
    {
        baseAnimation = Random.Range(0, walkAnimation.Length);
    }

    //LIGAÇÃO DA ANIMAÇÃO COM O STATUS
    void WalkorIdle()
    {
        // Idle versus walk follows the agent's actual velocity, and neither plays during an attack
        // or death, so those clips are not overwritten.
        if (agent.velocity == Vector3.zero && !zombieAttacking && !deathZombie)
        {
            _animaZombie.Play(idleAnimation[0]);
        }
        else if (agent.velocity != Vector3.zero && !zombieAttacking && !deathZombie)
        {
            _animaZombie.Play(walkAnimation[baseAnimation]);
        }
    }
    void AnimationAttack()
    {

        randomAttackAnimation = Random.Range(0, attackAnimation.Length);
        _animaZombie.Play(attackAnimation[randomAttackAnimation]);
    }
    void AnimaitonDamage()
    {
        randomDamageAnimation = Random.Range(0, damageAnimation.Length);
        _animaZombie.Play(damageAnimation[randomDamageAnimation]);
    }
    void AnimaitonDeath()
    {
        randomDeathAnimation = Random.Range(0, deathAnimation.Length);
        _animaZombie.Play(deathAnimation[randomDeathAnimation]);
    }
    void SetUp_ZombieTexture()
    {
        randomTextures = Random.Range(0, basicZombieTextures.Length);
        body.material.mainTexture = basicZombieTextures[randomTextures];
    }

    private void OnTriggerEnter(Collider other)
    {
        // hpZombie is not lowered in this branch, so a bullet kills only when hit points are
        // already at or below zero when it arrives.
        if (other.gameObject.tag == "Bullet")
        {
            Pooly.Spawn ("Blood_Green1", transform.position, transform.rotation);
            Pooly.Spawn("TextDamage", hpObj.transform.position, hpObj.transform.rotation);
            StartCoroutine(CallHealthBar());
            if (hpZombie <= 0)
            {
                // A kill restores the player's running flag and sets the player's speed to
                // charSpeed, and despawns every SpriteSelectZombie clone.
                charControler.charModel.running = true;
                charControler.agent.speed = charControler.charModel.charSpeed;
                Pooly.DespawnAllClonesOfPrefab("SpriteSelectZombie");
                StartCoroutine(DeathZombie());
            }
            else
            {
                AnimaitonDamage();
            }
        }
        if (other.gameObject.tag == "Explosion")
        {
            charControler.charModel.running = true;
            charControler.agent.speed = charControler.charModel.charSpeed;
            StartCoroutine(DeathZombie());
            Pooly.DespawnAllClonesOfPrefab("SpriteSelectZombie");
        }
        if (other.gameObject.tag == "Player")
        {
            // Touching the player halts the agent and turns on the timed attacks in Update.
            zombieAttacking = true;
            agent.speed = 0f;
        }
        if (other.gameObject.tag == "MeleeHit")
        {
            Pooly.Spawn("Blood_Green1", transform.position, transform.rotation);
            // Each melee hit costs exactly one hit point, so a rolled 20 takes twenty hits.
            hpZombie = hpZombie - 1;
            Pooly.Spawn("TextDamage", hpObj.transform.position, hpObj.transform.rotation);
            StartCoroutine(CallHealthBar());
            if (hpZombie <= 0)
            {
                charControler.charModel.running = true;
                charControler.agent.speed = charControler.charModel.charSpeed;
                StartCoroutine(DeathZombie());
                Pooly.DespawnAllClonesOfPrefab("SpriteSelectZombie");
            }
        }
        if (other.gameObject.tag == "PlayerSound")
        {
            // Hearing the player, on entry or while staying in range, locks player onto the
            // Player-tagged object and restores full speed.
            player = GameObject.FindGameObjectWithTag("Player");
            agent.speed = speedZombie;
            _findPlayer = true;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "PlayerSound")
        {
            player = GameObject.FindGameObjectWithTag("Player");
            agent.speed = speedZombie;
            _findPlayer = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {

            // Leaving contact ends the attacks and resumes the chase at speedZombie.
            zombieAttacking = false;
            agent.speed = speedZombie;
        }
        if (other.gameObject.tag == "PlayerSound")
        {
        }
    }
}

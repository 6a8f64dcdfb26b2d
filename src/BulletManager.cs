/*
 * Moves a pooled projectile from launch to removal. Fire clears the rigidbody's motion, pushes it
 * forward, stores the damage and shooter data, re-enables the collider and starts RangeDecay,
 * which calls DestroyBullet after the range-based delay. OnTriggerEnter ignores same-team and
 * immune targets, alerts bot targets, applies damage only when isMine is set, and removes the
 * bullet on most hits. DestroyBullet always spawns the impact effect, then deactivates, explodes
 * or despawns the object depending on backToParent and isExplosive.
 */
using System.Collections.Generic;
using UnityEngine;


public class BulletManager : MonoBehaviour
{
    public float bulletSpeed;
    public int damage;
    public bool isCritical;

    private float decayTime;

    [SerializeField]
    private Rigidbody rigidBody;

    public Ez.Pooly.PoolySpawner spawner;

    private KnockbackAction knockbackAction;
    private Ez.Pooly.PoolyExtension pooyEx;
    public Collider collider;

    public bool fragGrenade;
    public bool isExplosive;
    public bool rifleBullet;
    public bool backToParent;
    public int team;
    public CharModel shooterModel;
    public Transform shooterTransform;
    private Transform objParent;
    private Transform obj;

    public Transform impactPrefab;
    public Transform flashPrefab;


    public bool isMine;



    void Start()
    {
        if(collider == null)
        {
            collider = GetComponent<Collider>();
        }
    }

    public void Fire(int _damage, bool _critical, float _speed, float _range, CharModel _shooterModel, Transform _shooterTransform, bool _isMine)
    {
        damage = _damage;
        isCritical = _critical;
        // A reused bullet keeps its last motion, and AddRelativeForce adds to it, so both
        // velocities are cleared before the new push.
        rigidBody.velocity = Vector3.zero;
        rigidBody.angularVelocity = Vector3.zero;

        bulletSpeed = _speed;
        // Lifetime in real seconds, since WaitForSecondsRealtime ignores timeScale: a range of 50
        // gives 5 seconds.
        decayTime = _range / 10;
        // The force follows the bullet's local forward, so the direction comes from its rotation
        // at spawn, and in the default force mode the speed reached also depends on the
        // rigidbody's mass.
        rigidBody.AddRelativeForce(Vector3.forward * bulletSpeed);
        isMine = _isMine;
        

        // Without a shooter, team and shooterTransform keep the values from the bullet's previous
        // use, while shooterModel is overwritten below either way.
        if (_shooterModel != null)
        {
            team = _shooterModel.team;
            if (_shooterTransform != null)
            {
                shooterTransform = _shooterTransform;
            }
        }


        collider.enabled = true;
        shooterModel = _shooterModel;
        StartCoroutine(RangeDecay());
    }

    System.Collections.IEnumerator RangeDecay()
    {
        // The loop calls DestroyBullet again every decayTime seconds for as long as the coroutine
        // runs; deactivating the GameObject stops it.
        while (true)
        {
            yield return new WaitForSecondsRealtime(decayTime);
            DestroyBullet();
        }
    }

    public void DestroyBullet()
    {
        // The impact effect spawns on every removal, including expiry by range.
        Ez.Pooly.Pooly.Spawn(impactPrefab, transform.position, transform.rotation);
        if (backToParent)
        {
            transform.gameObject.SetActive(false);
        }
        else
        {

            if (isExplosive)
            {
                GetComponent<StartExplode>().Explode();
            }
            else
            {

                Ez.Pooly.Pooly.Despawn(transform);
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        BulletDetect detect = collision.gameObject.GetComponent<BulletDetect>();
        if (detect != null)
        {
            if (fragGrenade == false)
            {
                int[] teammates = detect.teamImmunity;
                objParent = collision.transform;
                int targetTeam = detect.myTeam;
                bool isImune = false;

                for (int i = 0; i < teammates.Length; i++)
                {
                    if (teammates[i] == team)
                    {
                        isImune = true;
                    }
                }

                // Same-team and immune hits return here, so the bullet passes through without
                // being removed.
                if (team == targetTeam)
                {
                    return;
                }
                if (isImune)
                {
                    return;
                }

                CharModel enemyBot = collision.gameObject.GetComponent<CharModel>();
                if (enemyBot != null && enemyBot.isBot)
                {
                    enemyBot.onDetectShoot(shooterModel, shooterTransform);
                }

                // Only the isMine copy deals damage, and explosive bullets deal none directly; the
                // owner's rifle bullets stay alive and pierce, while a copy that is not isMine is
                // removed on any valid hit.
                if (isMine)
                {
                    if (isExplosive == false)
                    {
                        if (shooterModel != null)
                        {
                            detect.Hit(damage, isCritical, shooterModel);
                        }else
                        {
                            detect.Hit(damage, isCritical, null);
                        }
                    }
                    
                    if (rifleBullet == false)
                    {
                        DestroyBullet();
                        return;
                    }
                }
                else
                {
                    DestroyBullet();
                }
            }
        }
        // A "Houses" collider stops ordinary bullets, but grenades and rifle bullets carry on.
        if(collision.tag == "Houses" && fragGrenade == false && rifleBullet == false){
            DestroyBullet();
        }
    }
}

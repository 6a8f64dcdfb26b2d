/*
 * Aims and fires a turret once its capsule opens. Start hooks StartTurret to
 * Turret.onTurretStarted; StartTurret loads the bullet prefab from Resources by bulletName and
 * sets activeTurret. With autoRotateAndShoot it also starts a loop that sweeps the head 45 degrees
 * at a time and fires. With targetFind, LateUpdate runs IdentifyEnemy each frame on the owning or
 * offline client. IdentifyEnemy picks the nearest collider within rangeFoV whose BulletDetect team
 * differs from the turret's, aims at it and runs ShootIE until the target is released. Every shot
 * goes through RPCShoot, which spawns one pooled bullet and one shell per muzzle.
 */
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;

public class TurretControl : MonoBehaviour
{
    public bool activeTurret;
    public bool targetFind;
    public bool autoRotateAndShoot;

    public Turret turret;

    [Header("Turret Obj")]
    public GameObject headView;
    public Transform[] muzzle;

    /// <summary>
    /// Null until StartTurret loads it, and RPCShoot spawns from it.
    /// </summary>
    private GameObject bulletPrefab;

    private Collider[] enemyDetect;
    public LayerMask mask;

    [Header("Bullet")]
    public string bulletName;
    public int bulletDamage;
    public int bulletSpeed;
    public int range;
    public int team;
    public Transform shellMuzzle;
    
    public float delayShoot;
    public float autoShootSpeed = 1f;
    public float autoRotateSpeed = 1f;


    private bool shooting;
    
    [Header("Detect Zombie")]
    public bool lookEnemy;

    public float rangeFoV;
    public Transform targeEnemy;
    public BulletDetect enemyBulletDetect;

    public Health enemyHealth;
    PlayerSelect playerSelect;
    StateControlEnemy stateControlEnemyNormal;

    public float delayFind;
    /// <summary>
    /// Accumulates while a locked target is at or beyond rangeFoV and resets to 0 whenever it comes
    /// back inside.
    /// </summary>
    private float timerDelayFind;

    public float dist;
    private float distStart;
    PhotonView photonView;

    void Start()
    {
        if (turret == null)
        {
            turret = GetComponent<Turret>();
        }
        photonView = gameObject.GetPhotonView();
        turret.onTurretStarted += StartTurret;
    }

    public void StartTurret()
    {
        Debug.Log("TURRET STARTED");
        bulletPrefab = Resources.Load(bulletName) as GameObject;
        activeTurret = true;

        if (autoRotateAndShoot)
        {
            StartCoroutine(AutoTurretRoutine());
        }
    }

    Vector3 rotationToLerp;

    [PunRPC]
    void RPCShoot()
    {
        // One bullet per muzzle transform, each followed by a shell from shellMuzzle.
        for (int i = 0; i < muzzle.Length; i++)
        {
            Transform disponiveBullet = Pooly.Spawn(bulletPrefab.transform, muzzle[i].position, muzzle[i].rotation);

            // Every turret bullet is fired as critical.
            var isCritical = true;

            bool isMine = false;
            if(turret.photonView != null)
            {
                // Tells Fire whether this client owns the turret's view. It stays false when the
                // turret has no view.
                isMine = turret.photonView.isMine;
            }

            // Speed is scaled by 20, so bulletSpeed 3 fires at 60.
            disponiveBullet.GetComponent<BulletManager>().Fire(bulletDamage, isCritical, bulletSpeed * 20, range, turret.ownerCharModel, null, isMine);

            ShellSpawn();
        }
    }

    void ShellSpawn()
    {
        // The shell type is chosen by bulletName: "Pistol 1", "Pistol 2" and "LightGun" use the
        // hand-gun shell, "Shotgun" its own, and every other name the default.
        if (bulletName == "Pistol 1" || bulletName == "Pistol 2" || bulletName == "LightGun")
        {
            Ez.Pooly.Pooly.Spawn("bulletShellHandGuns", shellMuzzle.position, shellMuzzle.rotation.eulerAngles);
        }
        else if (bulletName == "Shotgun")
        {
            Ez.Pooly.Pooly.Spawn("bulletShellHotGun", shellMuzzle.position, shellMuzzle.rotation.eulerAngles);
        }
        else
        {
            Ez.Pooly.Pooly.Spawn("bulletShell", shellMuzzle.position, shellMuzzle.rotation.eulerAngles);
        }
    }

    private void LateUpdate()
    {
        if (activeTurret)
        {
            if (targetFind)
            {
                IdentifyEnemy();
            }
            else if (autoRotateAndShoot)
            {
                // Vector3.Lerp clamps t to 0..1. With autoShootSpeed 1 the head closes half the
                // gap to rotationToLerp each frame, and at 2 or more it snaps.
                headView.transform.rotation = Quaternion.Euler(Vector3.Lerp(headView.transform.rotation.eulerAngles, rotationToLerp, autoShootSpeed / 2));
            }
        }
    }


    void IdentifyEnemy()
    {
        // Only the owner, or an offline game, searches and shoots. Other clients see shots through
        // RPCShoot.
        if (!PhotonNetwork.offlineMode && !photonView.isMine)
            return;

        enemyDetect = Physics.OverlapSphere(transform.position, rangeFoV, mask);
        float distToClosestEnemy = Mathf.Infinity;
        Vector3 position = transform.position;

        if (!lookEnemy)
        {
            foreach (Collider detect in enemyDetect)
            {

                var directionToTarget = detect.transform.position - position;
                var dSqrToTarget = directionToTarget.sqrMagnitude;
                // distToClosestEnemy holds a squared distance, so only colliders nearer than the
                // best so far are checked for a BulletDetect. A closer valid one later in the
                // array replaces the earlier pick.
                if (dSqrToTarget < distToClosestEnemy)
                {
                    if (detect.GetComponent<BulletDetect>() != null && detect.GetComponent<BulletDetect>().myTeam != turret.Team)
                    {
                        distToClosestEnemy = dSqrToTarget;
                        // Clears the previous pick and stops its ShootIE before adopting this one,
                        // then marks the lock again.
                        ResetAllSelect();
                        targeEnemy = detect.transform;
                        enemyHealth = detect.GetComponent<Health>();
                        enemyBulletDetect = detect.GetComponent<BulletDetect>();

                        lookEnemy = true;
                        timerDelayFind = 0;
                        distStart = Vector3.Distance(targeEnemy.position, transform.position);

                        dist = Vector3.Distance(targeEnemy.position, transform.position);
                    }
                }
            }
        }
        else if (lookEnemy)
        {
            if (targeEnemy != null)
            {
                dist = Vector3.Distance(targeEnemy.position, transform.position);

                // Aims at the target's x and z at a fixed height of 1.3.
                Vector3 searchForwardTarget = new Vector3(targeEnemy.position.x, 1.3f, targeEnemy.position.z);

                headView.transform.LookAt(searchForwardTarget);

                // The shooting flag keeps a single ShootIE running per lock.
                if (!shooting)
                {
                    StartCoroutine(ShootIE());
                }


                TimerEnemyFind();
                // With rangeFoV 10 and delayFind 2, a target staying at 11.5 is dropped after 2 s.
                // One at 10.5 is neither reset nor dropped.
                if (dist > rangeFoV + 1 && timerDelayFind > delayFind)
                {
                    ResetAllSelect();
                }

                if (dist < rangeFoV)
                {
                    timerDelayFind = 0;
                }

                // A dead target is released, so the next frame searches again.
                if (enemyHealth.hp <= 0)
                {
                    ResetAllSelect();
                }
            }
            else
            {
                ResetAllSelect();
            }
        }
        else
        {

            ResetAllSelect();
        }
    }

    void TimerEnemyFind()
    {
        timerDelayFind += Time.deltaTime;
    }

    public void ResetAllSelect()
    {
        if (playerSelect != null && targeEnemy != null && stateControlEnemyNormal != null)
        {
            playerSelect.selectObj.SetActive(false);
        }

        lookEnemy = false;
        // Stops ShootIE and also AutoTurretRoutine if running. Clearing shooting lets the next
        // lock start a fresh ShootIE.
        StopAllCoroutines();
        enemyDetect = null;
        stateControlEnemyNormal = null;
        playerSelect = null;
        shooting = false;

    }

    IEnumerator AutoTurretRoutine()
    {
        // The sweep runs only on the owner.
        if (!photonView.isMine)
            yield break;
        while (true)
        {
            var headviewRotation = headView.transform.rotation.eulerAngles;
            
            // For example, a head at y 300 aims for 345, and one at 330 gives 375, which is past
            // 359, so it wraps to 0.
            var yValue = headviewRotation.y + 45;

            if (yValue > 359)
            {
                yValue = 0;
            }

            if(yValue < 0)
            {
                yValue = 0;
            }
            
            rotationToLerp = new Vector3(0, yValue, 0);
            

            // Each cycle sets a heading, waits, fires, then waits again, so with autoShootSpeed 1
            // one volley leaves every 2 s.
            yield return new WaitForSeconds(autoShootSpeed);
            if (!PhotonNetwork.offlineMode)
            {
                photonView.RPC("RPCShoot", PhotonTargets.AllViaServer);
            }
            else
            {
                RPCShoot();
            }

            yield return new WaitForSeconds(autoShootSpeed);
        }
    }

    IEnumerator ShootIE()
    {

        if (!photonView.isMine)
            yield break;
        shooting = true;
        // Fires every autoShootSpeed seconds, the first after one wait, until the target object is
        // gone or ResetAllSelect stops the coroutine.
        while (targeEnemy != null)
        {
           
            yield return new WaitForSeconds(autoShootSpeed);
            if (!PhotonNetwork.offlineMode)
            {
                photonView.RPC("RPCShoot", PhotonTargets.AllViaServer);
            }
            else
            {
                RPCShoot();
            }

        }
        shooting = false;
    }
}

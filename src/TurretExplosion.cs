/*
 * A turret variant that blows itself up. ON_TIME explodes as soon as Start runs, and ON_BUFF_ENDED
 * explodes when the buff ends. Explode spawns explosionPrefab and gives it the owner's team and
 * CharModel: offline as a local child of the turret, online by the owner through PhotonNetwork at
 * the turret's position. After 0.1 s the turret is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretExplosion : Turret
{
    public enum TurretExplosionType
    {
        ON_TIME, ON_COLLISION, ON_BUFF_ENDED
    }

    public TurretExplosionType type;
    public GameObject explosionPrefab;

    // Start is called before the first frame update
    void Start()
    {
        // The base setup runs as a coroutine with its own 0.1 s wait, so the code below runs
        // before health and the death hook are set up.
        StartCoroutine(base.Start());
        if(type == TurretExplosionType.ON_TIME)
        {
            StartExplode();
        }
        else if(type == TurretExplosionType.ON_BUFF_ENDED)
        {
            // buff must already be assigned, since this subscribes immediately.
            buff.onBuffEnded += StartExplode;
        }
        
    }

    IEnumerator Explode()
    {
        if (PhotonNetwork.offlineMode)
        {
            GameObject explosion = Instantiate(explosionPrefab, transform);
            ExplosionManager explosionManager = explosion.GetComponent<ExplosionManager>();
            explosionManager.myTeam = ownerCharModel.team;
            explosionManager.shooterModel = ownerCharModel;

        }
        else if (gameObject.GetPhotonView().isMine)
        {
            // Only the owner spawns the networked explosion, as only it may destroy the turret.
            GameObject explosion = PhotonNetwork.Instantiate(explosionPrefab.name, transform.position, Quaternion.identity, 0);
            ExplosionManager explosionManager = explosion.GetComponent<ExplosionManager>();
            explosionManager.myTeam = ownerCharModel.team;
            explosionManager.shooterModel = ownerCharModel;

        }
        // The 0.1 s wait lets the explosion start before the turret is removed.
        yield return new WaitForSeconds(0.1f);
        if (PhotonNetwork.offlineMode)
            Destroy(gameObject);
        else if (gameObject.GetPhotonView().isMine)
            PhotonNetwork.Destroy(gameObject);
    }

    void StartExplode()
    {
        StartCoroutine(Explode());
    }
}

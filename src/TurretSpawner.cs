/*
 * A turret variant that spawns a list of pooled prefabs in order, each at its own transform,
 * waiting that entry's delay after each one. Spawned SkillProjectiles can be given the turret's
 * team and owner. Only the owner subscribes to buff end and autoStarts the sequence, and ending
 * the buff destroys the object on all clients.
 */
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

public class TurretSpawner : Turret
{
    public TurretSpawnerMode[] spawnerMode;
    public bool setupTeamProjectile;
    /// <summary>
    /// A separate field from the inherited photonView, assigned right after base Start begins
    /// rather than after its delay.
    /// </summary>
    private PhotonView photonView;
    public bool autoStart;
    public float timeToDisapear;

    private void Start()
    {
        StartCoroutine(base.Start());
        photonView = gameObject.GetPhotonView();
        if(photonView.isMine)
        {
            buff.onBuffEnded += DestroySpawner;
        }

        if (autoStart && photonView.isMine)
        {
            StartCoroutine(StartSpawnRoutine());
        }
    }

    IEnumerator StartSpawnRoutine()
    {
        for (int i = 0; i < spawnerMode.Length; i++)
        {
            var instance = Pooly.Spawn(spawnerMode[i].prefab, spawnerMode[i].spawnerTransform.position, spawnerMode[i].spawnerTransform.rotation);
            
            if(setupTeamProjectile && instance != null)
            {
                // With setupTeamProjectile on, every spawned prefab is expected to carry a
                // SkillProjectile.
                var projectile = instance.GetComponent<SkillProjectile>();
                projectile.teamID = Team;
                projectile.shooterModel = ownerCharModel;
            }
            // The delay also follows the last entry.
            yield return new WaitForSeconds(spawnerMode[i].delay);
        }
    }

    private void DestroySpawner()
    {
        photonView.RPC("RPCDestroySpawner", PhotonTargets.All);
    }

    [PunRPC]
    void RPCDestroySpawner()
    {
        // Each client destroys its own copy locally instead of using a network destroy.
        Destroy(gameObject);
    }
}

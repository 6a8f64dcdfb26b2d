/*
 * Drives a deployed turret that may drop by parachute. Start waits 0.1 s, then fetches Health,
 * PoolySpawner and the PhotonView, and hooks OnTurretDestroyed to death and to buff end. A
 * parachute turret gets extra downward force each frame until it drops below openCapsuleHeight or
 * hits a "Touch"-tagged collider. OpenCapsule then freezes it at height 0.72, plays the capsule
 * animation and raises onTurretStarted. Destruction runs RPCDestroyTurret on every client, which
 * starts the spawner and disables the detection collider; after 0.1 s the object is destroyed,
 * over the network only by its owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

public class Turret : MonoBehaviour
{
    public Health health;
    public Buff buff;
    public BuffControl buffControl;
    public PoolySpawner spawner;
    public PhotonView photonView;
    public Animator capsuleAnimator;
    public GameObject capsule;
    public Rigidbody m_rigidbody;
    public float downSpeed;
    public bool isParachute = true;

    public Action onTurretStarted;
    public CharModel ownerCharModel;

    public int Team
    {
        get
        {
            return buffControl.Team;
        }
    }
    public ZoneDetect physicsDetect;
    public float dropHeight;

    public float openCapsuleHeight;
    bool capsuleOpen;

    public GameObject effectGO;
    public GameObject poolyExtensionPrefab;

    /// <summary>
    /// Protected and a coroutine so subclasses can run it with StartCoroutine(base.Start()).
    /// health, spawner and photonView are assigned only after this wait.
    /// </summary>
    protected IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);

        health = GetComponent<Health>();

        spawner = GetComponent<PoolySpawner>();

        health.onDeath += OnTurretDestroyed;

        photonView = gameObject.GetPhotonView();

        if (!isParachute)
        {
            // A non-parachute turret is kinematic from the start, so the force applied in Update
            // does not move it.
            m_rigidbody.isKinematic = true;        
        }
        else
        {
            if (effectGO != null)
            {
                effectGO.SetActive(false);
            }            
        }

        if (buff != null)
        {
            buff.onBuffEnded += OnTurretDestroyed;
        }

        if (poolyExtensionPrefab != null)
        {
            Instantiate(poolyExtensionPrefab);

        }
    }

    // Update is called once per frame
    void Update()
    {
        // This force adds to gravity until OpenCapsule turns gravity off and makes the body
        // kinematic.
        if (m_rigidbody != null)
            m_rigidbody.AddForce(Vector3.down * downSpeed);
    }

    public void OnTurretDestroyed()
    {
        // destroy

        if (PhotonNetwork.offlineMode)
        {
            RPCDestroyTurret();
        }
        else
        {
            // AllViaServer runs the destroy on every client, including this one, in server order.
            photonView.RPC("RPCDestroyTurret", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    void RPCDestroyTurret()
    {
        spawner.StartSpawn();
        StartCoroutine(IEDestroyTurret());
    }

    IEnumerator IEDestroyTurret()
    {
        if (physicsDetect != null)
        {
            // The detection zone is switched off first so it stops acting during the 0.1 s before
            // removal.
            physicsDetect.GetComponent<Collider>().enabled = false;
        }
        yield return new WaitForSeconds(0.1f);
        if (PhotonNetwork.offlineMode)
            Destroy(gameObject);
        else if (photonView.isMine)
            PhotonNetwork.Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        if (!capsuleOpen)
        {

            // This height check applies to any turret not yet open, not only parachute ones.
            if(transform.position.y <= openCapsuleHeight)
            {
                OpenCapsule();
            }

        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Touch") && isParachute)
        {
            Debug.Log("COLLISION");
            m_rigidbody.isKinematic = true;

            OpenCapsule();


        }
    }

    void OpenCapsule()
    {
        if (effectGO != null)
        {
            effectGO.SetActive(true);
        }
        m_rigidbody.useGravity = false;
        m_rigidbody.isKinematic = true;
        m_rigidbody.velocity = Vector3.zero;

        // Snaps to a fixed height of 0.72 whatever the height of the surface it reached.
        transform.position = new Vector3(transform.position.x, 0.72f, transform.position.z);
        StartCoroutine(OpenCapsuleRoutine());
        capsuleOpen = true;
    }

    IEnumerator OpenCapsuleRoutine()
    {
        capsuleAnimator.Play("Open");
        if(onTurretStarted != null)
        {
            onTurretStarted();
        }
        yield return new WaitForSeconds(5f);
        // The capsule shell is hidden 5 s after the "Open" animation and the started callback.
        capsule.SetActive(false);
    }

}

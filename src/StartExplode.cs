/*
 * Turns a pooled projectile into an explosion. It copies damage, team and shooter from the
 * BulletManager on the same object and can count down with blinking materials. On Explode it
 * spawns a random particle from namePart, passes those values to the particle's ExplosionManager
 * and despawns itself. The exploded flag, cleared on every enable, lets Explode act once per use
 * although a countdown and a collision can both reach it.
 */
using Ez.Pooly;
using System.Collections;
using UnityEngine;

public class StartExplode : MonoBehaviour
{
    public bool startExplode;
    public bool musgo;
    public bool grenadeLauncher;
    public float timeDelay;

    float slowBlinkDelay;
    float fastBlinkDelay;

    int slowBlinkCount;
    int fastBlinkCount;

    public int damageExplosion;
    [Header("Name Particle Explode")]
    public string[] namePart;

    int myTeam;

    [Header("Mesh")]
    public Rigidbody rigidBody;
    public Renderer meshRender;
    public Material matSkin;
    public Material matDamage;
    public Material matBroken;

    CharModel shooterModel;
    void Start()
    {
        damageExplosion = GetComponent<BulletManager>().damage;
        myTeam = GetComponent<BulletManager>().team;
        if (GetComponent<BulletManager>().shooterModel != null)
        {
            shooterModel = GetComponent<BulletManager>().shooterModel;
        }
    }
    void Awake()
    {
        if (meshRender != null)
        {
            // This shared material is the skin restored after each damage blink and on every
            // re-enable.
            matSkin = meshRender.sharedMaterial;
        }

    }
    bool exploded;
    void OnEnable()
    {
        // Physics, the exploded flag and the skin are reset here on every enable, before any
        // countdown starts.
        rigidBody.isKinematic = false;
        exploded = false;
        if (meshRender != null)
        {
            meshRender.material = matSkin;
        }
        if (startExplode)
        {
            StartCoroutine(IEExplode());
        }
        // Start runs only once per object, so the values for each later enable of the shell are
        // read here.
        damageExplosion = GetComponent<BulletManager>().damage;
        myTeam = GetComponent<BulletManager>().team;
        if (GetComponent<BulletManager>().shooterModel != null)
        {
            shooterModel = GetComponent<BulletManager>().shooterModel;
        }
    }
    IEnumerator IEExplode()
    {
        // Each phase blinks (int)timeDelay times; with timeDelay 3, the first takes 0.9 s and the
        // second, faster one 0.45 s.
        slowBlinkDelay = timeDelay / 20f;
        slowBlinkCount = (int)(timeDelay);
        fastBlinkDelay = timeDelay / 40f;
        fastBlinkCount = (int)(timeDelay);
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < slowBlinkCount; i++)
        {
            if (meshRender != null)
            {
                meshRender.material = matDamage;
            }
            yield return new WaitForSeconds(slowBlinkDelay);
            if (meshRender != null)
            {
                meshRender.material = matSkin;
            }
            yield return new WaitForSeconds(slowBlinkDelay);
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < fastBlinkCount; i++)
        {
            if (meshRender != null)
            {
                meshRender.material = matDamage;
            }
            yield return new WaitForSeconds(fastBlinkDelay);
            if (meshRender != null)
            {
                meshRender.material = matSkin;
            }
            yield return new WaitForSeconds(fastBlinkDelay);
        }
        Explode();
    }
    public void Explode()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        SpawnExplosion();
    }
    public void SpawnExplosion()
    {
        // Integer Random.Range excludes the maximum, so any name in namePart can be chosen.
        int randomPart = Random.Range(0, namePart.Length);
        Transform particle = Pooly.Spawn(namePart[randomPart], transform.position, Quaternion.identity);
        ExplosionManager explosionManager = particle.GetComponent<ExplosionManager>();
        // ExplosionManager uses damageBullet instead of its publicDamage only when this value is
        // above zero.
        explosionManager.damageBullet = damageExplosion;
        if (shooterModel != null)                   //QUANDO ARMA
        {
            explosionManager.shooterModel = shooterModel;         //BASE PARA __IS.MINE
            explosionManager.myTeam = myTeam;
        }
        else
        {
            explosionManager.myTeam = myTeam;
        }
        Pooly.Despawn(transform);
    }
    private void OnTriggerEnter(Collider collision)
    {
        if (grenadeLauncher)
        {
            if (collision.tag == "Touch" || collision.tag == "Houses")
            {
                StartCoroutine(IEExplode());
                rigidBody.isKinematic = true;
            }
        }
        // Non-launcher shells explode on any of these four tags, but only while this component is
        // active and enabled.
        if (collision.tag == "Houses" && !grenadeLauncher && isActiveAndEnabled
            || collision.tag == "Itens" && !grenadeLauncher && isActiveAndEnabled
            || collision.tag == "Player" && !grenadeLauncher && isActiveAndEnabled
            || collision.tag == "Zombie" && !grenadeLauncher && isActiveAndEnabled)
        {
            Explode();
        }
        // A BulletDetect target freezes the shell; timed shells explode at once, and if their
        // countdown still runs the exploded flag blocks a second explosion.
        if (collision.gameObject.GetComponent<BulletDetect>() != null && !grenadeLauncher && isActiveAndEnabled)
        {
            rigidBody.isKinematic = true;
            if (startExplode)
            {
                Explode();
            }
        }
    }
}

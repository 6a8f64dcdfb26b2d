using Ez.Pooly;
using UnityEngine;

/// <summary>
/// Pooled projectile of a skill (spawned by TurretSpawner): flies forward and explodes on the
/// ground, a house or an enemy, or when its lifetime runs out. The explosion deals its damage for
/// teamID and shooterModel, which the spawner sets after spawning it.
/// </summary>
public class SkillProjectile : MonoBehaviour
{
    public int teamID;
    public CharModel shooterModel;

    public float speed;
    public float lifeTime;
    public int damage;
    [Header("Name Particle Explode")]
    public string explosionName;

    float timeAlive;
    bool exploded;

    void OnEnable()
    {
        timeAlive = 0f;
        exploded = false;
    }

    void Update()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);

        timeAlive += Time.deltaTime;
        if (timeAlive >= lifeTime)
        {
            Explode();
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Touch") || collision.CompareTag("Houses"))
        {
            Explode();
            return;
        }

        BulletDetect detect = collision.GetComponent<BulletDetect>();
        if (detect != null && detect.myTeam != teamID)
        {
            for (int i = 0; i < detect.teamImmunity.Length; i++)
            {
                if (detect.teamImmunity[i] == teamID)
                    return;
            }
            Explode();
        }
    }

    /// <summary>
    /// Hands damage, team and shooter to the explosion, then goes back to the pool; only once per
    /// flight.
    /// </summary>
    void Explode()
    {
        if (exploded)
            return;
        exploded = true;

        Transform explosion = Pooly.Spawn(explosionName, transform.position, Quaternion.identity);
        ExplosionManager explosionManager = explosion.GetComponent<ExplosionManager>();
        explosionManager.damageBullet = damage;
        explosionManager.myTeam = teamID;
        explosionManager.shooterModel = shooterModel;

        Pooly.Despawn(transform);
    }
}

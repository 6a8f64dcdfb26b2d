using Ez.Pooly;
using UnityEngine;
/// <summary>
/// Pooled explosion that damages every BulletDetect inside its sphere once, shortly after being
/// enabled; team immunity decides who is skipped.
/// </summary>
public class ExplosionManager : MonoBehaviour
{
    //VALORES
    public int publicDamage;                                   // DANO INICIAL PARA ZUMBIS
    [HideInInspector] public int damageBullet;                 // DANO QUANDO EXISTIR ARMA
    public int myTeam;                                      // MEU TIME
    public CharModel shooterModel;                          // PLAYER DONO
    public bool isNeutral;                                  // É BOMBA DE ZUMBI E DANOSO A QUALQUER TIME
    public LayerMask layer;
    //COLLIDERS
    public SphereCollider sphereCollider;                 // COLLIDER BOMBA
    public AudioSource aSource;
    public AudioClip audioClip;

    private void OnEnable()
    {
        if (sphereCollider == null)
        {
            sphereCollider = GetComponent<SphereCollider>();
        }
        // Runs on every enable, so each reuse from the pool deals damage again.
        StartCoroutine(StartExplosion());
        AudioManager.PlaySFXSource(aSource, audioClip, 1.0f);
    }
    private System.Collections.IEnumerator StartExplosion()
    {
        // The short wait lets the spawner set damageBullet, myTeam and shooterModel after
        // Pooly.Spawn returns and before damage is read.
        yield return new WaitForSeconds(0.1f);
        ExplosionDamage(transform.position, sphereCollider.radius);
    }
    void ExplosionDamage(Vector3 center, float radius)
    {
        // Only colliders on the chosen layers are tested; a target with several colliders in range
        // is hit once per collider.
        Collider[] hitColliders = Physics.OverlapSphere(center, radius, layer);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            CheckCollision(hitColliders[i]);
        }
    }
    private void CheckCollision(Collider collision)
    {
        if (collision.gameObject.GetComponent<BulletDetect>() != null)
        {
            var bulletDetect = collision.gameObject.GetComponent<BulletDetect>();
            var targetModel = bulletDetect.GetComponent<CharModel>();
            var immune = bulletDetect.teamImmunity;                                              //IMUNE SELF ATTACK
            var targetTeam = bulletDetect.myTeam;
            // Same-team targets are still damaged when both owner and target exist and the target
            // is local and not a bot, or remote and a bot.
            if (myTeam == targetTeam)
            {
                if (shooterModel != null && targetModel != null)                //IMUNE PASSIVA
                {                                                               //PERGUNTA 1 DONO É OFFLINE OU PROPRIO ONLINE? E ELE É O MEU ONLINE MESMO? SE SIM JÁ PULA PRA O FIM
                    if (!targetModel.photonView.isMine && !targetModel.isBot)   //DONO NÃO É OFFLINE NEM PROPRIO
                    { return; }                                                 //MORRE AQUI SE FOR MULTIPLAYER OU HIBRIDO
                    if (targetModel.photonView.isMine && targetModel.isBot)     // DONO É OFFLINE? SE SIM E EU SOU ONLINE? SAI FORA
                    { return; }
                }
            }

            var found = false;
            // Any match in the target's immunity list skips it, whatever the ownership checks
            // above decided.
            for (int i = 0; i < immune.Length; i++)
            {
                if (immune[i] == myTeam)
                {
                    found = true;
                }
            }
            if (found)
            {
                return;
            }
            // Zero or negative damageBullet falls back to publicDamage, so a weapon cannot set
            // zero damage.
            if (damageBullet > 0)  // QUANDO EXISTIR O DANO COM ARMA
            {
                bulletDetect.Hit(damageBullet, false, shooterModel);
            }
            else                    // QUANDO NÃO EXISTIR O DANO COM ARMA
            {
                bulletDetect.Hit(publicDamage, false, shooterModel);
            }
        }
    }
}

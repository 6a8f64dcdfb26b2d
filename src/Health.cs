/*
 * Keeps a hit-point count clamped to 0..maxHP and passes damage, heal and death events to
 * subscribers. Damage scales the amount by resistence and records the shooter. It then notifies
 * local listeners directly and remote ones through RPCOnDamage, plays a hit sound for a local
 * human shooter, and lowers hp through the property. The hp setter writes _hp directly offline or
 * when there is no PhotonView; otherwise it broadcasts RPCChangeHP. When a write takes a living
 * value to zero, the setter raises RPCDeath and, for player health, the shooter's onCharKilled.
 * Start and OnEnable refill hp to maxHP.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public bool isPlayerHealth;

    public int _hp;
    public int hp
    {
        get
        {
            // Clamping on read keeps values in range even when the public _hp was written directly
            // or by RPC, for example -5 reads as 0.
            if (_hp < 0)
                return 0;
            else if (_hp > maxHP)
                return maxHP;
            else
                return _hp;
        }

        set
        {
            // Clamping comes before either write path, so with maxHP 100, setting 130 stores 100
            // and setting -20 stores 0.
            if (value > maxHP)
                value = maxHP;
            if (value < 0)
                value = 0;
            // Only the hit that takes the last hp is a death; later hits to the dead do not count again.
            bool wasAlive = hp > 0;

            if (PhotonNetwork.offlineMode || photonView == null)
            {
                _hp = value;
            }
            else
            {
                // Every client, this one included, stores the value in RPCChangeHP.
                photonView.RPC("RPCChangeHP", PhotonTargets.All, value);
            }

            if (value <= 0 && wasAlive)
            {
                // shooter is the last CharModel passed to Damage and may be null, which makes
                // stagedDeath false.
                bool stagedDeath = shooter != null;
                if (PhotonNetwork.offlineMode || photonView == null)
                {
                    RPCDeath(stagedDeath);
                }
                else
                {
                    photonView.RPC("RPCDeath", PhotonTargets.All, stagedDeath);
                }

                if (shooter != null && isPlayerHealth && shooter.onCharKilled != null)
                {
                    // The killer's callback receives both the victim's Health and the shooter's
                    // own health.
                    shooter.onCharKilled(this, shooter.health);
                    Debug.Log("On char killed: " + name);
                }
            }
        }
    }
    public int maxHP;
    public float resistence = 1f;
    public System.Action<int, bool> onDamageTaken;
    public System.Action<int, bool> onHeal;
    public System.Action onDeath;
    public System.Action<Health, CharModel, bool> onDeathHealth;
    public PhotonView photonView;

    /// <summary>
    /// Set on each Damage call and read later by the hp setter and RPCDeath.
    /// </summary>
    CharModel shooter;

    /// <summary>
    /// Cached in Start only when a PhotonView exists, otherwise it stays false. Damage and Heal use
    /// this copy, while the hp setter reads PhotonNetwork.offlineMode live.
    /// </summary>
    bool offlineMode;

    [PunRPC]
    void RPCChangeHP(int value)
    {
        _hp = value;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (gameObject.GetPhotonView() != null)
        {
            photonView = gameObject.GetPhotonView();
            offlineMode = PhotonNetwork.offlineMode;
        }    

        // Goes through the setter, so online this refill is broadcast too.
        hp = maxHP;
    }
    private void OnEnable()
    {
        hp = maxHP;
    }

    public void Damage(int damage, bool isCritical, CharModel _shooter)
    {
        // For example, damage 25 with resistence 0.5 gives FloorToInt(12.5) = 12, and values above
        // 1 raise damage.
        damage = Mathf.FloorToInt(damage * resistence);
        shooter = _shooter;

        if (!offlineMode && photonView != null)
        {
            // Others only, because local listeners are called directly below. This RPC only
            // notifies and never changes hp.
            photonView.RPC("RPCOnDamage", PhotonTargets.Others, damage, isCritical, false);
        }
        if (onDamageTaken != null)
            onDamageTaken(damage, isCritical);
        // The hit sound plays only on the client owning the shooter's view, and never for bots.
        if (shooter != null && shooter.photonView.isMine && hitMark != null && !shooter.isBot)
        {
            if (!isCritical)
            {
                AudioManager.PlaySFX(hitMark, 0.7f);
            }
            else
            {
                AudioManager.PlaySFX(hitMarkCritical, 0.6f);
            }
        }
        hp -= damage;
    }

    [PunRPC]
    void RPCOnDamage(int value, bool isCritical, bool isHeal)
    { 
        // One RPC carries both kinds of notice. For heals the critical flag is sent as false.
        if (isHeal)
        {
            if (onHeal != null)
                onHeal(value, false);
        }
        else
        {
            if (onDamageTaken != null)
                onDamageTaken(value, isCritical);
        }

    }

    [PunRPC]
    void RPCDeath(bool isStagedDeath)
    {
        // Only raises events. The hp change arrives separately through RPCChangeHP or the local
        // write.
        if (onDeath != null)
            onDeath();
        if (onDeathHealth != null)
            onDeathHealth(this, shooter, isStagedDeath);
    }

    public AudioClip hitMark;
    public AudioClip hitMarkCritical;

    public void Heal(int amount)
    {
        // The setter caps hp, but listeners get the full amount: with hp 90 and maxHP 100,
        // Heal(30) leaves 100 and onHeal gets 30.
        hp += amount;
        if (!offlineMode && photonView != null)
        {
            photonView.RPC("RPCOnDamage", PhotonTargets.Others, amount, false, true);
        }
        if (onHeal != null)
            onHeal(amount, false);
    }
}

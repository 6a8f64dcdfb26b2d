/*
 * Runs a heal ultimate. After HudManager's gameStart, SetUp finds the CharModel above this object,
 * caches its Health and transform, and computes half of maxHP. It hooks the SpecialUI button only
 * for the HUD's hero. A press runs RPCUltimateHealth on all clients, or directly offline; it heals
 * that amount, caps hp at maxHP and spawns a pooled "HealFX" at the character.
 */
using UnityEngine;

public class UltimateHealth : MonoBehaviour
{

    [SerializeField]
    private Transform charPosition;

    private int healValor;
    [SerializeField]
    private Health healthChar;
    

    private HudManager hudManager;

    private PhotonView photonView;

    // Start is called before the first frame update
    void Start()
    {


        if (FindObjectOfType<HudManager>() == null)
        {
            // Without a HudManager SetUp never runs, so healthChar and healValor keep their
            // serialized or default values.
            return;
        }



        hudManager = FindObjectOfType<HudManager>();

        hudManager.gameStart += SetUp;

        photonView = gameObject.GetPhotonView();
    }

    void SetUp()
    {
        
        // The body's own character, the caster on every client; only the HUD's hero taps the button.
        CharModel charModel = GetComponentInParent<CharModel>();
        healthChar = charModel.health;
        charPosition = charModel.transform;
        // Integer division, fixed at setup: maxHP 150 and 151 both give 75.
        healValor = healthChar.maxHP / 2;

        if (FindObjectOfType<SpecialUI>() != null && charModel == hudManager.charModel)
        {
            FindObjectOfType<SpecialUI>().ActiveUltimate += HealUltimate;
        }
    }

    [PunRPC]
    void RPCUltimateHealth()
    {
        // Each client heals its own copy. Heal also notifies listeners and may send hp and notice
        // RPCs of its own online.
        healthChar.Heal(healValor);

        if (healthChar.hp > healthChar.maxHP)
        {
            healthChar.hp = healthChar.maxHP;
        }

        Ez.Pooly.Pooly.Spawn("HealFX", charPosition.transform.position, Quaternion.identity);

        
    }

    private void HealUltimate()
    {
        if (PhotonNetwork.offlineMode)
        {
            RPCUltimateHealth();
        }
        else
        {
            // AllViaServer delivers the heal to every client, this one included, in server order.
            photonView.RPC("RPCUltimateHealth", PhotonTargets.AllViaServer);
        }
    }
        private void OnDisable()
        {
            if (FindObjectOfType<SpecialUI>() != null)
            {
                FindObjectOfType<SpecialUI>().ActiveUltimate -= HealUltimate;
            }
        }
    
}

/*
 * Runs a timed double-damage ultimate. Start needs a HudManager and defers setup to its gameStart
 * event. SetUp finds the CharModel above this object and, if it is the HUD's hero, hooks
 * SpecialDoubleDamage to the SpecialUI button. A press runs RPCSpecialDoubleDamage on all clients,
 * or directly offline; it sets doubleDamgeActive, shows the effect and zeroes the timer.
 * LateUpdate then counts until delayDoubleDamage passes. This class itself only toggles the flag
 * and the effect.
 */
using UnityEngine;

public class UltimateDoubleDamage : MonoBehaviour
{
    [Header("Double Damage Buff")]

    public bool doubleDamgeActive = false;
    public float delayDoubleDamage;
    float curretDoubleDamage;
    public GameObject fxDoubleDamage;

    private CharModel charModel;
    private HudManager hudManager;

    private PhotonView photonView;

    // Start is called before the first frame update
    void Start()
    {


        if (FindObjectOfType<HudManager>() == null)
        {
            // Without a HudManager nothing is hooked and photonView stays unassigned.
            return;
        }

        hudManager = FindObjectOfType<HudManager>();

        hudManager.gameStart += SetUp;

        photonView = gameObject.GetPhotonView();

    }
    void SetUp()
    {
        // The body's own character; only the HUD's hero taps the button.
        charModel = GetComponentInParent<CharModel>();

            if (FindObjectOfType<SpecialUI>() != null && charModel == hudManager.charModel)
            {
                FindObjectOfType<SpecialUI>().ActiveUltimate += SpecialDoubleDamage;

            }
    }


    void LateUpdate()
    {
        if (doubleDamgeActive)
            SpecialTimeDoubleDamage();
    }

    public void SpecialDoubleDamage()
    {
        if (PhotonNetwork.offlineMode)
        {
            RPCSpecialDoubleDamage();
        }
        else
        {
            photonView.RPC("RPCSpecialDoubleDamage", PhotonTargets.AllViaServer);
        }
    }

    void SpecialTimeDoubleDamage()
    {
        // With delayDoubleDamage 8, the flag clears on the first frame past 8 s. Another press
        // restarts the count from 0.
        curretDoubleDamage += Time.deltaTime;

        if (curretDoubleDamage > delayDoubleDamage)
        {
            doubleDamgeActive = false;
            fxDoubleDamage.SetActive(false);
        }

    }

    private void OnDisable()
    {
        if (FindObjectOfType<SpecialUI>() != null)
        {
            // Removes the handler from whichever SpecialUI is found. In C#, removing a handler
            // that was never added has no effect.
            FindObjectOfType<SpecialUI>().ActiveUltimate -= SpecialDoubleDamage;
        }
    }

    [PunRPC]
    void RPCSpecialDoubleDamage()
    {
        doubleDamgeActive = true;
        fxDoubleDamage.SetActive(true);
        curretDoubleDamage = 0;
    }
}

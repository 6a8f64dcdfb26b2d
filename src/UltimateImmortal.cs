/*
 * Runs a timed immortality ultimate. After HudManager's gameStart, SetUp finds the CharModel above
 * this object and hooks SpecialImmortal to the SpecialUI button only for the HUD's hero. A press
 * runs RPCSpecialImmortal on all clients, or directly offline; it shows the effect, zeroes the
 * timer and sets charModel.immortalChar. LateUpdate counts until delayImmortal passes, then clears
 * the effect and the flag.
 */
using UnityEngine;

public class UltimateImmortal : MonoBehaviour
{
    [Header("Immortal Buff")]
    public bool immortalActive = false;
    public float delayImmortal;
    public float curretImmortal;
    public GameObject fxImmortal;

    private CharModel charModel;
    private HudManager hudManager;

    private PhotonView photonView;

    void Start()
    {
        // Unlike the other ultimates, the view is fetched before the HudManager check.
        photonView = gameObject.GetPhotonView();

        if (FindObjectOfType<HudManager>() == null)
        {
            return;
        }

        hudManager = FindObjectOfType<HudManager>();
        hudManager.gameStart += SetUp;
    }

    void SetUp()
    {
        // The body's own character, the caster on every client; only the HUD's hero taps the button.
        charModel = GetComponentInParent<CharModel>();


        if (FindObjectOfType<SpecialUI>() != null && charModel == hudManager.charModel)
        {
            FindObjectOfType<SpecialUI>().ActiveUltimate += SpecialImmortal;

        }
    }

    void LateUpdate()
    {
        if (immortalActive)
            SpecialTimeImmortal();


    }


    [PunRPC]
    void RPCSpecialImmortal()
    {
        fxImmortal.SetActive(true);
        immortalActive = true;
        curretImmortal = 0;
        // charModel is assigned only in SetUp, so this RPC relies on SetUp having run on each
        // client.
        charModel.immortalChar = true;
    }

    public void SpecialImmortal()
    {
        if (PhotonNetwork.offlineMode)
        {
            RPCSpecialImmortal();
        }
        else
        {
            photonView.RPC("RPCSpecialImmortal", PhotonTargets.AllViaServer);
        }
    }

    void SpecialTimeImmortal()
    {
        curretImmortal += Time.deltaTime;

        // With delayImmortal 5, immortality ends on the first frame past 5 s. A new press restarts
        // the count.
        if (curretImmortal > delayImmortal)
        {
            fxImmortal.SetActive(false);
            immortalActive = false;
            charModel.immortalChar = false;
        }
    }

    private void OnDisable()
    {
        // Disabling hides the effect before the button handler is removed.
        fxImmortal.SetActive(false);
        if (FindObjectOfType<SpecialUI>() != null)
        {
            FindObjectOfType<SpecialUI>().ActiveUltimate -= SpecialImmortal;
        }
    }
}

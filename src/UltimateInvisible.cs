/*
 * Runs a timed invisibility ultimate. After HudManager's gameStart, SetUp caches the character's
 * TextureChange and hero collider. It hooks SpecialInvisible to the SpecialUI button only for the
 * HUD's hero. A press runs RPCSpecialInvisible on all clients, or directly offline; it swaps the
 * skinned mesh to matInvisible, disables the collider and zeroes the timer. LateUpdate counts
 * until delayInvisible passes, then restores matSkin and the collider.
 */
using UnityEngine;

public class UltimateInvisible : MonoBehaviour
{

    [Header("Invisible Buff")]
    public bool invisibleOn = false;
    public float delayInvisible;
    float currentTimeInvisible;

    private Collider colliderChar;

    private TextureChange charTexture;

    /// <summary>
    /// Assigned only on the client whose HUD hero owns this body, and stays null elsewhere.
    /// </summary>
    SpecialUI specialUI;

    private HudManager hudManager;
    private PhotonView photonView;

    // Start is called before the first frame update
    void Start()
    {
        if (FindObjectOfType<HudManager>() == null)
        {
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
        charTexture = charModel.textureChange;
        // Reached through the character's controller and physics chain, so all of these must exist
        // when SetUp runs.
        colliderChar = charModel.CharControler.charPhysics.colliderHero;
        if (FindObjectOfType<SpecialUI>() != null && charModel == hudManager.charModel)
        {
            specialUI = FindObjectOfType<SpecialUI>();
            specialUI.ActiveUltimate += SpecialInvisible;
        }
    }

    void LateUpdate()
    {
        if (invisibleOn)
            SpecialTimeInvisible();


    }

    [PunRPC]
    void RPCSpecialInvisible()
    {
        invisibleOn = true;
        charTexture.skinnedMesh.material = charTexture.matInvisible;
        currentTimeInvisible = 0;
        colliderChar.enabled = false;

        // Because specialUI is set only for the HUD's hero, OnInvisible fires only on the caster's
        // own client.
        if(specialUI != null && specialUI.OnInvisible != null)
        {
            specialUI.OnInvisible();
        }
    }

    private void SpecialInvisible()
    {
        if(PhotonNetwork.offlineMode)
        {
            RPCSpecialInvisible();
        }
        else
        {
            photonView.RPC("RPCSpecialInvisible", PhotonTargets.AllViaServer);
        }
    }

    void SpecialTimeInvisible()
    {
        currentTimeInvisible += Time.deltaTime;

        if (currentTimeInvisible > delayInvisible)
        {
            // Restores matSkin specifically, not whatever material was on the mesh before.
            charTexture.skinnedMesh.material = charTexture.matSkin;
            colliderChar.enabled = true;
            invisibleOn = false;
        }
    }

    private void OnDisable()
    {
        if (FindObjectOfType<SpecialUI>() != null)
        {
            FindObjectOfType<SpecialUI>().ActiveUltimate -= SpecialInvisible;
        }
    }

}

/*
 * Times a buff on one character and tears it down when time runs out. DoBuff skips inactive
 * characters, fires onBuffStarted, then SetBuff stores the controller and arms the countdown that
 * Update runs each frame. At zero, DestroyBuff fires onBuffEnded so subclasses undo their effects,
 * has the controller drop the buff from its list, and destroys the object.
 */
using UnityEngine;

public class Buff : MonoBehaviour
{
    public int ID;
    public System.Action OnBuffChanged;
    public string buffName;
    public BuffType type;

    public bool isStackable;

    public float duration;

    /// <summary>
    /// Seconds left; it only counts down once SetBuff has set activated.
    /// </summary>
    float currentTime = 0.0f;

    public BuffControl controller;

    bool activated = false;
    public System.Action onBuffEnded;
    public System.Action onBuffStarted;

    PhotonView photonView;

    /// <summary>
    /// Keeps Update from calling DestroyBuff again on later frames while the object still exists.
    /// </summary>
    bool isDestroyed;

    #region Animation and Visuals

    public bool animateIn;
    public bool animateOut;
   
    public enum VisualResourceType { None, EditorSerialized }
    public VisualResourceType visualResourceType;
    public int visualSerializedIndexIn;
    public int visualSerializedIndexOut;


    #endregion

    void Start()
    {
        photonView = gameObject.GetPhotonView();
    }

    public virtual void DoBuff(BuffControl _controller)
    {
        CharModel model = _controller.GetComponent<CharModel>();

        //If character is no ativo, nao deixa efeitos de buffs acontecerem
        if (!model.CharControler.activeChar) return;

        if (onBuffStarted != null)
            onBuffStarted.Invoke();

        currentTime = duration;

        SetBuff(_controller);
    }



    void Update()
    {
        if (!activated)
            return;

        currentTime -= Time.deltaTime;

        if (currentTime <= 0f && !isDestroyed)
        {
            DestroyBuff();
            isDestroyed = true;
        }
    }


    public void DestroyBuff()
    {
        if (onBuffEnded != null)
            onBuffEnded.Invoke();

        if (controller != null)
            controller.DestroyBuff(this);

        DestroyInstance();
    }

    void OnDestroy()
    {
        OnBuffChanged -= DestroyInstance;
    }

    void DestroyInstance()
    {
        OnBuffChanged -= DestroyInstance;

        // Offline, the object is destroyed directly. Online, only the client owning the view
        // destroys it, which removes it across the network.
        if (PhotonNetwork.offlineMode)
            Destroy(gameObject);
        else if (photonView.isMine)
            PhotonNetwork.Destroy(gameObject);
    }

    #region Buffs Methods

    void SetBuff(BuffControl _controller)
    {   
        currentTime = duration;
        controller = _controller;   
        activated = true;
    }

    #endregion

}

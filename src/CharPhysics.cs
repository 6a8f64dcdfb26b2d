/*
 * Lets the locally owned character lock onto the nearest zombie and then release it. On the
 * owner's client, human characters in offline mode scan an overlap sphere each frame while fire is
 * held. The chosen target goes into CharModel.targetedEnemy and lookEnemy, its StateControlEnemy
 * and PlayerSelect are cached, and CharControler.lockTargetShooting is set. The target's highlight
 * stays on until it leaves range or its health reaches zero, and then the reset methods clear the
 * shared fields. A timer counts time while a target is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharPhysics : MonoBehaviour
{
    [HideInInspector]
    public HudManager hudManager;
    private CharControler charControl;
    private CharModel charModel;
    private CharView charView;

    Collider[] playerDetect;
    Collider[] playerDetect2;
    public LayerMask mask;

    private Camera cam;

    [Header("Detect Zombie")]
    public float rangeFoV;
    public float rangeFoVItens;

    [Header("Melee")]
    [HideInInspector]
    public float totalFoV;
    public Collider colliderHero;
    public Collider colliderEye;

    public float delayFind;
    public float timerDelayFind;
    public float dist;
    public float distStart;

    public List<KnockbackAction> knockbackAction;
    public List<StateControlEnemy> stateControlEnemyMelee;
    public StateControlEnemy stateControlEnemyNormal;

    public InteractiveItems interactiveItemsMelee;
    public InteractiveItems interactiveItemsNormal;

    public PlayerSelect playerSelect;
    public Health healthItem;

    private bool isMine;

    public GameObject meleeTarget;
    /// <summary>
    /// Component references and ownership are read once here, so later ownership changes are not
    /// seen.
    /// </summary>
    void Start()
    {
        hudManager = (HudManager)FindObjectOfType(typeof(HudManager));

        charModel = GetComponent<CharModel>();
        charView = GetComponent<CharView>();
        charControl = GetComponent<CharControler>();

        cam = Camera.main;

        charModel.lookEnemy = false;

        isMine = charModel.photonView.isMine;
    }

    void Update()
    {
        // Remote copies do no targeting; only the owner's instance runs the search.
        if (!isMine)
            return;

        if (!charModel.isBot)
            IdentifyEnemy();


        // timerDelayFind builds up while a target is referenced and is zeroed each time a new one
        // is picked.
        if (charModel.targetedEnemy != null)
            TimerEnemyFind();
    }

    #region Melee

    void MeleeRange()
    {
    }

    #endregion

    #region FindEnemy

    void IdentifyEnemy()
    {
        // Online play skips the whole search, so no target is acquired there.
        if (PhotonNetwork.offlineMode)
        {
            playerDetect = Physics.OverlapSphere(transform.position, rangeFoV, mask);

            // The start value of infinity lets the first zombie always win, and only zombie hits
            // lower it, so a nearer collider that is not a zombie does not block a farther zombie.
            float closestSqrDist = Mathf.Infinity;

            Vector3 pos = transform.position;


            // The search runs only with no lock and fire held; holding fire while locked keeps the
            // current target.
            if (charModel.lookEnemy == false && hudManager.buttomFireChar == true)
            {
                foreach (Collider c in playerDetect)
                {
                    Vector3 _dir = c.transform.position - pos;
                    float sqrDist = _dir.sqrMagnitude;

                    if (sqrDist < closestSqrDist)
                    {
                        if (c.CompareTag("Zombie"))
                        {
                            // Each nearer zombie clears the previous pick first, and the loop goes
                            // on because foreach already holds the array even though the reset
                            // nulls playerDetect; lookEnemy is set again right after the reset
                            // turns it off.
                            ResetAllSelect();

                            charModel.lookEnemy = true;
                            charModel.targetedEnemy = c.transform;

                            if (charModel.targetedEnemy.GetComponentInParent<StateControlEnemy>() != null)
                                stateControlEnemyNormal = charModel.targetedEnemy.GetComponentInParent<StateControlEnemy>();

                            if (stateControlEnemyNormal.playerSelect != null)
                                playerSelect = stateControlEnemyNormal.playerSelect;

                            timerDelayFind = 0;

                            // distStart records the distance at the moment of locking, while dist
                            // is refreshed every frame after that.
                            this.distStart = Vector3.Distance(charModel.targetedEnemy.position, transform.position);
                            this.dist = Vector3.Distance(charModel.targetedEnemy.position, transform.position);

                            closestSqrDist = sqrDist;
                            charControl.lockTargetShooting = true;
                        }
                    }
                }
            }
            else if (charModel.lookEnemy)
            {
                if (charModel.targetedEnemy != null)
                {
                    //Get new position
                    dist = Vector3.Distance(charModel.targetedEnemy.position, transform.position);

                    // Release happens one unit past the detection radius, e.g. with rangeFoV 8
                    // only beyond 9. It drops the lock but keeps targetedEnemy, so the next frame
                    // either picks a target again or fully resets.
                    if (dist > rangeFoV + 1)
                    {
                        if (stateControlEnemyNormal != null)
                        {
                            ResteSelectEnemy();
                        }
                    }

                    if (dist > rangeFoVItens + 2)
                    {
                        if (interactiveItemsNormal != null)
                        {
                            ResteSelectItens();
                        }
                    }

                    //Show select HUD
                    if (playerSelect != null)
                    {
                        // The highlight is switched on again every frame while the lock holds.
                        playerSelect.EnableSelect(true);
                    }

                    //Reset Target

                    if ((stateControlEnemyNormal != null && stateControlEnemyNormal.health.hp <= 0)
                        || (healthItem != null && healthItem.hp <= 0))
                    {
                        // The lock is dropped completely if either the enemy's or the item's
                        // health has reached zero.
                        ResetAllSelect();
                    }
                }
                else
                {
                    ResetAllSelect();
                }
            }
            else
            {
                // With no lock and fire released, everything is reset every frame.
                ResetAllSelect();
            }
        }
    }

    void TimerEnemyFind()
    {
        timerDelayFind += Time.deltaTime;
    }

    IEnumerator StoppedFire()
    {
        // Hides the selection object at once; nothing follows the wait.
        playerSelect.selectObj.SetActive(false);

        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Turns off the highlights tied to the current target, then clears every cached reference and
    /// both shared flags so that the next search starts from nothing.
    /// </summary>
    public void ResetAllSelect()
    {
        if (playerSelect != null)
        {
            if (charModel.targetedEnemy != null)
            {
                if (stateControlEnemyNormal != null)
                    playerSelect.EnableSelect(false);
            }
        }

        if (healthItem != null)
        {
            playerSelect.EnableSelect(false);
        }

        if (healthItem != null && healthItem.hp <= 0)
        {
            // The selection object of a dead item is hidden through the coroutine.
            StartCoroutine(StoppedFire());
        }

        charControl.lockTargetShooting = false;

        playerDetect = null;
        stateControlEnemyNormal = null;
        interactiveItemsNormal = null;
        playerSelect = null;
        healthItem = null;

        charModel.lookEnemy = false;
        charModel.targetedEnemy = null;
    }

    /// <summary>
    /// Drops only the enemy link and the shooting lock, while targetedEnemy stays set.
    /// </summary>
    void ResteSelectEnemy()
    {
        charModel.lookEnemy = false;
        charControl.lockTargetShooting = false;

        if (playerSelect != null && charModel.targetedEnemy != null)
        {
            playerSelect.EnableSelect(false);
        }

        stateControlEnemyNormal = null;
        playerSelect = null;
    }

    /// <summary>
    /// Works like the enemy release but clears the item link instead.
    /// </summary>
    void ResteSelectItens()
    {
        charModel.lookEnemy = false;
        charControl.lockTargetShooting = false;

        if (playerSelect != null && charModel.targetedEnemy != null)
        {
            playerSelect.EnableSelect(false);
        }

        playerSelect = null;
        interactiveItemsNormal = null;
    }

    /// <summary>
    /// Returns true when any UI element lies under the mouse, found by raycasting the current
    /// EventSystem at the pointer position.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
    #endregion
}

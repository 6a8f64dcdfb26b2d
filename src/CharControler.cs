/*
 * Drives one hero or bot: it reads input, moves the character on the NavMesh, aims, fires, melees,
 * dies and respawns, and keeps online copies in step. Awake finds the model, marks the character
 * online when a PhotonView exists, and starts SetUpStart. After a short wait, SetUpStart links
 * Rewired actions to the move, aim and fire handlers for non-bots and hooks the death, melee and
 * match-end events. The input handlers write axis values into valueX/valueY and
 * valueXAim/valueYAim, which Update and AdjustRotation later read. Stop-fire, melee and respawn go
 * through Photon RPCs when networked and are called directly otherwise.
 */
#pragma warning disable 0414
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Ez.Pooly;

#region Game

public class CharControler : MonoBehaviour
{
    /// <summary>
    /// Gate for moving, firing, melee and facing. HeroStartMatch and RespawnRoutine set it true;
    /// Death, IEDeathMatch and IEWinMatch set it false.
    /// </summary>
    public bool activeChar;
    /// <summary>
    /// Whether the aim stick was outside the dead zone on the previous reading, so CheckAutoAim
    /// fires only on the first reading of each push.
    /// </summary>
    private bool aimMove;

    [HideInInspector]
    public CharModel charModel;
    [HideInInspector]
    public CharView charView;
    [HideInInspector]
    public CharacterHealthBar characterHealthBar;
    [HideInInspector]
    public CharPhysics charPhysics;
    [HideInInspector]
    public Weapon weapon;
    [HideInInspector]
    public EmotionManager emotionManager;
    MissionsManager missionsManager;
    [HideInInspector]
    public NavMeshAgent agent;
    [HideInInspector]
    public BoxCollider boxCollider;
    [HideInInspector]
    public GameObject charObj;
    [HideInInspector]
    public SphereCollider _sphereCollider;
    public int numberTouch;
    [HideInInspector]
    public bool attackAnalogTouched;
    [HideInInspector]
    public bool movimentAnalogTouched;
    public Transform fowardAnchor;
    public Transform zombieAnchor;
    Camera cam;
    /// <summary>
    /// Single-bit mask for the "Touch" layer, built in Awake.
    /// </summary>
    [HideInInspector]
    public LayerMask layerMak;
    [HideInInspector]
    public float oppositeThreshhold = -0.9f;
    [Header("Movment NavMesh")]
    public float distance;
    public bool analogShooting;
    public bool lockTargetShooting;
    [Header("Which Joystick")]
    public int joystick;
    /// <summary>
    /// Each aim axis is tested against this on its own. With 0.2, a reading of (0.1, -0.3) counts
    /// as aiming because -0.3 &lt; -0.2.
    /// </summary>
    public float deathZoneControl;
    Health targetHP;
    [HideInInspector]
    public float valueX;
    [HideInInspector]
    public float valueY;
    [HideInInspector]
    public float valueXAim;
    [HideInInspector]
    public float valueYAim;
    [HideInInspector]
    public float angle;
    Vector3 moveDirection;
    public Transform rotateAnchor;
    /// <summary>
    /// Added to both x and z of the locked target's position before facing it. With 0.5 and a
    /// target at (10, 0, 4), the character looks at (10.5, 0, 4.5).
    /// </summary>
    public float angleBot;

    #region Start Configuration - Start

    /// <summary>
    /// Each running copy adds one to numberTouch for 0.2 s, so the count equals the calls made in
    /// the last 0.2 s. A value of 2 means two calls came within that window.
    /// </summary>
    private IEnumerator DoubleTouch()
    {
        numberTouch = numberTouch + 1;
        yield return new WaitForSeconds(0.2f);
        numberTouch = numberTouch - 1;
    }

    /// <summary>
    /// Puts the agent back at the base charSpeed, undoing the worm divisor and stick modifier that
    /// MoverNavMesh applied.
    /// </summary>
    public void UpdateWalk()
    {
        if (charModel.running)
        {
            agent.speed = charModel.charSpeed;
        }
        else
        {
            agent.speed = charModel.charSpeed;
        }
    }

    /// <summary>
    /// Fields set after the 0.1 s wait (agent, _sphereCollider, charObj, input bindings, stats)
    /// stay unset for that first tenth of a second, so code that runs sooner must not use them.
    /// </summary>
    private IEnumerator SetUpStart()
    {
        cam = Camera.main;
        charModel = GetComponent<CharModel>();
        charView = GetComponent<CharView>();
        emotionManager = GetComponent<EmotionManager>();
        charPhysics = GetComponent<CharPhysics>();
        boxCollider = GetComponent<BoxCollider>();
        charModel.playerSelect = GetComponent<PlayerSelect>();
        missionsManager = FindObjectOfType<MissionsManager>();

        yield return new WaitForSeconds(0.1f);

        #region Components

        _sphereCollider = GetComponentInChildren<SphereCollider>();
        agent = GetComponentInChildren<NavMeshAgent>();
        charObj = GameObject.Find("Hero");

        #endregion

        if (!charModel.isBot)
        {
            charModel.player = ReInput.players.GetPlayer(charModel.playerId);

            // AxisActiveOrJustInactive also delivers the frame the stick returns to rest, so
            // OnMoveReceived sees the final zero values. Both axes call the same handler, which
            // reads both itself, so one frame may call it twice.
            charModel.player.AddInputEventDelegate(OnMoveReceived, UpdateLoopType.Update, InputActionEventType.ButtonPressed | InputActionEventType.AxisActiveOrJustInactive, "Horizontal");
            charModel.player.AddInputEventDelegate(OnMoveReceived, UpdateLoopType.Update, InputActionEventType.ButtonPressed | InputActionEventType.AxisActiveOrJustInactive, "Vertical");

            charModel.player.AddInputEventDelegate(OnAimReceived, UpdateLoopType.Update, InputActionEventType.ButtonPressed | InputActionEventType.AxisActiveOrJustInactive, "HorizontalAim");
            charModel.player.AddInputEventDelegate(OnAimReceived, UpdateLoopType.Update, InputActionEventType.ButtonPressed | InputActionEventType.AxisActiveOrJustInactive, "VerticalAim");

            // Runs only when Horizontal goes inactive. It clears both move axes and moveHero.
            charModel.player.AddInputEventDelegate(OnMoveEnded, UpdateLoopType.Update, InputActionEventType.AxisJustInactive, "Horizontal");

            charModel.player.AddInputEventDelegate(FireChar, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Fire");
            charModel.player.AddInputEventDelegate(OnFireStopped, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Fire");

            charModel.moveSpeed = MetaData.Instance.heroes[PlayerData.Instance.equippedHero].GetFloat("speed").Value;

            charModel.health.maxHP = MetaData.Instance.heroes[PlayerData.Instance.equippedHero].GetInt("max_hp").Value;
            // Starts at full health from the hero's metadata.
            charModel.health.hp = charModel.health.maxHP;
        }

        charModel.health.onDeath += charView.DeathAnima;
        // Both death handlers run from the same event, the animation first.
        charModel.health.onDeath += Death;
        charModel.melee.onMeleeStarted += MeleeAttack;
        charModel.melee.onMeleeEnded += StopMelee;

        // Only the owner drops coins on death, so each coin drop happens once across the network
        // rather than on every client; a bot carries none (DropAll drops the local player's).
        if (charModel.photonView.isMine)
        {
            if (!charModel.isBot)
            {
                charModel.health.onDeath += PickupCoin.DropAll;
                charModel.EquippedHeroSkin = PlayerData.Instance.equippedHeroSkin;
            }
        }

        if (!PhotonNetwork.offlineMode)
        {
            // Only networked matches react to the match-end event; CheckEndMatch then chooses win
            // or loss.
            MatchFSM.OnMatchEnded += CheckEndMatch;
        }
    }

    /// <summary>
    /// MatchFSM.OnMatchEnded is static, so without this removal it would keep calling into a
    /// destroyed character.
    /// </summary>
    private void OnDestroy()
    {
        charModel.health.onDeath -= charView.DeathAnima;
        charModel.health.onDeath -= Death;
        charModel.melee.onMeleeStarted -= MeleeAttack;
        charModel.melee.onMeleeEnded -= StopMelee;
        MatchFSM.OnMatchEnded -= CheckEndMatch;
        charModel.onRespawn -= Respawn;
    }

    public void HeroStartMatch()
    {
        // Makes a waiting hero playable: the agent and input gate come on and the hero becomes
        // visible. The teleport sound plays only on the owner's instance.
        agent.enabled = true;
        activeChar = true;
        charView.textureChange.InvisibleHero(false);

        Pooly.Spawn("FX_revive_respawn", transform.position, Quaternion.identity);
        charModel.cursor.SetActive(true);
        charView.shadow.SetActive(true);

        if (charView.soundTeleport != null)
        {
            if (charModel.photonView.isMine)
            {
                AudioManager.PlaySFXSource(charModel.aSource, charView.soundTeleport, 1);
            }
        }
    }
    #endregion

    // Use this for initialization
    private void Awake()
    {
        charModel = GetComponent<CharModel>();

        // A PhotonView is the only online marker here. Update and other checks use isOnline and
        // photonView.isMine to decide whether this instance acts.
        if (gameObject.GetPhotonView() != null)
        {
            charModel.photonView = gameObject.GetPhotonView();
            charModel.isOnline = true;
        }
        else
        {
            charModel.isOnline = false;
        }

        //Raycast Targed Movment
        layerMak = 1 << LayerMask.NameToLayer("Touch");

        StartCoroutine(SetUpStart());

        // Added here rather than in SetUpStart, so it is in place with no delay. OnDestroy removes
        // it.
        charModel.onRespawn += Respawn;
    }

    private void Update()
    {
        if (charModel.isOnline)
        {
            // Remote copies do not turn themselves; their pose comes from RPCSyncPosition.
            if (!charModel.photonView.isMine)
            {
                return;
            }
        }

        //Control for Aim in Angle target
        AdjustRotation();
    }

    /// <summary>
    /// Speed is charSpeed / (worms + 1) × modifier. With charSpeed 6, two worms and modifier 0.5
    /// that gives 6 / 3 × 0.5 = 1. While lockTargetShooting is set the previous speed is kept.
    /// </summary>
    public void MoverNavMesh(Vector3 point, float moveSpeedModifier)
    {
        if (activeChar && agent.enabled)
        {
            if (!lockTargetShooting)
            {
                agent.speed = (charModel.charSpeed / (charModel.wormsList.Count + 1)) * moveSpeedModifier;
            }

            if (agent.enabled)
            {
                agent.SetDestination(point);
            }
        }
    }

    /// <summary>
    /// Firing is blocked while any worm is attached or the character is inactive. The input data is
    /// not read, so code callers pass default.
    /// </summary>
    public void FireChar(InputActionEventData data)
    {
        if (charModel.wormsList.Count == 0)
        {
            if (activeChar)
            {
                Fire();
            }
        }
    }

    private void Fire()
    {
        charModel.weapon.ShootWeapon();
        charModel.running = false;
    }

    #region Networked Functions

    /// <summary>
    /// Every client clears running, but only non-owner copies apply the received pose.
    /// </summary>
    [PunRPC]
    private void RPCSyncPosition(float px, float py, float pz, float rx, float ry, float rz)
    {
        charModel.running = false;
        Vector3 syncPosition = new Vector3(px, py, pz);
        Vector3 syncRotation = new Vector3(rx, ry, rz);

        if (!charModel.photonView.isMine)
            SyncPosition(syncPosition, syncRotation);
    }

    private void SyncPosition(Vector3 sPosition, Vector3 sRotation)
    {
        // Goes through ChangePosition, so the agent warps rather than paths to the synced point.
        ChangePosition(sPosition);
        // The received angles are in radians, as SetEulerAngles takes them.
        transform.localRotation = Quaternion.Euler(sRotation * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Clears the aim state locally on every instance. In a room only the owner then broadcasts
    /// RPCStopFire to all; outside a room it is called directly.
    /// </summary>
    public void OnFireStopped(InputActionEventData data)
    {
        valueYAim = 0f;
        valueXAim = 0f;

        if (!charModel.isBot)
        {
            charPhysics.ResetAllSelect();
        }
        analogShooting = false;

        if (PhotonNetwork.room != null)
        {
            if (!charModel.photonView.isMine)
            {
                return;
            }
            charModel.photonView.RPC("RPCStopFire", PhotonTargets.All);
        }
        else
        {
            RPCStopFire();
        }
    }

    [PunRPC]
    private void RPCStopFire()
    {
        charModel.weapon.StopShooting();
        charView.ControlAnimation(0, Vector2.zero, 0f, 0f);
        analogShooting = false;
    }

    /// <summary>
    /// Drops the lock-on and restores base speed through UpdateWalk, because MoverNavMesh skipped
    /// speed updates while locked. RemoveTargetZombie detaches this from the target's onDeath.
    /// </summary>
    void StopLockAim()
    {
        charModel.weapon.StopShooting();
        charView.ControlAnimation(0, Vector2.zero, 0f, 0f);
        lockTargetShooting = false;
        UpdateWalk();
    }

    private void RemoveTargetZombie()
    {
        if (charModel.targetedEnemy != null && !charModel.isBot)
        {
            charModel.targetedEnemy.gameObject.GetComponent<Health>().onDeath -= StopLockAim;
            charModel.targetedEnemy = null;
        }
    }

    #endregion

    #region Death Character

    private void CheckEndMatch()
    {
        StartCoroutine(IECheckEndMatch());
    }

    /// <summary>
    /// charModel.winner is read only after the 1 s wait, so it can still be set during that second.
    /// </summary>
    private IEnumerator IECheckEndMatch()
    {
        yield return new WaitForSeconds(1);

        if (!charModel.winner)
        {
            StartCoroutine(IEDeathMatch());
        }
        else
        {
            StartCoroutine(IEWinMatch());
        }
    }

    /// <summary>
    /// The match-end loss mirrors Death but hides the hero at once. After another 0.1 s it clears
    /// movement and sets animation state 1.
    /// </summary>
    private IEnumerator IEDeathMatch()
    {
        yield return new WaitForSeconds(0.1f);

        Debug.Log("REAPEAT DEATH");
        agent.enabled = false;
        boxCollider.enabled = false;
        activeChar = false;
        charView.aimIK.enabled = false;
        OnFireStopped(default(InputActionEventData));
        AudioManager.PlaySFXSource(charModel.aSource, charModel.deathAudio, 1f);
        charModel.cursor.SetActive(false);
        charView.shadow.SetActive(false);

        if (charModel.explosionAudio != null)
            AudioManager.PlaySFXSource(charModel.aSource, charModel.explosionAudio, 1f);

        Pooly.Spawn(charModel.explosionParticle, charView.aimIK.chest.position, Quaternion.identity);
        charModel.textureChange.InvisibleHero(true);

        yield return new WaitForSeconds(0.1f);

        OnMoveEnded(default(InputActionEventData));
        charView.ControlAnimation(1, new Vector2(0, 0), 0f, 0f);
    }

    private IEnumerator IEWinMatch()
    {
        yield return new WaitForSeconds(0.1f);
        activeChar = false;
        Debug.Log("WINNER MATCH");
        charView.AnimaWin();
    }

    public void Death()
    {
        // An offline human death ends the level through IEDeath. Bots and online players take
        // IEDeathRestart, which only hides the body and leaves the return to the onRespawn path.
        if (!charModel.isBot && PhotonNetwork.offlineMode)
        {
            StartCoroutine(IEDeath());
        }
        else
        {
            StartCoroutine(IEDeathRestart());
        }
       
        agent.enabled = false;
        boxCollider.enabled = false;
        activeChar = false;
        charView.aimIK.enabled = false;
        OnFireStopped(default(InputActionEventData));
        AudioManager.PlaySFXSource(charModel.aSource, charModel.deathAudio, 1f);

        charView.DeathAnimation();

        // The loop runs from the end, so it stays valid if DestroyBuff removes its entry from
        // buffList.
        for (int i = charModel.buffController.buffList.Count - 1; i >= 0; i--)
        {
            charModel.buffController.buffList[i].DestroyBuff();
        }
        // The death achievement counts only for the local human.
        if(charModel.photonView.isMine && !charModel.isBot)
        {
            GameServicesCheck.CheckAchievementDeath();
        }
    }
    private IEnumerator IEDeath()
    {
        if (charModel.explosionAudio != null)
            AudioManager.PlaySFXSource(charModel.aSource, charModel.explosionAudio, 1f);

        Pooly.Spawn(charModel.explosionParticle, charView.aimIK.chest.position, Quaternion.identity);

        yield return new WaitForSeconds(1);

        // The HUD failure event fires 1 s after the explosion, so the effect can be seen first.
        FindObjectOfType<HudManager>().gameFalied.Invoke();
    }

    private IEnumerator IEDeathRestart()
    {
        // Cursor and shadow vanish at once; the explosion and invisibility follow 1 s later.
        charModel.cursor.SetActive(false);
        charView.shadow.SetActive(false);
        yield return new WaitForSeconds(1);

        if (charModel.explosionAudio != null)
            AudioManager.PlaySFXSource(charModel.aSource, charModel.explosionAudio, 1f);

        Pooly.Spawn(charModel.explosionParticle, charView.aimIK.chest.position, Quaternion.identity);

        charModel.textureChange.InvisibleHero(true);
    }

    #endregion 

    #region Movment

    public void ChangePosition(Vector3 newPosition)
    {
        // Velocity is zeroed first, so the agent does not carry its old momentum from the warped
        // point.
        agent.velocity = Vector3.zero;
        agent.Warp(newPosition);
    }

    public void OnMoveStarted(InputActionEventData data)
    {
        charView.ControlAnimation(0, Vector2.zero, 0, 0);
    }

    public void OnMoveEnded(InputActionEventData data)
    {
        // Remote copies ignore this. When offline, the short-circuit skips reading photonView
        // altogether.
        if(!PhotonNetwork.offlineMode && !charModel.photonView.isMine)
        {
            return;
        }

        charView.ControlAnimation(0, new Vector2(0, 0), 0, 0);
        valueX = 0;
        valueY = 0;
        charModel.moveHero = false;

    }

    /// <summary>
    /// Input for bots is their public valueX/valueY set from outside. Humans read raw axes here.
    /// </summary>
    public void OnMoveReceived(InputActionEventData data)
    {
        if (activeChar)
        {
            if(!PhotonNetwork.offlineMode && !charModel.photonView.isMine)
            {
                return;
            }

            if (!charModel.isBot)
            {
                valueX = charModel.player.GetAxisRaw("Horizontal");
                valueY = charModel.player.GetAxisRaw("Vertical");
            }

            charModel.moveHero = true;

            moveDirection = new Vector3(valueX, 0f, valueY);

            // Atan2(x, y) measures from +z toward +x, and the anchor then gets a further 45°.
            // Stick (1, 0) gives 90 + 45 = 135°; (0, 1) gives 45°. On the just-inactive frame
            // Atan2(0, 0) is 0.
            float angle = Mathf.Atan2(valueX, valueY) * Mathf.Rad2Deg;
            rotateAnchor.rotation = Quaternion.AngleAxis(angle, Vector3.up);
            rotateAnchor.Rotate(new Vector3(0, 45f, 0));

            charView.ControlAnimation(0, new Vector2(valueX, valueY), 0, 0);
            // Stick magnitude is the speed modifier: (0.6, 0.8) gives 1, (1, 1) about 1.41, and
            // the resting (0, 0) frame sets speed 0 unless locked.
            MoverNavMesh(fowardAnchor.position, moveDirection.magnitude);
        }
    }

    private void AdjustRotation()
    {
        if (activeChar)
        {
            if (charModel.targetedEnemy == null)
            {
                // With no target, the character faces fowardAnchor only while some stick is off
                // centre, so it keeps its last heading at rest.
                if (valueY != 0f || valueX != 0f || valueXAim != 0f || valueYAim != 0f)
                {
                    transform.LookAt(fowardAnchor);
                }
            }
            else
            {
                Vector3 point = new Vector3(charModel.targetedEnemy.position.x + angleBot, charModel.targetedEnemy.position.y, charModel.targetedEnemy.position.z + angleBot);
                transform.LookAt(point);
            }
        }
    }

    /// <summary>
    /// The aim stick counts as active when any axis leaves the dead zone. Active aiming cancels
    /// running and any lock-on and turns rotateAnchor the same way the move stick does.
    /// </summary>
    public void CheckAutoAim()
    {
        if (valueXAim > deathZoneControl || valueXAim < -deathZoneControl
            || valueYAim > deathZoneControl || valueYAim < -deathZoneControl)
        {
            charModel.running = false;
            if (!charModel.isBot)
            {
                charPhysics.ResetAllSelect();
            }
            analogShooting = true;
            float angle = Mathf.Atan2(valueXAim, valueYAim) * Mathf.Rad2Deg;
            rotateAnchor.rotation = Quaternion.AngleAxis(angle, Vector3.up);
            rotateAnchor.Rotate(new Vector3(0, 45f, 0));

            if (lockTargetShooting)
            {
                StopLockAim();
            }

            // Auto-fire triggers only on the first active reading, and only online. Offline,
            // holding aim does not press fire here.
            if (!aimMove)
            {
                if (!PhotonNetwork.offlineMode)
                {
                    charPhysics.hudManager.buttomFireChar = true;
                    FireChar(default(InputActionEventData));
                }
            }
            aimMove = true;
        }
        else
        {
            // Back inside the dead zone, the next push can fire again.
            aimMove = false;
            analogShooting = false;
        }
    }

    public void OnAimReceived(InputActionEventData data)
    {
        if(!PhotonNetwork.offlineMode && !charModel.photonView.isMine)
            {
                return;
            }

        valueXAim = charModel.player.GetAxisRaw("HorizontalAim");
        valueYAim = charModel.player.GetAxisRaw("VerticalAim");

        CheckAutoAim();
    }
    #endregion

    public void DashStart()
    {
        if (!charModel.canDash)
        {
            StartCoroutine(charView.IEDash());
        }
    }

    /// <summary>
    /// Gains the configured buff and records an analytics event; StartSpecial does the same for the
    /// special buff.
    /// </summary>
    public void StartUltimate()
    {
        charModel.buffController.GainBuff(charModel.ultimate);
        Analytics.Instance.RegisterEvent("USED_ULTIMATE");
    }

    public void StartSpecial()
    {
        charModel.buffController.GainBuff(charModel.special);
        Analytics.Instance.RegisterEvent("USED_SPECIAL");
    }

    public void Respawn()
    {
        // Only the owner sends the RPC. AllViaServer makes every client, the owner included, run
        // RPCRespawn in server order.
        if (charModel.photonView.isMine)
        {
            charModel.photonView.RPC("RPCRespawn", PhotonTargets.AllViaServer);
        }
    }

    /// <summary>
    /// After 0.2 s the respawn effect plays, and after 1 s more everything is restored with full
    /// HP. activeChar comes last, so input stays ignored until the rest is back.
    /// </summary>
    private IEnumerator RespawnRoutine()
    {
        yield return new WaitForSeconds(0.2f);
        if (charView.soundTeleport != null)
        {
            if (charModel.photonView.isMine)
            {
                AudioManager.PlaySFXSource(charModel.aSource, charView.soundTeleport, 1);
            }
        }
        Pooly.Spawn("FX_revive_respawn", transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1);
        charModel.cursor.SetActive(true);
        charView.shadow.SetActive(true);
        charModel.textureChange.InvisibleHero(false);
        agent.enabled = true;
        agent.isStopped = false;
        charView.aimIK.enabled = true;
        boxCollider.enabled = true;
        charModel.health.hp = charModel.health.maxHP;
        activeChar = true;
    }

    [PunRPC]
    public void RPCRespawn()
    {
        StartCoroutine(RespawnRoutine());

    }

    bool IsPointerOverUIObject()
    {
        // the ray cast appears to require only eventData.position.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Runs from melee.onMeleeStarted. Online it goes through the server so all copies play the
    /// hit.
    /// </summary>
    public void MeleeAttack()
    {

        if (PhotonNetwork.offlineMode)
        {
            RPCMeleeAttack();
        }
        else
        {
            charModel.photonView.RPC("RPCMeleeAttack", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    private void RPCMeleeAttack()
    {
        if (!charModel.melee.hiting && activeChar)
        {
            charModel.weapon.StopShooting();

            // A standing hero stops its agent for the swing, while a moving hero keeps moving.
            if (!charModel.moveHero)
            {
                charModel.onStartMelee.Invoke();
                agent.enabled = false;
            }
            charPhysics.colliderEye.enabled = true;
            charView.aimIK.enabled = false;

            // Damage needs a melee target with Health. Online, only the owner calls Attack, so
            // each hit lands once, while knockback runs on every client.
            if (charPhysics.meleeTarget != null && charPhysics.meleeTarget.GetComponent<Health>() != null)
            {
                if (PhotonNetwork.offlineMode)
                {
                    if (charPhysics.stateControlEnemyMelee.Count > 0)
                    {
                        for (int i = 0; i < charPhysics.stateControlEnemyMelee.Count; i++)
                        {
                            Health targetHealth = charPhysics.stateControlEnemyMelee[i].GetComponent<Health>();
                            charModel.melee.Attack(targetHealth);
                        }
                    }
                }
                else
                {
                    if (charModel.photonView.isMine)
                    {
                        if (charPhysics.stateControlEnemyMelee.Count > 0)
                        {
                            for (int i = 0; i < charPhysics.stateControlEnemyMelee.Count; i++)
                            {
                                Health targetHealth = charPhysics.stateControlEnemyMelee[i].GetComponent<Health>();
                                charModel.melee.Attack(targetHealth);
                            }
                        }
                    }
                }

                if (charPhysics.knockbackAction.Count > 0)
                {
                    for (int i = 0; i < charPhysics.knockbackAction.Count; i++)
                    {
                        charPhysics.knockbackAction[i].KnockBackDamage();
                    }
                }
            }

            charModel.melee.MeleeStart();

            // Each melee kills and removes the first worm. With three worms attached, three melees
            // are needed before FireChar works again.
            if (charModel.wormsList.Count > 0)
            {
                WormControl worm = charModel.wormsList[0];
                worm.Death();
                charModel.wormsList.Remove(worm);
            }
        }
    }

    /// <summary>
    /// Clears what CharDetect collected during the swing and gives back the agent and aim IK that
    /// RPCMeleeAttack turned off.
    /// </summary>
    private void StopMelee()
    {
        if (activeChar)
        {
            charPhysics.meleeTarget = null;
            charPhysics.knockbackAction.Clear();
            charPhysics.stateControlEnemyMelee.Clear();
            charPhysics.colliderEye.enabled = true;
            charView.aimIK.enabled = true;
            agent.enabled = true;
            charView.animaChar.SetBool("Melee", false);
        }

    }
}

#endregion

/*
 * Drives how a networked hero looks and animates: its spawned body, weapon model, animator, reload
 * UI, skins, team colours and stealth visibility. Awake destroys the placeholder body, and for a
 * non-bot that is offline or locally owned it spawns the hero through ChangeBody, InstatiateHero
 * and SetBodyPosition. SetBodyPosition runs on every client through a buffered RPC and then calls
 * SetupView. On its own path, the weapon data's onDataLoaded event starts SetupWeaponAppearance,
 * which reads references from the body's CharCustomization and parents the weapon model. When it
 * finishes it sets bodySpawned, which lets Update drive the aim animation. body,
 * charCustomization, textureChange, weaponAppearence and hudManager are shared by both paths, so
 * their order matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharView : MonoBehaviour
{
    /// <summary>
    /// Set at the end of SetupWeaponAppearance to the equipped weapon skin id.
    /// </summary>
    public string nameSkinWeapon;

    [HideInInspector] public CharModel charModel;
    [HideInInspector] public CharControler charControler;

    [HideInInspector] public AimIK aimIK;

    [HideInInspector] public TextureChange textureChange;

    [HideInInspector] public KnockbackAction knockbackAction;
    
    public Animator animaChar;

    /// <summary>
    /// AnimaShoot indexes this by whichWeapon, and SetUpPrimaryGun gives values 2 to 7, so it needs
    /// at least 8 entries for every mapped weapon type.
    /// </summary>
    [SerializeField] private string[] weaponsNameAnimation;
    /// <summary>
    /// DamageTime picks one entry with Random.Range(0, Length), whose integer upper bound is
    /// exclusive, so the index stays in range.
    /// </summary>
    [SerializeField] private string[] damageNameAnimation;

    private Vector2 inputDir;

    [Header("Character Elements")]
    public Transform weaponPivotRight;
    public Transform weaponPivotLeft;
    Quaternion initialRotation;

    /// <summary>
    /// Copied from weapon1 in SetUpPrimaryGun and used as the index into weaponsNameAnimation.
    /// </summary>
    public int whichWeapon;

    [HideInInspector]
    public int weapon1;
    [HideInInspector]
    public int weapon2;

    /// <summary>
    /// Written to the Animator's Vertical and Horizontal parameters by AimLockAnimation only while
    /// an enemy is targeted.
    /// </summary>
    public float velocityVertical;
    public float velocityHorizontal;

    private int whichDamage;

    [Header("End Level Elements Detect")]
    public bool _endLevel;
    public GameObject _endLevelIndicator;
    public GameObject _targetEndLevel;

    /// <summary>
    /// Starts as a placeholder that Awake destroys; SetBodyPosition later assigns the spawned hero
    /// instance, which the weapon setup reads.
    /// </summary>
    public GameObject body;

    [Header("UI Reload")]
    public GameObject uiReload;
    public Image reloadFeedback;

    public CharCustomization charCustomization;

    /// <summary>
    /// Filled in SetupWeaponAppearance by appending the customization's points, so each call adds
    /// to whatever is already listed.
    /// </summary>
    public List<Transform> wormPoints = new List<Transform>();

    public GameObject weaponAppearence;
    public GameObject meleeAppearence;

    public GameObject shadow;

    [SerializeField] private string charName;
    /// <summary>
    /// Guards AimLockAnimation in Update; it only becomes true after animaChar has been taken from
    /// the spawned body.
    /// </summary>
    private bool bodySpawned;

    /// <summary>
    /// Alternates between 1 and 2 on each melee start, so consecutive melees use the two animator
    /// variants in turn.
    /// </summary>
    private int whichMelee;

    private GameObject weaponInstance;

    private string weaponURL;
    private string weaponSkinName;
    /// <summary>
    /// Found in SetupWeaponAppearance; until then it is null, and SetupAudioTurrent and
    /// SetupAudioSpecial need it.
    /// </summary>
    private HudManager hudManager;

    [HideInInspector]
    public AudioClip soundTeleport;

    private string heroName;

    /// <summary>
    /// Bots spawn no body here and subscribe to reload progress instead; non-bots spawn one only
    /// offline or when this client owns the view, and other clients receive it through the buffered
    /// SetBodyPosition RPC.
    /// </summary>
    private void Awake()
    {
        charModel = GetComponent<CharModel>();
        charControler = GetComponent<CharControler>();

        // Destroy is deferred to the end of the frame; body is later reassigned to the spawned
        // instance.
        Destroy(body);

        if (!charModel.isBot)
        {
            heroName = MetaData.Instance.heroes[PlayerData.Instance.equippedHero].GetString("hero_name");

            if (PhotonNetwork.offlineMode)
            {
                ChangeBody(heroName);
            } else
            {
                if (charModel.photonView.isMine)
                {
                    ChangeBody(heroName);
                }
            }
        }
        else
        {
            // Only bots wire the reload fill and the show/hide of uiReload in this class.
            charModel.weapon.OnReloadChanged += ChangeReloadState;
            charModel.weapon.onReloadStart += OnReloadUI;
            charModel.weapon.onReloadEnd += EndReloadUI;
        }
        

        charModel.characterHealthBar.Setup(charModel);
        // SetupWeapon runs when weapon data arrives, which is what builds the weapon model and
        // completes the view setup.
        charModel.weapon.weaponData.onDataLoaded += SetupWeapon;

        charModel.onRespawn += Respawn; // Init once
    }

    private void OnDisable()
    {
        // hudManager is only assigned inside SetupWeaponAppearance, which is also where the
        // handler is added; before that there is nothing to remove.
        if(!PhotonNetwork.offlineMode && hudManager != null)
            hudManager.gameStart -= charControler.HeroStartMatch;
    }

    /// <summary>
    /// Called from SetupView; online, team colours are applied when the match starts, and offline
    /// UpdateTeamColors is not hooked here.
    /// </summary>
    void SetupAppearence()
    {
        if(!PhotonNetwork.offlineMode)
            MatchFSM.OnMatchStarted += UpdateTeamColors;

        charModel.onWeaponChanged += EnableWeaponAppearance;
    }

    /// <summary>
    /// Returns as soon as a weapon appearance exists, so a repeated onDataLoaded does not create a
    /// second weapon model.
    /// </summary>
    public void SetupWeapon(WeaponData _data) {
        if (weaponAppearence != null)
            return;

        StartCoroutine(SetupWeaponAppearance(_data));
    }

    private IEnumerator SetupWeaponAppearance(WeaponData _weaponData)
    {
        // Waits a single 0.1 s step when the body is not yet assigned, then reads body's
        // components regardless.
        if (body == null)
            yield return new WaitForSeconds(0.1f);

        hudManager = FindObjectOfType<HudManager>();
        charCustomization = body.GetComponent<CharCustomization>();

        meleeAppearence = charCustomization.weaponMelee;
        
        textureChange = GetComponent<TextureChange>();
        textureChange.skinnedMesh = charCustomization.skinnedMesh;
        textureChange.matDamage = charCustomization.hitMaterial;
        textureChange.matSkin = charCustomization.normalMaterial;
        textureChange.meshBat = charCustomization.meshBat;

        charModel.ultimate = charCustomization.ultimate;

        knockbackAction = GetComponent<KnockbackAction>();
        charModel.onStartMelee += knockbackAction.KnockFrontMelee;

        weaponPivotRight = charCustomization.rightHandPivot;
        weaponPivotLeft = charCustomization.leftHandPivot;

        aimIK = charCustomization.aimIk;
        animaChar = body.GetComponent<Animator>();

        // Instantiate on the loaded AudioClip gives this character its own copy of the clip.
        soundTeleport = Instantiate(Resources.Load("Sounds/Hero/sound_teleport", typeof(AudioClip))) as AudioClip;
        charModel.hiddenGrassAudio = Instantiate(Resources.Load("Sounds/sound_HiddenGrass", typeof(AudioClip))) as AudioClip;

        charCustomization.footSmoke.charmodel = charModel;

        for (int i = 0; i < charCustomization.wormPoints.Length; i++)
        {
            wormPoints.Add(charCustomization.wormPoints[i]);
        }

        // Builds a Resources path of the form Weapon_Skins/<weapon_name>/Gameplay/<skin_name> from
        // the MetaData records for the weapon id and equipped skin.
        weaponURL = "Weapon_Skins/" + MetaData.Instance.weapons[_weaponData.id].GetString("weapon_name") + "/Gameplay/" + MetaData.Instance.weaponSkin[_weaponData.EquippedWeaponSkin].GetString("skin_name");
     
        weaponInstance = null;
        //Liga arma
        weaponInstance = Instantiate(Resources.Load(weaponURL, typeof(GameObject))) as GameObject;
        weaponAppearence = weaponInstance;

        weaponAppearence.SetActive(true);

        // Every shot fired replays the shoot animation through AnimaShoot.
        charModel.weapon.onShotFired += AnimaShoot;

        //Liga as particulas dos status
        charModel.conditionsFX = charCustomization.conditionFXs;
        charModel.buffController.onBuffGained += ShowBuffSerialized;
        charModel.buffController.onBuffLost += HideBuffSerialized;

        EnableWeaponAppearance();
        SetupAudioTurrent(_weaponData);

        // After a short wait the weapon is parented to the hand; online this is an AllBuffered
        // RPC, so clients that join later also run it.
        yield return new WaitForSeconds(0.1f);

        if (!PhotonNetwork.offlineMode)
            gameObject.GetPhotonView().RPC("RPCPositionWeapons", PhotonTargets.AllBuffered);
        else
            RPCPositionWeapons();

        // The hero, its cursor and its shadow start hidden; the cursor is shown again in
        // SetupSkinsRoutine when online, and all three in RPCUnstealth.
        textureChange.InvisibleHero(true);
        charModel.cursor.SetActive(false);
        shadow.SetActive(false);



        //Invoca eventos

        hudManager.gameStart += charControler.HeroStartMatch;

        if (!charModel.isBot)
            hudManager.iconTurret.SetIcon(_weaponData.EquippedWeaponSkin);

        nameSkinWeapon = _weaponData.EquippedWeaponSkin;

        charModel.health.onDamageTaken += charModel.AudioHit;

        // Set last, after animaChar and aimIK are assigned, so Update never drives the aim
        // animation without an animator.
        bodySpawned = true;
    }

    public void SetUpWeaponAnimation()
    {
        StartCoroutine(IESetGun());
    }

    /// <summary>
    /// Runs on each client once the body is parented; only the owner broadcasts skins
    /// (AllBuffered), while offline non-bots apply them locally.
    /// </summary>
    public void SetupView()
    {
        SetupAppearence();

        StartCoroutine(IESetGun());

        //Seta as skins de todos para todos
        if (PhotonNetwork.offlineMode && !charModel.isBot)
            RPCSetupSkins(PlayerData.Instance.equippedHero, PlayerData.Instance.equippedHeroSkin);
        else if (charModel.photonView.isMine && !charModel.isBot)
            charModel.photonView.RPC("RPCSetupSkins", PhotonTargets.AllBuffered, PlayerData.Instance.equippedHero, PlayerData.Instance.equippedHeroSkin);

        // MatchFSM.localPlayer is set only for a non-bot that this client owns, or one with no
        // PhotonView.
        if (!charModel.isBot)
        {
            if (charModel.photonView != null)
            {
                if (charModel.photonView.isMine)
                {
                    MatchFSM.localPlayer = charModel;
                }
            } else
            {
                MatchFSM.localPlayer = charModel;
            }
        }
    }

    /// <summary>
    /// The checks are separate ifs, not else-ifs, so a skin name listed in more than one group ends
    /// with the later group's clip; names matching no group leave turrentSound unchanged.
    /// </summary>
    void SetupAudioTurrent(WeaponData _weaponData)
    {
        string Path = "UI_Sounds/sound_";

        weaponSkinName = MetaData.Instance.weaponSkin[_weaponData.EquippedWeaponSkin].GetString("skin_name");

        if (weaponSkinName == "gun01A" || weaponSkinName == "gun04A" || weaponSkinName == "gun05B" || weaponSkinName == "gun07C")
        {
            hudManager.specialUI.turrentSound = Resources.Load(Path + "turrent4") as AudioClip;
        }
        if (weaponSkinName == "gun01B" || weaponSkinName == "gun03C" || weaponSkinName == "gun06B" || weaponSkinName == "gun04B")
        {
            hudManager.specialUI.turrentSound = Resources.Load(Path + "turrentHeal") as AudioClip;
        }
        if (weaponSkinName == "gun01C" || weaponSkinName == "gun03B" || weaponSkinName == "gun07A")
        {
            hudManager.specialUI.turrentSound = Resources.Load(Path + "C4") as AudioClip;
        }
        if (weaponSkinName == "gun02A" || weaponSkinName == "gun06A" || weaponSkinName == "gun07B")
        {
            hudManager.specialUI.turrentSound = Resources.Load(Path + "turrentDoubleDamage") as AudioClip;
        }
        if (weaponSkinName == "gun02B" || weaponSkinName == "gun05C" || weaponSkinName == "gun06B")
        {
            hudManager.specialUI.turrentSound = Resources.Load(Path + "turrentAutoAim") as AudioClip;
        }
        if (weaponSkinName == "gun02C" || weaponSkinName == "gun04C" || weaponSkinName == "gun05A" || weaponSkinName == "gun06C")
        {
            hudManager.specialUI.turrentSound = Resources.Load(Path + "sound_turrentDefense") as AudioClip;
        }
    }


    /// <summary>
    /// The clip path is built from the hero name; for example "Hero" loads
    /// UI_Sounds/sound_HeroSpecial.
    /// </summary>
    void SetupAudioSpecial(string heroName)
    {
        string Path = "UI_Sounds/sound_";


        hudManager.specialUI.specialSound = Resources.Load(Path + heroName + "Special") as AudioClip;
    }

    [PunRPC]
    private void RPCPositionWeapons()
    {
        if (weaponAppearence == null)
            return;


        weaponAppearence.transform.SetParent(weaponPivotRight);
        weaponAppearence.transform.localPosition = Vector3.zero;
        weaponAppearence.transform.localScale = Vector3.one;
        weaponAppearence.transform.localRotation = Quaternion.identity;

        weaponAppearence.GetComponent<WeaponVisual>().Setup(charModel, charModel.weapon);
    }

    /// <summary>
    /// Waits 2 s before reading weapon data and the animator, then maps the gun, sets animator
    /// flags and subscribes StartMelee to the melee start event.
    /// </summary>
    IEnumerator IESetGun()
    {
        yield return new WaitForSeconds(2);

        SetUpPrimaryGun();
        SetAnimaGun();
        charModel.melee.onMeleeStarted += StartMelee;
    }

     public void EnableWeaponAppearance()
     {
         weaponAppearence.SetActive(true);
     }

    void Update()
    {
        if (_endLevel)
        {
            LookAtToFinishLevel();
        }

        if (bodySpawned)
        {
            AimLockAnimation();
        }
    }

    private void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= UpdateTeamColors;
    }

    /// <summary>
    /// The target point keeps the indicator's own height, so LookAt rotates it only around the
    /// vertical axis; until a FinishLevel-tagged object is found it searches once per frame.
    /// </summary>
    void LookAtToFinishLevel()
    {
        if (_targetEndLevel != null)
        {
            var temPos = new Vector3(_targetEndLevel.transform.position.x, _endLevelIndicator.transform.position.y, _targetEndLevel.transform.position.z);
            _endLevelIndicator.transform.LookAt(temPos);
        }
        else
        {
            _targetEndLevel = GameObject.FindWithTag("FinishLevel");
        }
    }

    /// <summary>
    /// Only for the owning client with an active character. Joystick 0 uses input magnitude:
    /// running at magnitude 1 gives 1 × 1 × 1.9 = 1.9, walking at 0.5 gives 0.5 × 0.5 × 1.9 =
    /// 0.475. Joystick 1 uses the agent velocity ratio: walking at 3 with agent speed 6 gives 0.5 ×
    /// 3 / 6 = 0.25. Any other joystick value changes nothing.
    /// </summary>
    public void ControlAnimation(int joystick, Vector2 input, float velocytiMagnitude, float agenteSpeed)
    {
        if (charControler.activeChar)
        {
            if (charModel.isOnline && !charModel.photonView.isMine)
                return;

            if (animaChar == null)
                return;

            //walking 
            if (joystick == 0)
            {
                inputDir = input;
                charModel.animationSpeedPercent = ((charModel.running) ? 1f : 0.5f) * inputDir.magnitude * 1.9f;

                animaChar.SetFloat("WalkSpeed", charModel.animationSpeedPercent);
            }
            else if (joystick == 1)
            {
                charModel.animationSpeedPercent = ((charModel.running) ? 1f : 0.5f) * velocytiMagnitude / agenteSpeed;

                animaChar.SetFloat("WalkSpeed", charModel.animationSpeedPercent);
            }
        }
    }

    /// <summary>
    /// Only the owner drives these parameters; without a target, Horizontal is zeroed while
    /// Vertical keeps its last value.
    /// </summary>
    void AimLockAnimation()
    {
        if (charModel.isOnline && !charModel.photonView.isMine)
            return;

        if(charModel.targetedEnemy != null)
        {
            animaChar.SetBool("AimLock", true);
            animaChar.SetFloat("Vertical", velocityVertical);
            animaChar.SetFloat("Horizontal", velocityHorizontal);
        }
        else {
            animaChar.SetBool("AimLock", false);
            animaChar.SetFloat("Horizontal", 0);
        }
    }

    /// <summary>
    /// Restarts the clip for the current weapon index and flags Shooting; remote copies of an
    /// online character skip it.
    /// </summary>
    public void AnimaShoot()
    {
        if (charModel.isOnline && !charModel.photonView.isMine)
            return;

        animaChar.Play(weaponsNameAnimation[whichWeapon]);
        animaChar.SetBool("Shooting", true);
    }

    public void AnimaDamage()
    {
        StartCoroutine(DamageTime());
    }

    /// <summary>
    /// Layer 1 weight 0 removes that layer's influence during the melee; whichMelee goes 0 → 1 on
    /// the first call, then 2, 1, 2 and so on.
    /// </summary>
    void AnimaMeleeStart()
    {
        animaChar.SetLayerWeight(1, 0);

        whichMelee = (whichMelee == 1) ? 2 : 1;
        animaChar.SetInteger("WhichMelee", whichMelee);

        animaChar.SetBool("Melee", true);
    }

    /// <summary>
    /// Online, only the owner plays the death state; offline it always plays.
    /// </summary>
    public void DeathAnima()
    {
        if (!PhotonNetwork.offlineMode && !charModel.photonView.isMine)
            return;

        animaChar.SetLayerWeight(1, 0);
        animaChar.SetBool("Death", true);
    }

    void Respawn()
    {
        StartCoroutine(IERespawn());
    }

    /// <summary>
    /// After 0.2 s, layer 1 is restored to full weight and the death flag is cleared, undoing
    /// DeathAnima.
    /// </summary>
    IEnumerator IERespawn()
    {
        yield return new WaitForSeconds(0.2f);
        animaChar.SetLayerWeight(1, 1);
        animaChar.SetBool("Death", false);
    }

    public void AnimaWin()
    {
        animaChar.SetLayerWeight(1, 0);
        animaChar.SetBool("Finish", true);
        weaponAppearence.SetActive(false);
        aimIK.enabled = false;
    }

    /// <summary>
    /// Skips the hit clip while enemyInMeleeRange is true, which StartMelee sets, so a damage clip
    /// does not override a melee.
    /// </summary>
    IEnumerator DamageTime()
    {
        yield return new WaitForSeconds(0.2f); //tempo para a animação começar atualizar o status sendo toma atack, para poder trocar.

        if (charModel.isOnline && !charModel.photonView.isMine)
            yield break;

        if (!charModel.enemyInMeleeRange)
        {     //Nao toca animationDamage se tiver fazendo melee
            whichDamage = Random.Range(0, damageNameAnimation.Length);
            animaChar.Play(damageNameAnimation[whichDamage]);
        }
    }

    /// <summary>
    /// For 0.3 s it stops the nav agent's path, turns off aim IK and the upper layer, and hides the
    /// gun, then restores all of them.
    /// </summary>
    public IEnumerator IEDash()
    {
        knockbackAction.KnockFrontMelee();

        if (charControler.agent.enabled)
            charControler.agent.ResetPath();

        aimIK.enabled = false;
        animaChar.SetBool("Melee", true);
        animaChar.SetLayerWeight(1, 0);
        weaponAppearence.SetActive(false);

        yield return new WaitForSeconds(0.3f);

        animaChar.SetLayerWeight(1, 1);
        aimIK.enabled = true;
        animaChar.SetBool("Melee", false);
        weaponAppearence.SetActive(true);
    }

    public void OnReloadUI()
    {
        uiReload.SetActive(true);
    }

    public void EndReloadUI()
    {
        uiReload.SetActive(false);
    }

    /// <summary>
    /// Fill is the fraction done, for example progress 0.75 of duration 1.5 gives 0.5; the other
    /// arguments are ignored.
    /// </summary>
    private void ChangeReloadState(float progress, float duration, int magazine, int bullets)
    {
        reloadFeedback.fillAmount =  progress / duration; 
    }

    #region Melee
    /// <summary>
    /// Swaps the gun for the melee model and attaches it to the right-hand pivot with an identity
    /// local transform.
    /// </summary>
    [PunRPC]
    public void StartMelee()
    {
        AnimaMeleeStart();
        weaponAppearence.SetActive(false);
        meleeAppearence.SetActive(true);

        charModel.enemyInMeleeRange = true;

        meleeAppearence.transform.parent = charCustomization.rightHandPivot.transform;
        meleeAppearence.transform.localPosition = new Vector3(0, 0, 0);
        meleeAppearence.transform.localRotation = Quaternion.Euler(0, 0, 0);
        meleeAppearence.transform.localScale = new Vector3(1, 1, 1);

    }

    /// <summary>
    /// Restores layer 1, fires the melee-ended callback, moves the melee model back to the back
    /// pivot and resumes the shoot animation.
    /// </summary>
    [PunRPC]
    public void EndMelee()
    {
        animaChar.SetLayerWeight(1, 1);
        charModel.melee.onMeleeEnded();
        weaponAppearence.SetActive(true);

        meleeAppearence.transform.parent = charCustomization.backMeleePivot.transform;
        meleeAppearence.transform.localPosition = new Vector3(0, 0, 0);
        meleeAppearence.transform.localRotation = Quaternion.Euler(0, 0, 0);
        meleeAppearence.transform.localScale = new Vector3(1, 1, 1);

        AnimaShoot();
    }

    #endregion

    /// <summary>
    /// Maps the weapon's AnimationName to an animation index, 2 for LightGun up to 7 for Bazooka.
    /// </summary>
    void SetUpPrimaryGun()
    {
        switch (charModel.weapon.weaponData.AnimationName)
        {
            case "LightGun":
                weapon1 = 2;
                break;

            case "Shotgun":
                weapon1 = 3;
                break;

            case "Rifle":
                weapon1 = 4;
                break;

            case "SubMachine":
                weapon1 = 5;
                break;

            case "MachineGun":
                weapon1 = 6;
                break;

            case "Bazooka":
                weapon1 = 7;
                break;
        }

        whichWeapon = weapon1;
    }

    /// <summary>
    /// Clears every gun flag first so only one is true, then sets the flag named by AnimationName,
    /// which must exist as an Animator bool.
    /// </summary>
    public void SetAnimaGun()
    {
        animaChar.SetBool("Pistol 1", false);
        animaChar.SetBool("Pistol02", false);

        animaChar.SetBool("Shotgun", false);
        animaChar.SetBool("Rifle", false);
        animaChar.SetBool("SubMachine", false);
        animaChar.SetBool("LightGun", false);
        animaChar.SetBool("MachineGun", false);
        animaChar.SetBool("Bazooka", false);

        animaChar.SetBool(charModel.weapon.weaponData.AnimationName, true);
        AnimaShoot();
    }

    /// <summary>
    /// Turning slot 6 off and then on restarts that effect even if it is already active;
    /// conditionsFX needs at least seven entries.
    /// </summary>
    public void DeathAnimation()
    {
        charModel.conditionsFX[6].SetActive(false);
        charModel.conditionsFX[6].SetActive(true);
    }

    /// <summary>
    /// Online, teamColors[2] and the blue explosion mark the local player's team and teamColors[1]
    /// with red marks others; offline the team is forced to 0 and shown as blue.
    /// </summary>
    public void UpdateTeamColors()
    {
        if (!PhotonNetwork.offlineMode)
        {
            if (PhotonNetwork.player.GetTeam() == charModel.team)
            {
                charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[2];
                charModel.explosionParticle = "FX_ExplosionHeroesAzul";
            }
            else
            {
                charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[1];
                charModel.explosionParticle = "FX_ExplosionHeroesVermelho";
            }
        } else
        {
            charModel.team = 0;
            charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[2];
            charModel.explosionParticle = "FX_ExplosionHeroesAzul";
        }

    }

    [PunRPC]
    public void RPCSetupSkins(string heroID, string skinID)
    {
        StartCoroutine(SetupSkinsRoutine(heroID, skinID));
    }

    /// <summary>
    /// Polls until SetupWeaponAppearance has assigned textureChange, because the buffered RPC can
    /// arrive before the weapon setup.
    /// </summary>
    IEnumerator SetupSkinsRoutine(string heroID, string skinID)
    {
        while (textureChange == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if(!PhotonNetwork.offlineMode)
            charModel.cursor.SetActive(true);

        if (!charModel.isBot)
        {
            var skin = MetaData.Instance.heroesSkin[skinID];
            var hero = MetaData.Instance.heroes[heroID];

            // Paths follow <hero_name>/<skin_name>_Mesh and _Skin; the mesh prefab is only read
            // for its MeshFilter's shared mesh.
            GameObject heroObj = Resources.Load<GameObject>(hero.GetString("hero_name") + "/" + skin.GetString("skin_name") + "_Mesh");
            textureChange.matSkin = Resources.Load<Material>(hero.GetString("hero_name") + "/" + skin.GetString("skin_name") + "_Skin");

            textureChange.currentSkinnedMesh = heroObj.GetComponent<MeshFilter>().sharedMesh;

            SetupAudioSpecial(hero.GetString("hero_name"));

            // Only the owning client updates its HUD special icon.
            if (charModel.photonView.isMine)
                hudManager.iconSpecial.SetIcon(heroID);

        } else
        {
            // Bots pass resource folder names directly instead of MetaData ids; the mesh is loaded
            // again until it is found.
            GameObject heroObj = Resources.Load<GameObject>(heroID + "/" + skinID + "_Mesh");

            while (heroObj == null)
            {
                yield return new WaitForSeconds(0.1f);
                heroObj = Resources.Load<GameObject>(heroID + "/" + skinID + "_Mesh");
            }

            textureChange.matSkin = Resources.Load<Material>(heroID + "/" + skinID + "_Skin");

            textureChange.currentSkinnedMesh = heroObj.GetComponent<MeshFilter>().sharedMesh;
        }
        

        textureChange.SetupSkins();

    }

    public void ChangeBody(string heroName)
    {
        StartCoroutine(InstatiateHero(heroName));
    }

    /// <summary>
    /// Offline it instantiates locally; online the owner spawns a player-owned object for a human
    /// or a scene object for a bot.
    /// </summary>
    private IEnumerator InstatiateHero(string heroName)
    {
        GameObject bodyInstance = null;

        if (PhotonNetwork.offlineMode)
        {
            bodyInstance = Instantiate(Resources.Load(heroName, typeof(GameObject))) as GameObject;
        } else
        {
            if (charModel.photonView.isMine)
            {
                if (!charModel.isBot)
                {
                    bodyInstance = PhotonNetwork.Instantiate(heroName, Vector3.zero, Quaternion.identity, 0);
                }
                else
                {
                    bodyInstance = PhotonNetwork.InstantiateSceneObject(heroName, Vector3.zero, Quaternion.identity, 0, null);
                }
            }
        }

        // Only the spawning side gets a non-null bodyInstance, so on non-owner clients this coroutine
        // never finishes; they get the body through the RPC instead.
        while(bodyInstance == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (!PhotonNetwork.offlineMode)
        {
            // The view id lets every client find the same spawned body among the CharCustomization
            // objects in the scene.
            charModel.photonView.RPC("SetBodyPosition", PhotonTargets.AllBuffered, bodyInstance.GetComponent<PhotonView>().viewID);
        } else
        {
            body = bodyInstance;
            SetBodyPosition();
        }
    }

    [PunRPC] 
    public void SetBodyPosition(int photonViewID = 0)
    {
        if(!PhotonNetwork.offlineMode)
        {
            var allBodiesFound = FindObjectsOfType<CharCustomization>();

            for (int i = 0; i < allBodiesFound.Length; i++)
            {
                if(allBodiesFound[i].GetComponent<PhotonView>() != null)
                    if (allBodiesFound[i].GetComponent<PhotonView>().viewID == photonViewID)
                        body = allBodiesFound[i].gameObject;
            }
        }
        body.transform.parent = transform;
        body.transform.localPosition = Vector3.zero;
        body.transform.localRotation = Quaternion.identity;
        charCustomization = null;

        SetupView();
    }

    /// <summary>
    /// Only editor-serialized buffs with animateIn show their effect slot.
    /// </summary>
    private void ShowBuffSerialized(Buff buff) {
        if(buff.visualResourceType == Buff.VisualResourceType.EditorSerialized && buff.animateIn)
            charModel.conditionsFX[buff.visualSerializedIndexIn].SetActive(true);
    }

    /// <summary>
    /// animateOut turns the slot off and then on again to replay it; otherwise the slot is only
    /// hidden.
    /// </summary>
    private void HideBuffSerialized(Buff buff) {
        if(buff.visualResourceType == Buff.VisualResourceType.EditorSerialized) { 
            if(!buff.animateOut)
                charModel.conditionsFX[buff.visualSerializedIndexIn].SetActive(false);
            else { 
                charModel.conditionsFX[buff.visualSerializedIndexIn].SetActive(false);
                charModel.conditionsFX[buff.visualSerializedIndexIn].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Online, only the owner sends the stealth RPC, and only a non-bot owner plays the grass
    /// sound; unstealth is sent without an ownership check. Offline both apply locally.
    /// </summary>
    public void SetStealth(bool activated)
    {
        if (activated)
        {
            if (!PhotonNetwork.offlineMode)
            {
                if (charModel.photonView.isMine)
                {
                    if (!charModel.isBot)
                    {
                        AudioManager.PlaySFXSource(charModel.aSource, charModel.hiddenGrassAudio);
                    }
                    charModel.photonView.RPC("RPCStealth", PhotonTargets.AllViaServer);
                }
            }
            else
            {
                AudioManager.PlaySFXSource(charModel.aSource, charModel.hiddenGrassAudio);
                RPCStealth();
            }
        }
        else
        {
            if (!PhotonNetwork.offlineMode)
            {
                charModel.photonView.RPC("RPCUnstealth", PhotonTargets.AllViaServer);
            } else
            {
                RPCUnstealth();
            }
        }
    }

    [PunRPC]
    void RPCStealth()
    {

        if (charModel.team == PhotonNetwork.player.GetTeam())
        {

            if (textureChange != null && textureChange.skinnedMesh != null)
            {
                textureChange.meshGun.material = textureChange.matGrass;
                textureChange.skinnedMesh.material = textureChange.matGrass;
            }

            shadow.SetActive(false);
        }
        else
        {
            if (textureChange != null && textureChange.skinnedMesh != null)
            {
                textureChange.skinnedMesh.enabled = false;
            }

            if (weaponAppearence != null)
            {
                weaponAppearence.SetActive(false);
            }

            if (meleeAppearence != null)
            {
                if (shadow != null)
                {
                    charModel.cursor.SetActive(false);
                    meleeAppearence.SetActive(false);
                    shadow.SetActive(false);
                }
            }
        }
    }

    [PunRPC]
    void RPCUnstealth()
    {
        if (textureChange != null && textureChange.skinnedMesh != null)
        {
            textureChange.skinnedMesh.enabled = true;
            textureChange.skinnedMesh.material = textureChange.matSkin;
            textureChange.meshGun.material = textureChange.matGun;
        }

        if (weaponAppearence != null)
        {
            weaponAppearence.SetActive(true);
        }

        if (meleeAppearence != null)
        {
            if (shadow != null)
            {
                charModel.cursor.SetActive(true);
                meleeAppearence.SetActive(true);
                shadow.SetActive(true);
            }
        }
    }
}

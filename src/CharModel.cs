/*
 * Holds a networked character's state and keeps it in step across Photon clients. Setters for
 * nickname, team, coins, damage reduction, owner and skin go through RPCs, or write locally when
 * offline, and the matching RPC methods store the value and fire change callbacks. Online human
 * characters read their nickname and team from the owning PhotonPlayer instead of local fields.
 * Stat modifiers are rebuilt from hero metadata whenever the modifier list changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CharModel : MonoBehaviour
{
	public bool isBot;
	public bool isOnline;
	public bool winner;
	
	public Action<Health, Health> onCharKilled;
	public Action onSpecialChargeTake;
	public Action onCoinChanged;

	private float _specialCharge;

	#region Observable attribts
	/// <summary>
	/// Every assignment, even of an unchanged value, stores the value and then raises
	/// onSpecialChargeTake.
	/// </summary>
	public float specialCharge
	{ 
		get { return _specialCharge;}
		set { _specialCharge = value;
            if (onSpecialChargeTake != null)
                onSpecialChargeTake();
        }
	}
	#endregion

	public float ultimateCooldown;
	public float ultimateCharge;

	[Header("Control Rewired")]
	public int playerId = 0;
	public Rewired.Player player;

	[Header("Status Character")]
	public Health health;

	public float zombieHolding;
	public float moveSpeed;
	public float delayDash;
	public bool moveHero;

	[HideInInspector]
	public string explosionParticle;

	[Header("Buff")]
	public bool immortalChar;

	private CharView _charView;
	public int _team;

	private PhotonPlayer _photonPlayer;

	private bool _isStealth;

	public Buff ultimate;
	public Buff special;
	public BuffControl buffController;

	public Color[] teamColors;

	public GameObject cursor;

	[SerializeField]
	private string _nickName;

	private int _coin;

	public Action<CharModel, Transform> onDetectShoot;

	[HideInInspector]
	public bool canDash;

	#region Observable attribs
	public bool IsStealth
	{
		get { return _isStealth; }
		set { _isStealth = value; }
	}

    #endregion

    [PunRPC]
	void RPCSetStealth(bool value)
	{
		_isStealth = value;
	}

	public string NickName
	{
		get
		{
			// Online human characters take their name from the owning PhotonPlayer, while bots and
			// offline play use the serialized _nickName.
			if (!PhotonNetwork.offlineMode && !isBot)
				return this.photonPlayer.NickName;
			return _nickName;
		}

		set
		{
			// Online with a view, the RPC goes to all clients unbuffered, so clients that join
			// later keep their own _nickName; otherwise the value is stored directly.
			if (photonView != null && !PhotonNetwork.offlineMode)
				photonView.RPC("RPCSetNickname", PhotonTargets.All, value);
			else
				RPCSetNickname(value);
		}
	}

	[PunRPC]
	void RPCSetNickname(string value)
	{
		_nickName = value;
	}

	public float DamageReduction
	{
		get { return health.resistence; }

		set
		{
			// The getter reads health.resistence directly, but the setter reaches it only through
			// a server-relayed buffered RPC, so a local read changes only after the RPC comes
			// back.
			this.photonView.RPC("RPCSetDamageReduction", PhotonTargets.AllBufferedViaServer, value);
		}
	}

	public PhotonPlayer photonPlayer
	{
		get
		{
			// The owner is found lazily by scanning the player list for photonView.owner and then
			// cached; if no match is found it stays null and the scan repeats on the next read.
			if (_photonPlayer == null)
			{
				for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
				{
					if (PhotonNetwork.playerList[i] == photonView.owner)
					{
						_photonPlayer = PhotonNetwork.playerList[i];
					}
				}
			}

			return _photonPlayer;
		}

		set
		{
			// Only the player ID is sent, and each receiver maps it back to its own PhotonPlayer
			// entry in RPCSetPhotonPlayer.
			this.photonView.RPC("RPCSetPhotonPlayer", PhotonTargets.AllBufferedViaServer, value.ID);

		}
	}

	public int Coins
	{
		get
		{
			return this._coin;
		}
		set
		{
			// Coins change only when the server-relayed RPC arrives, including on the sender, so
			// reading Coins right after setting it still gives the old value.
			this.photonView.RPC("RPCSetCoin", PhotonTargets.AllBufferedViaServer, value);
		}
	}

	[PunRPC]
	void RPCSetCoin(int value)
	{
		_coin = value;

	    // This runs on every client that receives the RPC, so listeners update wherever it lands.
	    if(onCoinChanged != null)
	        onCoinChanged();
    }

	public int team
	{
		get
		{
			// Reads the owner's "Team" custom property, which must already hold an int; bots and
			// offline play use _team.
			if (!PhotonNetwork.offlineMode && !isBot)
				return (int)this.photonPlayer.CustomProperties["Team"];
			else
				return _team;
		}
		set
		{
			// Online, AllBuffered runs the RPC locally at once and replays it for clients that
			// join later.
			if (!PhotonNetwork.offlineMode)
				photonView.RPC("RPCSetTeam", PhotonTargets.AllBuffered, value);
			else
				_team = value;
		}
	}

	[PunRPC]
	void RPCSetTeam(int _teamID)
	{
		// Only the owning client writes the team into its own player properties, which is what the
		// online getter reads; bots skip this because their getter uses _team.
		if (photonView.isMine && !isBot)
		{
			var _hashtable = PhotonNetwork.player.CustomProperties;

			_hashtable["Team"] = _teamID;

			PhotonNetwork.player.SetCustomProperties(_hashtable);
		}

		_team = _teamID;

		// Keeps BulletDetect's team in step so that hit filtering uses the new value.
		if (this.GetComponent<BulletDetect>() != null)
		{
			this.GetComponent<BulletDetect>().myTeam = _teamID;
		}
	}

    void Update()
    {
        // Pressing T logs every player together with its team from the PUN team extension.
        if (Input.GetKeyDown(KeyCode.T))
        {
            foreach (var t in PhotonNetwork.playerList)
            {
                print(t + ": " + t.GetTeam());
            }
        }
    }

	public CharView CharView
	{
		get
		{
			// The component is cached once found; while it is missing, each read repeats the
			// lookup and returns null.
			if (_charView == null && this.GetComponent<CharView>() != null)
			{
				_charView = this.GetComponent<CharView>();
				return _charView;
			}

			return _charView;
		}
	}

	private CharControler _charControler;
	public CharControler CharControler
	{
		get
		{
			if (_charControler == null)
			{
				_charControler = this.GetComponent<CharControler>();
				return _charControler;
			}

			return _charControler;
		}
	}

	#region Observable Attribs

	public float charSpeed
	{
		get
		{
			// Running scales base speed by zombieHolding; otherwise weapon Handling acts as a
			// percentage, e.g. moveSpeed 5 with Handling 80 gives 5 × 0.8 = 4.
			if (running)
				return this.moveSpeed * zombieHolding;
			else
				return this.moveSpeed * (weapon.weaponData.Handling / 100f);
		}
	}

	#endregion

	[PunRPC]
	void RPCSetPhotonPlayer(int id)
	{
		// If no listed player has the ID, the cached player is left unchanged.
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if (PhotonNetwork.playerList[i].ID == id)
			{
				_photonPlayer = PhotonNetwork.playerList[i];
			}
		}
	}

	private string _equippedHeroSkin;

	[PunRPC]
	void RPCSetEquippedHeroSkin(string value)
	{
		_equippedHeroSkin = value;
	}

	[PunRPC]
	void RPCSetDamageReduction(float value)
	{
		this.health.resistence = value;
	}

	public string EquippedHeroSkin
	{
		get { return _equippedHeroSkin; }
		set
		{
			// Offline, the value is stored directly; online, only the owning client broadcasts it,
			// so the setter does nothing on other clients' copies.
			if (PhotonNetwork.offlineMode)
				_equippedHeroSkin = value;
			else
			{
				if (photonView.isMine)
					photonView.RPC("RPCSetEquippedHeroSkin", PhotonTargets.AllBuffered, value);
			}
		}
	}

	//************ Control Animation

	public float animationSpeedPercent;
	public bool running;
	public bool enemyInMeleeRange;
	public bool lookEnemy;

	public Weapon weapon;
	public MeleeWeapon melee;

	public Action onStartMelee;
	public Action onStopMelee;
	public Action onStartFiring;
	public Action onStopFiring;
	public Action onRespawn;

	public Action onWeaponChanged;

	public PhotonView photonView;
	public TextureChange textureChange;
	public CharacterHealthBar characterHealthBar;

	[Header("Enemy")]
	public List<WormControl> wormsList;
	public Transform targetedEnemy;

	public PlayerSelect playerSelect;

	//Status FX
	public GameObject[] conditionsFX;

	public AudioSource aSource;
	public AudioClip deathAudio;
	public AudioClip explosionAudio;
	public AudioClip hiddenGrassAudio;
	public AudioClip[] hitAudio;

	List<CharStatsModifiers> charStatsModifiers;
	/// <summary>
	/// Modifiers build up in a list, and each add or remove rebuilds the stats from base instead of
	/// adjusting them step by step.
	/// </summary>
	public void AddStatsModifier(CharStatsModifiers[] modifiers)
	{
		if (charStatsModifiers == null)
			charStatsModifiers = new List<CharStatsModifiers>();

		foreach (var mod in modifiers)
		{
			charStatsModifiers.Add(mod);
		}

		ApplyStatsModifier();
	}

	public void RemoveStatsModifier(CharStatsModifiers[] modifiers)
	{
		foreach (var mod in modifiers)
		{
			charStatsModifiers.Remove(mod);
		}

		ApplyStatsModifier();
	}

	/// <summary>
	/// Stats are reset and then every stored modifier is added on top, e.g. base speed 4 with two
	/// MOVESPEED modifiers of 0.5 gives 5; HEALTH entries call Heal again on each rebuild.
	/// </summary>
	void ApplyStatsModifier()
	{
		//reset stats
		ResetStats();

		//apply
		foreach (var mod in charStatsModifiers)
		{
			switch (mod.charStat)
			{
				case CharStatsModifiers.CharStatsType.HEALTH:
					{
						// Fractional values are floored, so 10.7 adds 10.
						this.health.Heal(Mathf.FloorToInt(mod.valueIncrease));
					}
					break;

				case CharStatsModifiers.CharStatsType.MOVESPEED:
					{
						this.moveSpeed += mod.valueIncrease;
					}
					break;

				case CharStatsModifiers.CharStatsType.RESISTENCE:
					{
						this.health.resistence += mod.valueIncrease;
					}
					break;

				case CharStatsModifiers.CharStatsType.MAX_HEALTH:
					{
						this.health.maxHP += Mathf.FloorToInt(mod.valueIncrease);
					}
					break;
			}
		}
	}

	void ResetStats()
	{
		// Resistance starts from 1 and RESISTENCE modifiers add to it.
		health.resistence = 1;

        // Base speed and max HP come from the metadata of the locally equipped hero.
        moveSpeed = Singleton<MetaData>.Instance.heroes[Singleton<PlayerData>.Instance.equippedHero].GetFloat("speed").Value;
        health.maxHP = Singleton<MetaData>.Instance.heroes[Singleton<PlayerData>.Instance.equippedHero].GetInt("max_hp").Value;
    }

    private void OnDestroy()
    {
        // Human characters detach the CharControler input handlers from their Rewired player so it
        // stops calling into this object, and onRespawn is cleared; bots skip both.
        if (!isBot)
        {
            this.player.RemoveInputEventDelegate(CharControler.OnAimReceived);
            this.player.RemoveInputEventDelegate(CharControler.OnMoveReceived);
            this.player.RemoveInputEventDelegate(CharControler.OnMoveEnded);
            this.player.RemoveInputEventDelegate(CharControler.FireChar);
            this.player.RemoveInputEventDelegate(CharControler.OnFireStopped);

            onRespawn = null;
        }
    }

    /// <summary>
    /// Both parameters are ignored, and the method returns early when there are no clips. Otherwise
    /// it randomizes volume and pitch on the shared source and plays one clip picked from the whole
    /// array, since the int form of Random.Range excludes its upper bound.
    /// </summary>
    public void AudioHit(int vlaor, bool Critical)
    {
        if (hitAudio == null || hitAudio.Length == 0)
        {
            return;
        }

        aSource.volume = UnityEngine.Random.Range(0.8f, 1.2f);
        aSource.pitch = UnityEngine.Random.Range(0.4f, 1.2f);

        var clip = hitAudio[UnityEngine.Random.Range(0, hitAudio.Length)];

        AudioManager.PlaySFXSource(aSource, clip, 1f);
    }
}

/*
 * Runs one online match from matchmaking to results. Awake resets MatchFSM and shows a searching
 * state. Start spawns the local hero through Photon and zeroes its Kills and StageDeath
 * properties, and CheckPlayerCount waits until enough CharModel objects exist, with the master
 * client topping up with bots. The master then broadcasts the countdown, the spawn placement and a
 * buffered STARTED state, and MatchFSM.OnMatchStarted drives the timer and the roster list. While
 * waiting, every join, bot or disconnect rebuilds the formation screen on each client, and
 * RPCSetupWinner ends the match once per client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static DataModels;
using Ez.Pooly;
using GameSparks.Core;
using I2.Loc;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerMatch : PunBehaviour
{
	public string modeName;
	public SmoothFollow cameraSmoothFollow;
	public CharModel charModel;
	public List<CharModel> charModelsList;

	private MultiplayerUI multiplayerUI;

	/// <summary>
	/// Target number of characters, humans and bots together, that must exist before the match
	/// starts; it also sizes the formation and results slots.
	/// </summary>
	public int playersCountToFind;

	/// <summary>
	/// Copied from the Photon room in Awake; the bot loop reads the room's limit directly instead.
	/// </summary>
	public int maxPlayers;

	/// <summary>
	/// Seeded into MatchFSM.gameTime in Start and counted down once per second by MatchTimer when
	/// isTimed is set.
	/// </summary>
	public int matchDuration = 20; // in seconds

	public bool isTeamGame = true;
	public bool isTimed = true;

	public GameObject playerGO;
	private PhotonView photonView;
	/// <summary>
	/// Set after the first placement so RPCSetSetupPlayerPosition puts the local hero at its team
	/// spawn only once.
	/// </summary>
	private bool spawned;
	private SpawnHandler spawnHandler;
	/// <summary>
	/// Invoked by RPCChangeTime on each client when the synced time reaches zero or below and the
	/// match has not ended.
	/// </summary>
	public Action onTimeout;

	private TeamFormationScreen teamFormationScreen;
	private ResultsScreen resultsScreen;

	/// <summary>
	/// Team number received in RPCSetupWinner; used to flag winners and handed to the results
	/// screen.
	/// </summary>
	private int winnerID;

	/// <summary>
	/// Called with true by RPCSetSetupPlayerPosition whenever respawnOnDeath is off, in place of a
	/// respawn.
	/// </summary>
	public Action<bool> onDeathOver;
	public bool respawnOnDeath = true;
	/// <summary>
	/// When set, the local hero is placed exactly on its team's spawn point; otherwise it gets a
	/// small integer offset.
	/// </summary>
	public bool isSplitSpawn;

	public MultiplayerBotHandler multiplayerBotHandler;

	private StartUI startUI;

	/// <summary>
	/// Guards RPCSetupWinner so the result UI and analytics run once per client even if the
	/// buffered RPC is handled more than once.
	/// </summary>
	private bool hasEnded;

	/// <summary>
	/// Order matters: MatchFSM is reset and its player map replaced before any hero is instantiated
	/// in Start, and RefreshPlayer is subscribed here so the roster fills when the match starts.
	/// </summary>
	private void Awake()
	{
		Application.runInBackground = true;

		startUI = FindObjectOfType<StartUI>();

		teamFormationScreen = FindObjectOfType<TeamFormationScreen>();
		resultsScreen = FindObjectOfType<ResultsScreen>();

		maxPlayers = PhotonNetwork.room.MaxPlayers;

		multiplayerUI = FindObjectOfType<MultiplayerUI>();

		multiplayerBotHandler = FindObjectOfType<MultiplayerBotHandler>();

		MatchFSM.Reset();

		MatchFSM.players = new Dictionary<PhotonPlayer, CharModel>();

		// Without an authenticated GameSparks session the Loading scene is requested; the rest of
		// Awake still runs because there is no return.
		if (!GS.Authenticated) SceneManager.LoadScene("Loading");

		spawnHandler = FindObjectOfType<SpawnHandler>();
		photonView = gameObject.GetPhotonView();

		multiplayerUI.searchingPanel.SetActive(true);

		// Starts the ten-second watchdog in FailSearh, which returns to the Loading scene if a
		// modal popup is still open by then.
		StartCoroutine(FailSearh());

		Modals.ShowLoading("encontrandoJogador");

		MatchFSM.OnMatchStarted += RefreshPlayer;
		teamFormationScreen.playerEnter = Instantiate(Resources.Load("Sounds/sound_enterMultiplayer", typeof(AudioClip))) as AudioClip;
	}

	/// <summary>
	/// The team is cleared to 0 first; after 0.1 s the hero is spawned and its Kills and StageDeath
	/// properties are zeroed, so later reads such as the int cast in RPCSetupWinner find a value.
	/// </summary>
	private IEnumerator Start()
	{
		PhotonNetwork.player.SetTeam(0);

		yield return new WaitForSeconds(0.1f);

		MatchFSM.gameTime = matchDuration;

		CreatePlayerObject();

		// Both keys are added or overwritten, so a value already present is reset to zero rather
		// than kept.
		ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.player.CustomProperties;

		if (hash.ContainsKey("Kills"))
		{
			hash["Kills"] = 0;
		}
		else
		{
			hash.Add("Kills", 0);
		}

		if (hash.ContainsKey("StageDeath"))
		{
			hash["StageDeath"] = 0;
		}
		else
		{
			hash.Add("StageDeath", 0);
		}

		PhotonNetwork.player.SetCustomProperties(hash);

		// CreatePlayerObject returns without spawning when enough characters already exist, which
		// leaves charModel null; this loop waits until it is assigned before the player-count
		// watch and the HUD start.
		while (charModel == null)
		{
			yield return new WaitForSeconds(0.1f);
		}

		StartCoroutine(CheckPlayerCount());
		SetupUI(charModel);
	}

	IEnumerator FailSearh()
	{
		yield return new WaitForSecondsRealtime(10f);
		if (Singleton<Modals>.Instance.isPopupOpen)
		{
			SceneManager.LoadScene("Loading");
		}
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		Debug.Log("PLAYER JOINED " + player.NickName + " " + PhotonNetwork.playerList.Length + "/" + playersCountToFind);
		// Only the master closes the room, and only when the human count equals the target
		// exactly, so no more players can join the filled match.
		if (PhotonNetwork.isMasterClient)
		{
			if (PhotonNetwork.playerList.Length == playersCountToFind)
			{
				PhotonNetwork.room.IsOpen = false;
				Debug.Log("ROOM CLOSED");
			}
		}
	}


	/// <summary>
	/// Rebuilds the waiting screen on a disconnect; the shown number is target minus humans minus
	/// bots, e.g. target 4 with 2 humans and 1 bot shows 1.
	/// </summary>
	void OnPhotonPlayerDisconnected()
	{
		if (isTeamGame)
		{
			RefreshTeamFormationUI(ScriptLocalization.Get("waiting") + " " + (playersCountToFind - PhotonNetwork.playerList.Length - multiplayerBotHandler.bots.Length).ToString() + " " + ScriptLocalization.Get("players") + "...");
		}
		else
		{
			RefreshSingleTeamFormation(ScriptLocalization.Get("waiting") + " " + (playersCountToFind - PhotonNetwork.playerList.Length - multiplayerBotHandler.bots.Length).ToString() + " " + ScriptLocalization.Get("players") + "...");
		}
	}

	/// <summary>
	/// Spawns either a bot through MultiplayerBotHandler or the local networked hero, gives it a
	/// team and informs the room. The CharModel scan runs before spawning, so chars excludes the
	/// new character; if that count already meets playersCountToFind, nothing is created.
	/// </summary>
	public void CreatePlayerObject(bool isBot = false)
	{
		CharModel[] chars = FindObjectsOfType<CharModel>();
		int playerCount = chars.Length;

		if (playerCount >= playersCountToFind)
		{
			return;
		}

		CharModel playerModel = null;

		if (isBot)
		{
			var botObj = multiplayerBotHandler.CreateBot();
			playerModel = botObj.GetComponent<CharModel>();
		}
		else
		{
			playerGO = PhotonNetwork.Instantiate(
				"Hero",
				spawnHandler.teamSpawns[0].position,
				Quaternion.identity,
				0);
			charModel = playerGO.GetComponent<CharModel>();
			// photonPlayer is filled in only online and only for the view this client owns.
			if (PhotonNetwork.offlineMode == false && charModel.photonView.isMine)
			{
				charModel.photonPlayer = PhotonNetwork.player;
			}
			playerModel = charModel;
		}


		// Balances teams from the pre-spawn counts: with two on team 1 and one on team 2 the
		// newcomer joins team 2, and ties go to team 1.
		if (isTeamGame)
		{
			int team1 = 0;
			int team2 = 0;
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i].team == 1)
				{
					team1 += 1;
				}
				else if (chars[i].team == 2)
				{
					team2 += 1;
				}
			}

			if (team1 > team2)
			{
				playerModel.team = 2;
			}
			else
			{
				playerModel.team = 1;
			}
		}
		else
		{
			// Solo modes rescan after spawning so the new hero is counted, giving each character
			// its own team number; with two existing characters the hero gets team 3, which later
			// indexes spawnHandler.teamSpawns.
			chars = FindObjectsOfType<CharModel>();
			playerModel.team = chars.Length;
		}

		if (!isBot)
		{
			// Humans publish their team as a Photon team and ask every client, through the server,
			// to rebuild the roster; bots are moved to a spawn here and only trigger a formation
			// refresh.
			PhotonNetwork.player.SetTeam(playerModel.team);
			photonView.RPC("RPCSetupMultiplayerPlayers", PhotonTargets.AllViaServer);
		} else
		{
			var botControl = playerModel.GetComponent<BotControl>();
			botControl.spawnHandler = spawnHandler;
			botControl.SetToSpawnPosition();
			photonView.RPC("RPCRefreshFormation", PhotonTargets.All);
		}
	}

	[PunRPC]
	void RPCRefreshFormation()
	{
		StartCoroutine(RefreshFormationWithDelay());
	}

	/// <summary>
	/// Waits 0.2 s before rebuilding the waiting screen, then shows the same waiting text as a
	/// disconnect.
	/// </summary>
	IEnumerator RefreshFormationWithDelay()
	{
		yield return new WaitForSeconds(0.2f);
		if (isTeamGame)
		{
			RefreshTeamFormationUI(ScriptLocalization.Get("waiting") + " " + (playersCountToFind - PhotonNetwork.playerList.Length - multiplayerBotHandler.bots.Length).ToString() + " " + ScriptLocalization.Get("players") + "...");
		}
		else
		{
			RefreshSingleTeamFormation(ScriptLocalization.Get("waiting") + " " + (playersCountToFind - PhotonNetwork.playerList.Length - multiplayerBotHandler.bots.Length).ToString() + " " + ScriptLocalization.Get("players") + "...");
		}
	}

	/// <summary>
	/// Runs on every client when a human's hero is created. The branch compares humans alone
	/// against the target, while the shown number also subtracts bots; once humans alone reach the
	/// target, the start text is shown.
	/// </summary>
	[PunRPC]
	void RPCSetupMultiplayerPlayers()
	{
		MatchFSM.SetupMultiplayerPlayer();
		multiplayerBotHandler.RefreshBots();

		if (playersCountToFind - PhotonNetwork.playerList.Length > 0)
		{
			if (isTeamGame)
			{
				RefreshTeamFormationUI(ScriptLocalization.Get("waiting") + " " + (playersCountToFind - PhotonNetwork.playerList.Length - multiplayerBotHandler.bots.Length).ToString() + " " + ScriptLocalization.Get("players") + "...");
			} else
			{
				RefreshSingleTeamFormation(ScriptLocalization.Get("waiting") + " " + (playersCountToFind - PhotonNetwork.playerList.Length - multiplayerBotHandler.bots.Length).ToString() + " " + ScriptLocalization.Get("players") + "...");
			}
		}
		else
		{
			if (isTeamGame)
			{
				RefreshTeamFormationUI(ScriptLocalization.Get("startMatch"));
			} else
			{
				RefreshSingleTeamFormation(ScriptLocalization.Get("startMatch"));
			}
		}
	}

	/// <summary>
	/// Uses the charModel field rather than the model argument. StartMatchTimer is subscribed here,
	/// after the hero exists, so the timer starts when MatchFSM raises OnMatchStarted.
	/// </summary>
	void SetupUI(CharModel model)
	{
		var hudManager = FindObjectOfType<HudManager>();

		hudManager.SetupHud(charModel);
		cameraSmoothFollow.SetTarget(charModel.gameObject.transform);
		cameraSmoothFollow.gameObject.GetComponent<ClearSight>().enabled = true;
		MatchFSM.OnMatchStarted += StartMatchTimer;

		multiplayerUI.SetupEvents(charModel);
	}

	/// <summary>
	/// Runs on every client, but only the master adds bots and starts the match. The master first
	/// waits 1 s plus 9 to 13 s, because integer Random.Range excludes 14, to give humans time to
	/// join; then it loops until the CharModel count reaches the target.
	/// </summary>
	IEnumerator CheckPlayerCount()
	{

		yield return new WaitForSeconds(1f);

		if (PhotonNetwork.isMasterClient)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(9, 14));
		}

		while (FindObjectsOfType<CharModel>().Length < playersCountToFind)
		{
			// Bots are added only while the room is open and below its Photon limit; on each pass
			// Random.Range(0, 11) must exceed 7.5, about a 32% chance, to add one.
			if (PhotonNetwork.isMasterClient && PhotonNetwork.room.PlayerCount < PhotonNetwork.room.MaxPlayers && PhotonNetwork.room.IsOpen)
			{
				if (playersCountToFind > 3)
				{
					if (UnityEngine.Random.Range(0.0f, 11f) > (7.5f))
					{
						// C1 in the room properties is written before the bot is made; a new key
						// holds 1 plus the human count, an existing one bots plus 1 plus humans.
						var room = PhotonNetwork.room.CustomProperties;
						if (room.ContainsKey("C1"))
						{
							room["C1"] = multiplayerBotHandler.bots.Length + 1 + PhotonNetwork.room.PlayerCount;
						}
						else
						{
							room.Add("C1", 1 + PhotonNetwork.room.PlayerCount);
						}
						PhotonNetwork.room.SetCustomProperties(room);
						CreatePlayerObject(true);
					}
				}
				else 
				{
					Debug.Log("Searching Bot.." + UnityEngine.Random.Range(0.0f, 11f) + 7.5f);
					if (UnityEngine.Random.Range(0.0f, 11f) > (7.5f))
					{
						var room = PhotonNetwork.room.CustomProperties;
						if (room.ContainsKey("C1"))
						{
							room["C1"] = multiplayerBotHandler.bots.Length + 1 + PhotonNetwork.room.PlayerCount;
						}
						else
						{
							room.Add("C1", 1 + PhotonNetwork.room.PlayerCount);
						}
						PhotonNetwork.room.SetCustomProperties(room);
						CreatePlayerObject(true);
					}
				}
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(1, 2));
		}

		// all characters spawned
		yield return new WaitForSeconds(1);

		// Master-only start sequence: countdown on all clients, room closed and hidden from
		// matchmaking, initial placement, then after 6 real seconds a buffered STARTED, so clients
		// that handle it later still reach that state.
		if (PhotonNetwork.isMasterClient)
		{
			photonView.RPC("RPCStartCountdown", PhotonTargets.AllViaServer);

			PhotonNetwork.room.IsOpen = false;
			PhotonNetwork.room.IsVisible = false;

			photonView.RPC("RPCSetSetupPlayerPosition", PhotonTargets.All, false);
			// wait for countdown
			yield return new WaitForSecondsRealtime(6);
			photonView.RPC("SetState", PhotonTargets.AllBufferedViaServer, (int)MatchState.STARTED);
		}
	}

	/// <summary>
	/// The state travels as an int and is cast back to MatchState before MatchFSM receives it.
	/// </summary>
	[PunRPC]
	void SetState(int state)
	{
		Debug.Log("RPC STATE " + (MatchState)state);
		MatchFSM.ChangeState((MatchState)state);
	}

	[PunRPC]
	void RPCStartCountdown()
	{
		StartCoroutine(StartCountdownRoutine());
	}

	/// <summary>
	/// Waits one real second, then swaps the search panel for the start countdown.
	/// </summary>
	IEnumerator StartCountdownRoutine()
	{
		yield return new WaitForSecondsRealtime(1f);

		multiplayerUI.DisableSearchPanel();
		startUI.StartCountdown();
	}

	/// <summary>
	/// Each client moves only its own playerGO. The first call puts it at its team spawn at height
	/// 0.8; later calls with isRespawn move it to a random spawn when respawns are on. When
	/// respawns are off, each call reports the death as over through onDeathOver instead.
	/// </summary>
	[PunRPC]
	void RPCSetSetupPlayerPosition(bool isRespawn = false)
	{
		Vector3 position = new Vector3();

		if (!spawned)
		{
			var team = charModel.team;

			if (isSplitSpawn)
			{
				// Split spawn needs a spawn entry for the team number; otherwise an error is
				// logged and position stays the zero vector.
				if (spawnHandler.teamSpawns.Length > team)
				{
					position = new Vector3(
						spawnHandler.teamSpawns[team].position.x,
						0.8f,
						spawnHandler.teamSpawns[team].position.z
				   );
				}
				else
				{
					Debug.LogError("ALGUM JOGADOR ENTROU COM O ID MAIOR DO QUE A QUANTIDADE DE SPAWN");
				}
			}
			else
			{
				// Offsets x and z by an integer Random.Range(-1, 1), which yields -1 or 0.
				position = new Vector3(
						spawnHandler.teamSpawns[team].position.x + UnityEngine.Random.Range(-1, 1),
						0.8f,
						spawnHandler.teamSpawns[team].position.z + UnityEngine.Random.Range(-1, 1)
				   );
			}
			playerGO.GetComponent<CharControler>().ChangePosition(position);
			spawned = true;
		}

		if (respawnOnDeath)
		{
			if (isRespawn)
			{
				var spawn = spawnHandler.GetRandomSpawn();
				playerGO.GetComponent<CharControler>().ChangePosition(spawn.position);
			}
		} else
		{
			if (onDeathOver != null)
			{
				onDeathOver(true);
			}
		}
	}

	/// <summary>
	/// A local call, not an RPC: repositions this client's hero and fires onRespawn for a locally
	/// owned human.
	/// </summary>
	public void RespawnPlayer()
	{
		RPCSetSetupPlayerPosition(true);

		if (charModel.photonView.isMine)
		{
			if (respawnOnDeath)
			{
				if (charModel.isBot == false)
					charModel.onRespawn();
			}
		}
	}

	/// <summary>
	/// Ignored once MatchFSM is ENDED. The result goes out as a buffered RPC so every client sees
	/// it; achievement checks run only on the caller and only for the 1x1 and 2x2 names passed in,
	/// which shadow the modeName field.
	/// </summary>
	public void SetupWinner(int _team, int _winExp, int _winGold, string modeName)
	{
		Debug.Log("SETUP WINNER: " + _team + " " + MatchFSM.state);
		if (MatchFSM.state == MatchState.ENDED) return;
		photonView.RPC("RPCSetupWinner", PhotonTargets.AllBufferedViaServer, _team, _winExp, _winGold);
		if(modeName == "1x1")
		{
			Debug.Log(modeName);
			GameServicesCheck.CheckWin1x1Achievement();
		}
		if(modeName == "2x2")
		{
			Debug.Log(modeName);
			GameServicesCheck.CheckWin2x2Achievement();
		}
	}

	/// <summary>
	/// Shows victory with the given gold and EXP if the winning team is the local hero's, otherwise
	/// defeat with zero gold and MetaData's defeatEXP; only a win reports this player's Kills
	/// property with the match result.
	/// </summary>
	[PunRPC]
	void RPCSetupWinner(int _team, int _winEXP, int _winGold)
	{
		if (hasEnded) return;

		hasEnded = true;

		if (_team == charModel.team)
		{
			multiplayerUI.StartVictory(_winGold, _winEXP);
			SaveAnalytics("MATCH_VICTORY");
			int kills = (int)PhotonNetwork.player.CustomProperties["Kills"];
			DataModels.MatchData.SendMatchResult(kills);
		}
		else
		{
			multiplayerUI.StartDefeat(0, Singleton<MetaData>.Instance.defeatEXP);
			SaveAnalytics("MATCH_DEFEAT");
		}

		winnerID = _team;

		// RefreshPlayer is unsubscribed so the roster stays fixed; winners are flagged, and each
		// bot's AI, movement and active nav agent are stopped before the state becomes ENDED.
		MatchFSM.OnMatchStarted -= RefreshPlayer;

		for (int i = 0; i < charModelsList.Count; i++)
		{
			if (charModelsList[i].team == winnerID)
			{
				charModelsList[i].winner = true;
			}

			if (charModelsList[i].isBot)
			{
				charModelsList[i].GetComponent<BotControl>().onAI = false;
				charModelsList[i].GetComponent<BotControl>().onMove = false;
				if (charModelsList[i].GetComponent<CharControler>().agent.isActiveAndEnabled)
					charModelsList[i].GetComponent<CharControler>().agent.isStopped = true;
			}
		}

		MatchFSM.ChangeState(MatchState.ENDED);
		GameServicesCheck.SendAllScores();
	}

	private void StartMatchTimer()
	{
		if (isTimed)
		{
			StartCoroutine(MatchTimer());
		}
	}

	/// <summary>
	/// Only the master sends the next value, gameTime minus one, each real second, and every client
	/// applies it in RPCChangeTime. With 20 s the master sends 19, 18 and so on, onTimeout first
	/// fires at 0, and each client's loop exits once its synced gameTime is below zero.
	/// </summary>
	IEnumerator MatchTimer()
	{
		Debug.Log("STARTING TIMER");
		while (MatchFSM.gameTime >= 0)
		{
			if (PhotonNetwork.isMasterClient)
			{
				int timer = MatchFSM.gameTime - 1;
				photonView.RPC("RPCChangeTime", PhotonTargets.AllViaServer, timer);
			}

			yield return new WaitForSecondsRealtime(1f);
		}
	}

	[PunRPC]
	void RPCChangeTime(int time)
	{
		// Ticks that arrive after the match has ended are dropped.
		if (MatchFSM.state == MatchState.ENDED) return;

		if (time <= 0 && onTimeout != null)
		{
			onTimeout();
		}
		MatchFSM.SetGameTime(time);
	}

	/// <summary>
	/// Adds each CharModel in the scene that is not yet in charModelsList, so repeated calls add no
	/// duplicates; RPCSetupWinner walks this list to flag winners and stop bots.
	/// </summary>
	private void RefreshPlayer()
	{
		CharModel[] newPlayers = FindObjectsOfType<CharModel>();
		for (int i = 0; i < newPlayers.Length; i++)
		{
			if (!(charModelsList.Contains(newPlayers[i]))){
				charModelsList.Add(newPlayers[i]);
			}
		}
	}

	/// <summary>
	/// Skipped once the match has started or ended. Characters fill slots from the last found to
	/// the first; any beyond playersCountToFind find no free slot and are left out, and empty slots
	/// get the waiting label, an empty skin and a waiting flag.
	/// </summary>
	void RefreshSingleTeamFormation(string feedbackText)
	{
		if (MatchFSM.state == MatchState.STARTED || MatchFSM.state == MatchState.ENDED) return;
		Debug.Log("Refreshing team formation");
		multiplayerBotHandler.RefreshBots();

		var names = new string[playersCountToFind];
		var heroSkins = new string[playersCountToFind];
		var waiting = new bool[playersCountToFind];

		var playerAll = FindObjectsOfType<CharModel>();

		for (int i = playerAll.Length - 1; i >= 0; i--)
		{
			for (int j = 0; j < names.Length; j++)
			{
				if (names[j] == null)
				{
					names[j] = playerAll[i].NickName;
					heroSkins[j] = playerAll[i].EquippedHeroSkin;
					break;
				}
			}
		}
		for (int j = 0; j < names.Length; j++)
		{
			if (names[j] == null)
			{
				names[j] = ScriptLocalization.Get("waiting") + "...";
				waiting[j] = true;
				heroSkins[j] = string.Empty;
			}
		}

		if (isTeamGame)
		{
			teamFormationScreen.SetFormationScreen(names, new string[0], modeName, feedbackText, playersCountToFind, heroSkins, new string[0],waiting,waiting);
		}
		else
		{
			teamFormationScreen.SetSoloFormationScreen(names, modeName, feedbackText, heroSkins, waiting);
		}

		if (Singleton<Modals>.Instance.onLoadEnded != null)
		{
			Singleton<Modals>.Instance.onLoadEnded.Invoke();
		}
	}

	/// <summary>
	/// Team A is the local player's Photon team and team B everyone else, each limited to half the
	/// target; with a target of 4 each side shows two slots and a third member is not listed.
	/// Unfilled slots become waiting placeholders.
	/// </summary>
	void RefreshTeamFormationUI(string feedbackText)
	{
		if (MatchFSM.state == MatchState.STARTED || MatchFSM.state == MatchState.ENDED) return;

		var teamAOnline = new string[playersCountToFind / 2];
		var teamBOnline = new string[playersCountToFind / 2];
		var teamAOnlineSkins = new string[playersCountToFind / 2];
		var teamBOnlineSkins = new string[playersCountToFind / 2];
		int teamAIndex = 0;
		int teamBIndex = 0;

		var waitingA = new bool[playersCountToFind];
		var waitingB = new bool[playersCountToFind];

		CharModel[] playerAll = FindObjectsOfType<CharModel>();

		for (int i = playerAll.Length - 1; i >= 0; i--)
		{
			if (playerAll[i].team == PhotonNetwork.player.GetTeam())
			{
				if (teamAIndex < teamAOnline.Length && teamAOnline[teamAIndex] == null)
				{
					teamAOnline[teamAIndex] = playerAll[i].NickName;
					teamAOnlineSkins[teamAIndex] = playerAll[i].EquippedHeroSkin;
					teamAIndex++;
				}
			}
			else if (teamBIndex < teamBOnline.Length && teamBOnline[teamBIndex] == null)
			{
				teamBOnline[teamBIndex] = playerAll[i].NickName;
				teamBOnlineSkins[teamBIndex] = playerAll[i].EquippedHeroSkin;
				teamBIndex++;
			}
		}
		for (int i = 0; i < teamAOnline.Length; i++)
		{
			if (teamAOnline[i] == null)
			{
				teamAOnline[i] = ScriptLocalization.Get("waiting") + "...";
				waitingA[i] = true;
				teamAOnlineSkins[i] = string.Empty;
			}
		}
		for (int i = 0; i < teamBOnline.Length; i++)
		{
			if (teamBOnline[i] == null)
			{
				teamBOnline[i] = ScriptLocalization.Get("waiting") + "...";
				waitingB[i] = true;
				teamBOnlineSkins[i] = string.Empty;
			}
		}
		teamFormationScreen.SetFormationScreen(teamAOnline, teamBOnline, modeName, feedbackText, playersCountToFind, teamAOnlineSkins, teamBOnlineSkins, waitingA, waitingB);

		if (Singleton<Modals>.Instance.onLoadEnded != null)
		{
			Singleton<Modals>.Instance.onLoadEnded.Invoke();
		}
	}

	/// <summary>
	/// Splits characters by the local player's team: team A is the local side, team B the rest, and
	/// winnerID tells the screen which side won. Kills come from BotControl.killCount for bots and
	/// from the Kills custom property for humans, with playersCountToFind / 2 slots per side.
	/// </summary>
	public void ShowResultsScreen()
	{
		var teamAOnline = new string[playersCountToFind / 2];
		var teamBOnline = new string[playersCountToFind / 2];
		var teamAOnlineSkins = new string[playersCountToFind / 2];
		var teamBOnlineSkins = new string[playersCountToFind / 2];
		int[] teamAOnlineKills = new int[playersCountToFind / 2];
		int[] teamBOnlineKills = new int[playersCountToFind / 2];

		int teamAIndex = 0;
		int teamBIndex = 0;

		var winnerTeam = PhotonNetwork.player.GetTeam();

		CharModel[] playerAll = FindObjectsOfType<CharModel>();

		for (int i = 0; i < playerAll.Length; i++)
		{
			if (playerAll[i].team == winnerTeam)
			{
				// A
				teamAOnline[teamAIndex] = playerAll[i].NickName;
				teamAOnlineSkins[teamAIndex] = playerAll[i].EquippedHeroSkin;

				if (playerAll[i].isBot)
				{
					teamAOnlineKills[teamAIndex] = playerAll[i].GetComponent<BotControl>().killCount;
				}
				else
				{
					teamAOnlineKills[teamAIndex] = (int)playerAll[i].photonPlayer.CustomProperties["Kills"];
				}
				teamAIndex++;
			}
			else
			{
				// B
				teamBOnline[teamBIndex] = playerAll[i].NickName;
				teamBOnlineSkins[teamBIndex] = playerAll[i].EquippedHeroSkin;

				if (playerAll[i].isBot)
				{
					teamBOnlineKills[teamBIndex] = playerAll[i].GetComponent<BotControl>().killCount;
				}
				else
				{
					teamBOnlineKills[teamBIndex] = (int)playerAll[i].photonPlayer.CustomProperties["Kills"];
				}
				teamBIndex++;
			}
		}

		MatchFSM.OnMatchStarted -= RefreshPlayer;

		resultsScreen.SetResultsFormationScreen(teamAOnline, teamBOnline, modeName, playersCountToFind, teamAOnlineSkins, teamBOnlineSkins, teamAOnlineKills, teamBOnlineKills, winnerID);
	}

	/// <summary>
	/// Tags the event with names looked up in MetaData: the hero's weapon by its weapon id, and the
	/// equipped weapon skin and hero from PlayerData.
	/// </summary>
	void SaveAnalytics(string eventName)
	{
		Dictionary<string, string> properties = new Dictionary<string, string>();
		properties.Add("WEAPON", Singleton<MetaData>.Instance.weapons[charModel.weapon.weaponData.id].GetString("weapon_name"));
		properties.Add("WEAPON_SKIN", Singleton<MetaData>.Instance.weaponSkin[Singleton<PlayerData>.Instance.equippedWeaponSkin].GetString("skin_name"));
		properties.Add("CHARACTER", Singleton<MetaData>.Instance.heroes[Singleton<PlayerData>.Instance.equippedHero].GetString("hero_name"));
		Singleton<Analytics>.Instance.RegisterEvent(eventName, properties);
	}

	/// <summary>
	/// Bots are created only from the master's CheckPlayerCount loop, so their views are handed to
	/// the new master when the role moves.
	/// </summary>
	public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		for (int i = 0; i < multiplayerBotHandler.bots.Length; i++)
		{
			multiplayerBotHandler.bots[i].photonView.TransferOwnership(newMasterClient);
		}
	}
}

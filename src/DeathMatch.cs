/*
 * Runs a team kill-count match over Photon. Once the match starts, it hooks the kill and death
 * events of the local player and every bot. Each kill or stage death becomes a buffered RPC, and
 * every client handles that RPC by rebuilding the team scores from all players' custom properties
 * and the bots' counters. The rebuilt scores drive the kill counter UI and the win check against
 * killToEnd, while a timeout picks the higher score or a draw. Winners go to
 * MultiplayerMatch.SetupWinner with rewards read from MetaData, and the shared match events live
 * in the static MatchFSM.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Api;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class DeathMatch : Photon.PunBehaviour
{
    public enum DMType
    {
        x1, x2
    }

    public DMType type;

    public MultiplayerUI ui;

    private PhotonView photonView;
    private MultiplayerMatch multiplayerMatch;
    /// <summary>
    /// Kills per team number, with keys 0, 1 and 2. It is rebuilt from scratch on every RPCAddKill,
    /// so it never keeps increments of its own between calls.
    /// </summary>
    public Dictionary<int, int> teamKills;
    public int killToEnd;
    public bool isFreeForAll;

	private System.Action onKill;
    int rewardEXP;
    int goldReward;
    int defeatEXP;
    int[] neutralKill = new int[2];

    private void Awake()
    {
        // Assigning null drops every handler subscribed to the static event before this Awake, so
        // only this component's handler and those added afterwards (StartMatch in Start, for one)
        // run when the match starts.
        MatchFSM.OnMatchStarted = null;
        MatchFSM.OnMatchStarted += OnPhotonPlayerDisconnected;
    }

    void OnDestroy()
    {
        // Clears the shared static events outright rather than unsubscribing, which also removes
        // handlers that other components added, such as GasCloud.StartGas.
        MatchFSM.OnMatchStarted = null;
        MatchFSM.OnMatchEnded = null;
        MatchFSM.onGameTimeCount = null;
    }

    /// <summary>
    /// Runs as a match-start handler. On the master client with the match in STARTED, it counts
    /// players and bots per team and, if one side has nobody, declares the other side the winner.
    /// Players on any team other than 1 count toward team 2, while bots on neither team 1 nor 2 are
    /// not counted.
    /// </summary>
    private void OnPhotonPlayerDisconnected()
    {
        Debug.Log("PLAYER LEFT CHECK");
        if (PhotonNetwork.isMasterClient && MatchFSM.state == MatchState.STARTED)
        {
            int team1Count = 0;
            int team2Count = 0;

            //Player
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if (PhotonNetwork.playerList[i].GetTeam() == 1)
                {
                    team1Count++;
                }
                else
                {
                    team2Count++;
                }
            }

            //Bots
            var bots = multiplayerMatch.multiplayerBotHandler.bots;
            for (int i = 0; i < bots.Length; i++)
            {
                if (bots[i].charModel.team == 1)
                {
                    team1Count++;
                }
                else if (bots[i].charModel.team == 2)
                {
                    team2Count++;
                }
            }

            // If both counts are zero, team 2 wins because team 1's emptiness is checked first.
            // The EXP passed is the mode's reward plus defeatEXP.
            if (team1Count == 0)
            {
                if (type == DMType.x1)
                {
                    multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
                }
                else
                {
                    multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
                }
            }
            else if (team2Count == 0)
            {
                if (type == DMType.x1)
                {
                    multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
                }
                else
                {
                    multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
                }
            }
        }
    }

    /// <summary>
    /// Subscribes to the timeout and match-start events first, then waits 0.1 seconds before
    /// caching the PhotonView, seeding teamKills and building the kill counter. These fields stay
    /// null until the wait ends.
    /// </summary>
    IEnumerator Start()
    {
        multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
        multiplayerMatch.onTimeout += OnTimeout;

		MatchFSM.OnMatchStarted += StartMatch;
        yield return new WaitForSeconds(0.1f);

        photonView = gameObject.GetPhotonView();

        teamKills = new Dictionary<int, int>();
        teamKills.Add(0, 0);
        teamKills.Add(1, 0);
        teamKills.Add(2, 0);

        SetupKillCounter();

        // Caches the mode's rewards for OnTimeout; the other win paths read MetaData directly.
        switch (type)
        {
            case DMType.x1:
                rewardEXP = Singleton<MetaData>.Instance.EXPReward1v1;
                goldReward = Singleton<MetaData>.Instance.goldReward1v1;
                break;
            case DMType.x2:
                rewardEXP = Singleton<MetaData>.Instance.EXPReward2v2;
                goldReward = Singleton<MetaData>.Instance.goldReward2v2;
                break;
        }
        defeatEXP = Singleton<MetaData>.Instance.defeatEXP;
    }

    void SetupKillCounter()
    {
        var t1KillFeedbacks = new List<Image>();
        var t2KillFeedbacks = new List<Image>();

        // Creates killToEnd feedback images in each team's grid, so a killToEnd of zero or less
        // leaves both arrays empty.
        for (int i = 0; i < killToEnd; i++)
        {
            var killFeed1 = Instantiate(ui.killFeedbackPrefab, ui.killFeedbackT1Grid.transform);
            t1KillFeedbacks.Add(killFeed1.GetComponent<Image>());

            var killFeed2 = Instantiate(ui.killFeedbackPrefab, ui.killFeedbackT2Grid.transform);
            t2KillFeedbacks.Add(killFeed2.GetComponent<Image>());
        }

        ui.t1KillFeedbacks = t1KillFeedbacks.ToArray();
        ui.t2KillFeedbacks = t2KillFeedbacks.ToArray();
    }

    [PunRPC]
    void RPCAddKill(string killerName, string killedName, bool isBot)
    {
        // Recomputes every team's score from totals instead of adding one kill, so replays of the
        // buffered RPC arrive at the same values.
        teamKills = new Dictionary<int, int>();
        teamKills.Add(0, 0);
        teamKills.Add(1, 0);
        teamKills.Add(2, 0);
        
        // A player's Kills go to their own team and their StageDeath goes to the opposing side:
        // team 1's to team 2, any other team's to team 1. Example: a team 1 player with 3 kills
        // and a team 2 player with 1 stage death give teamKills[1] = 4. Keys 0 to 2 are
        // pre-seeded, so the first branch only runs for other team numbers, where it sets rather
        // than adds.
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            int playerTeam = (int)PhotonNetwork.playerList[i].CustomProperties["Team"];

            if (!teamKills.ContainsKey(playerTeam))
            {
                teamKills.Add(playerTeam, (int)PhotonNetwork.playerList[i].CustomProperties["Kills"]);

                if (playerTeam == 1)
                {
                    teamKills[2] += ((int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"]);
                }
                else
                {
                    teamKills[1] += ((int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"]);
                }
            }
            else
            {
                teamKills[playerTeam] += (int)PhotonNetwork.playerList[i].CustomProperties["Kills"];
                if (playerTeam == 1)
                {
                    teamKills[2] += ((int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"]);
                }
                else
                {
                    teamKills[1] += ((int)PhotonNetwork.playerList[i].CustomProperties["StageDeath"]);
                }
            }
        }

        // Bots are folded in the same way, using killCount and stageDeath from their BotControl.
        for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
        {
            var bot = multiplayerMatch.multiplayerBotHandler.bots[i];

            if (!teamKills.ContainsKey(bot.charModel.team))
            {
                teamKills.Add(bot.charModel.team, bot.killCount);

                if (bot.charModel.team == 1)
                {
                    teamKills[2] += bot.stageDeath;
                }
                else
                {
                    teamKills[1] += bot.stageDeath;
                }
            }
            else
            {
                teamKills[bot.charModel.team] += bot.killCount;
                if (bot.charModel.team == 1)
                {
                    teamKills[2] += bot.stageDeath;
                }
                else
                {
                    teamKills[1] += bot.stageDeath;
                }
            }
        }

        UpdateUI(killerName, killedName);

        // Team 1 is checked first, so if both teams reach killToEnd in the same rebuild, team 1
        // wins.
        if (teamKills[1] >= killToEnd)
        {
            if (type == DMType.x1)
            {
                multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
            }
            else
            {
                multiplayerMatch.SetupWinner(1, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
            }
        }
        else if (teamKills[2] >= killToEnd)
        {
            if (type == DMType.x1)
            {
                multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward1v1 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward1v1, "1x1");
            }
            else
            {
                multiplayerMatch.SetupWinner(2, Singleton<MetaData>.Instance.EXPReward2v2 + Singleton<MetaData>.Instance.defeatEXP, Singleton<MetaData>.Instance.goldReward2v2, "2x2");
            }
        }
    }

    public void AddKill(Health killedChar, Health killer)
    {
        // Ignores kills after the match has ended, so scores stop changing.
        if (MatchFSM.state == MatchState.ENDED)
            return;

        CharModel model = killer.GetComponent<CharModel>();
        // A character credited with its own death counts as a stage death: the killer name becomes
        // "Stage" and no kill is added.
        if (killedChar == killer)
        {
            AddStageDeath(killedChar);
            photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, new object[] { "Stage", model.NickName, false });
            return;
        }

        // Non-bot killers are treated as the local player: the kill is written to
        // PhotonNetwork.player's Kills property, which RPCAddKill reads on every client.
        if (!model.isBot)
        {
            //Player Def
            int kills = (int)PhotonNetwork.player.CustomProperties["Kills"];
            kills++;

            var hashTable = PhotonNetwork.player.CustomProperties;
            hashTable["Kills"] = kills;
            PhotonNetwork.player.SetCustomProperties(hashTable);
        }
        else
        {
            BotControl botCtrl = killer.GetComponent<BotControl>();
            botCtrl.killCount++;
        }

        // AllBuffered stores the call on the server, so clients joining later replay it and
        // rebuild the same scores.
        photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, new object[] { model.NickName,
                                                                                killedChar.GetComponent<CharModel>().NickName,
                                                                                killer.GetComponent<CharModel>().isBot
        });
    }

    void AddStageDeath(Health killedChar)
    {
        if (MatchFSM.state == MatchState.ENDED)
            return;

        CharModel model = killedChar.GetComponent<CharModel>();

        // Mirrors the split in AddKill: human deaths go to the local player's StageDeath property,
        // and bot deaths go to the bot's counter.
        if (!model.isBot)
        {
            //Player Def
            int stageDeath = (int)PhotonNetwork.player.CustomProperties["StageDeath"];
            stageDeath++;

            var hashTable = PhotonNetwork.player.CustomProperties;
            hashTable["StageDeath"] = stageDeath;
            PhotonNetwork.player.SetCustomProperties(hashTable);
        }
        else
        {
            BotControl botCtrl = model.GetComponent<BotControl>();
            botCtrl.stageDeath++;
        }
    }

    void UpdateUI(string killer, string killed)
    {
        // The last argument marks whether the local character made the kill.
        if (multiplayerMatch.charModel.NickName == killer)
            ui.AddKill(killer, killed, true);
        else
            ui.AddKill(killer, killed, false);

        if (isFreeForAll)
        {

        }
        else
        {
            if (teamKills.ContainsKey(1) && teamKills.ContainsKey(2))
            {
                // The first value is the kills the local team still needs, the second the other
                // team's. Example: killToEnd 5, teamKills[1] 3 and teamKills[2] 1 give (2, 4) for
                // a local team 1 and (4, 2) for a local team 2.
                if (MatchFSM.localPlayer.team == 1)
                {
                    ui.SetKillText(killToEnd - teamKills[MatchFSM.localPlayer.team], killToEnd - teamKills[2]);
                }
                else
                {
                    ui.SetKillText(killToEnd - teamKills[MatchFSM.localPlayer.team], killToEnd - teamKills[1]);
                }
            }
        }

        ui.SetBottomText(killer + " matou " + killed);
    }
                
	void StartMatch()
	{
		StartCoroutine (StartMatchRoutine());
	}

	/// <summary>
	/// Waits 0.1 seconds, then builds MatchFSM's player map and subscribes AddKill and the death
	/// handlers on the local player and every bot.
	/// </summary>
	IEnumerator StartMatchRoutine()
	{
		yield return new WaitForSeconds(0.1f);
		MatchFSM.SetupMultiplayerPlayer();
		MatchFSM.localPlayer.onCharKilled += AddKill;

        ui.SetKillText(5, 5);

        MatchFSM.localPlayer.health.onDeathHealth += PlayerDead;

        // Passes the negated defeatEXP to ConsumeCurrency for the FAME currency when the match
        // begins.
        Singleton<CurrencyManager>.Instance.ConsumeCurrency(defeatEXP * (-1), CurrencyType.FAME);

        for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
        {
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.onCharKilled += AddKill;
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.health.onDeathHealth += BotDead;
        }
    }

    /// <summary>
    /// A death with no killer that is not flagged as staged is recorded as a stage death and
    /// broadcast with "Stage" as the killer; other deaths are not handled here.
    /// </summary>
    void PlayerDead(Health killedChar, CharModel killerModel, bool isStaged)
    {
        if (killerModel == null && !isStaged)
        {
            AddStageDeath(killedChar);
            photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, new object[] { "Stage",
                                                                                killedChar.GetComponent<CharModel>().NickName,
                                                                                false
            });
        }
    }

    /// <summary>
    /// Same rule as PlayerDead, applied to bots.
    /// </summary>
    void BotDead(Health killedChar, CharModel killerModel, bool isStaged)
    {
        if(killerModel == null && !isStaged)
        {
            AddStageDeath(killedChar);

            photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, new object[] { "Stage", 
                                                                                killedChar.GetComponent<CharModel>().NickName,
                                                                                false
            });
        }
    }

	void OnTimeout()
	{
        Debug.Log("TIMEOUT CHECKING KILL");
        // Equal scores give winner 0, a draw; otherwise the higher team wins. Every outcome passes
        // the same EXP and gold.
        if (teamKills[1] == teamKills[2])
        {
            multiplayerMatch.SetupWinner(0, rewardEXP + defeatEXP, goldReward, type == DMType.x1 ? "1x1" : "2x2");
        }
        else if (teamKills[2] > teamKills[1])
        {
            multiplayerMatch.SetupWinner(2, rewardEXP + defeatEXP, goldReward, type == DMType.x1 ? "1x1" : "2x2");
        }
        else if (teamKills[1] > teamKills[2])
        {
            multiplayerMatch.SetupWinner(1, rewardEXP + defeatEXP, goldReward, type == DMType.x1 ? "1x1" : "2x2");
        }
    }
}

/*
 * Runs a last-one-standing match over Photon. It subscribes to MatchFSM's start event, and on
 * start it hooks the local player's and every bot's death and kill events. Each death or departure
 * is broadcast as a buffered RPC that every client applies to its own remaining-player count, and
 * when that count reaches one the client runs the win routine. The local player's own death runs
 * the loss routine instead, and the gameOver flag lets only the first of the two proceed. Kills
 * are tallied in the local player's "Kills" custom property, which both reward routines read to
 * add 10 experience per kill.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

public class BattleRoyale : Photon.PunBehaviour
{
    public MultiplayerUI ui;
    private PhotonView photonView;
    private MultiplayerMatch multiplayerMatch;
    private SoundScene soundScene;
    private System.Action onKill;
    /// <summary>
    /// Remaining participants as this client sees them: it starts at the match's maxPlayers and
    /// drops by one per RPCAddKill.
    /// </summary>
    private int playerCount;
    /// <summary>
    /// 1 on a win; on a loss, the remaining count when the loss routine reads it, used both as a
    /// zero-based reward index and, plus one, as the shown position.
    /// </summary>
    private int placement;
    private RoyaleResults resultsScreen;

    private GasCloud gasCloud;

    private bool gameOver;
    // Players (by ID) whose own death was counted, so their leaving is not counted again.
    private System.Collections.Generic.HashSet<int> eliminated = new System.Collections.Generic.HashSet<int>();
    private void Awake()
    {
        // MatchFSM's events are static and outlive this object, so they are cleared here before
        // Start subscribes, and again in OnDestroy.
        MatchFSM.OnMatchStarted = null;
    }

    private void OnDestroy()
    {
        MatchFSM.OnMatchStarted = null;
        MatchFSM.OnMatchEnded = null;
        MatchFSM.onGameTimeCount = null;
    }

    private IEnumerator Start()
    {
        soundScene = FindObjectOfType<SoundScene>();
        ui = FindObjectOfType<MultiplayerUI>();
        multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
        resultsScreen = FindObjectOfType<RoyaleResults>();

        gasCloud = FindObjectOfType<GasCloud>();

        MatchFSM.OnMatchStarted += StartMatch;

        // StartMatch is subscribed before this wait, while photonView and playerCount are set only
        // after it.
        yield return new WaitForSeconds(0.1f);
        photonView = gameObject.GetPhotonView();
        playerCount = multiplayerMatch.maxPlayers;
        UpdateUI();
    }

    /// <summary>
    /// Subscribed to onCharKilled of the local player and of every bot; it does nothing once the
    /// match state is ENDED, and otherwise highlights the kill-feed entry only when the killer is
    /// the local, human player.
    /// </summary>
    public void AddKill(Health killedChar, Health killer)
    {
        if (MatchFSM.state == MatchState.ENDED)
        {
            return;
        }
        CharModel killerModel = killer.GetComponent<CharModel>();
        if (killerModel.photonView.isMine && !killerModel.isBot)
        {
            ui.AddKill(killerModel.NickName, killedChar.GetComponent<CharModel>().NickName, true);
        }
        else
        {
            ui.AddKill(killerModel.NickName, killedChar.GetComponent<CharModel>().NickName, false);
        }
        // A bot killer only bumps its own counter; otherwise the kill is read, incremented and
        // written back into PhotonNetwork.player's "Kills" property so it syncs to the room; the
        // cast relies on LoadingScreen.Connect having set the key to 0.
        if (killer.GetComponent<CharModel>().isBot)
        {
            BotControl bot = killer.GetComponent<BotControl>();
            bot.killCount++;
        }
        else
        {
            int playerScore = (int)(PhotonNetwork.player.CustomProperties["Kills"]);
            playerScore = playerScore + 1;
            ExitGames.Client.Photon.Hashtable properties = PhotonNetwork.player.CustomProperties;
            properties["Kills"] = playerScore;
            PhotonNetwork.player.SetCustomProperties(properties);
        }

        Debug.Log("ADDING KILL: " + killerModel.NickName + " " + killedChar.name);
    }

    private void PlayerDead()
    {
        
        // Runs on the dying local client; AllBuffered makes every client, including late joiners
        // replaying the buffer, decrement its count once.
        photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, "PLAYER DEAD");
    }

    private void BotDead()
    {
        // Every client hooks every bot, so only the master sends, or a bot death would be counted
        // once per client.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, "BOT DEAD");
        }
    }

    [PunRPC]
    private void RPCAddKill(string reason, PhotonMessageInfo info)
    {
        // A "PLAYER DEAD" RPC is sent by the dying player itself, so its sender ID marks who is
        // already counted when that player later disconnects.
        if (reason == "PLAYER DEAD") eliminated.Add(info.sender.ID);
        playerCount--;
        UpdateUI();

        Debug.Log("ADDING KILL");

        // Example with 4 players: three RPCs take the count 4→3→2→1, and each client still in the
        // match calls WinnerGameOver; a client that already lost has gameOver set and stops there.
        if (playerCount == 1)
        {
            WinnerGameOver();
        }
    }

    private void UpdateUI()
    {
        ui.SetCornerText("Jogadores Restantes: " + playerCount);
    }

    private void StartMatch()
    {
        gasCloud.StartGas();
        MatchFSM.SetupMultiplayerPlayer();
        // LoseMatch is attached before PlayerDead, so the loss routine starts first, but it reads
        // playerCount only after its one-second wait.
        MatchFSM.localPlayer.health.onDeath += LoseMatch;
        MatchFSM.localPlayer.health.onDeath += PlayerDead;
        MatchFSM.localPlayer.onCharKilled += AddKill;

        Singleton<CurrencyManager>.Instance.ConsumeCurrency(Singleton<MetaData>.Instance.defeatEXP * -1, CurrencyType.FAME);

        for (int i = 0; i < multiplayerMatch.multiplayerBotHandler.bots.Length; i++)
        {
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.onCharKilled += AddKill;
            multiplayerMatch.multiplayerBotHandler.bots[i].charModel.health.onDeath += BotDead;
        }
    }

    void OnDisable()
    {
        MatchFSM.localPlayer.onCharKilled -= AddKill;
    }
    /// <summary>
    /// Whichever of this and LoseMatch runs first sets gameOver and starts its routine; the other
    /// then returns at once.
    /// </summary>
    private void WinnerGameOver()
    {
        if(gameOver)
        {
            return;
        }

        gameOver = true;
        StartCoroutine(WinMatchRoutine());
        GameServicesCheck.SendAllScores();
    }

    private void LoseMatch()
    {
        if (gameOver)
        {
            return;
        }
        gameOver = true;
        StartCoroutine(LoseMatchRoutine());
    }

    private IEnumerator WinMatchRoutine()
    {
        AudioManager.PlaySFX(soundScene.victorySound, 1);
        yield return new WaitForSeconds(1f);

        placement = 1;
        int killScore = (int)(PhotonNetwork.player.CustomProperties["Kills"]);
        int killValor = 0;

        GameServicesCheck.CheckWinBattleRoyaleAchievement();

        // Ten experience per kill: 3 kills give killValor 30.
        for (var i = 0; i < killScore; i++)
        {
            killValor += 10;
        }

        DataModels.MatchData.SendMatchResult(killScore);
        ui.victoryPanel.SetActive(true);
        yield return new WaitForSeconds(3f);

        resultsScreen.SetResults(multiplayerMatch.modeName + " VITÓRIA");
        // Index 0 of the reward lists is the first-place reward.
        resultsScreen.SetupReward(Singleton<MetaData>.Instance.goldRewardBR[0], Singleton<MetaData>.Instance.EXPRewardBR[0] + killValor);
        // Moves the local character to a fixed point far off the usual coordinates while the
        // results screen shows.
        MatchFSM.localPlayer.CharControler.ChangePosition(new Vector3(0, -1000, 1000));
        yield return new WaitForSeconds(1f);

        Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.EXPRewardBR[0] + killValor, CurrencyType.FAME);
        Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.goldRewardBR[0], CurrencyType.COIN);
        GameServicesCheck.SendAllScores();

    }

    private IEnumerator LoseMatchRoutine()
    {
        AudioManager.PlaySFX(soundScene.defeatSound, 1);
        yield return new WaitForSeconds(1f);

        // Example: with 5 left including this player, the own-death RPC (run locally at once by
        // PUN) brings the count to 4, so placement is 4, the screen shows position 5 and index 4
        // picks the reward; deaths counted during the wait lower it further.
        placement = playerCount;
        Debug.Log("Placement: " + placement + " " + Singleton<MetaData>.Instance.EXPRewardBR.Count);
        int rewardEXP = 0;
        int rewardGold = 0;

        int killScore = (int)(PhotonNetwork.player.CustomProperties["Kills"]);
        int killValor = 0;

        for (var i = 0; i < killScore; i++)
        {
            killValor += 10;
        }

        ui.defeatPanel.SetActive(true);

        yield return new WaitForSeconds(3f);

        resultsScreen.SetResults(multiplayerMatch.modeName + ScriptLocalization.Get("position") + ": " + (placement + 1));

        Debug.Log(rewardEXP);
        yield return new WaitForSeconds(1f);

        // A placement past the end of the list gets only defeatEXP plus kills and no gold, so
        // rewardGold stays 0.
        if (placement < Singleton<MetaData>.Instance.EXPRewardBR.Count)
        {
            Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.EXPRewardBR[placement] + killValor, CurrencyType.FAME);
            Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.goldRewardBR[placement], CurrencyType.COIN);
            // The shown experience includes defeatEXP, which this branch does not grant alongside
            // the placement reward.
            rewardEXP = Singleton<MetaData>.Instance.EXPRewardBR[placement] + Singleton<MetaData>.Instance.defeatEXP + killValor;
            rewardGold = Singleton<MetaData>.Instance.goldRewardBR[placement];
        }
        else
        {
            Singleton<CurrencyManager>.Instance.GrantCurrency(Singleton<MetaData>.Instance.defeatEXP + killValor, CurrencyType.FAME);
            rewardEXP = Singleton<MetaData>.Instance.defeatEXP + killValor;
        }
        resultsScreen.SetupReward(rewardGold, rewardEXP);
        GameServicesCheck.SendAllScores();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Only the master counts departures, since the buffered RPC reaches everyone. A player whose
        // death was counted is not counted again; a dead master still counts until one is left.
        if (PhotonNetwork.isMasterClient)
        {
            // Departures outside a started match leave the count alone.
            if (MatchFSM.state == MatchState.STARTED)
            {
                if (playerCount <= 1 || eliminated.Contains(otherPlayer.ID))
                {
                    return;
                }
                photonView.RPC("RPCAddKill", PhotonTargets.AllBuffered, "PLAYER LEFT");
            }
        }
    }
}

/*
 * Plays online matches end to end in the stepped engine. Each test boots, taps through the main
 * menu's online mode selection into a match scene and advances Host by frames or seconds. It then
 * checks scene objects, Photon room state and the GameSparks requests recorded in GSBackend.Sent.
 * MatchTest adds lookups for the match object, the bot characters and granted currency, plus the
 * entry sequence itself. Every test starts from the reset that GameTest's constructor performs,
 * and GameTest's Dispose fails it if the game threw anything. Calls follow a fixed order:
 * EnterMatch, then RunUntilStarted, then the actions under test.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>Tests that play an online match picked from the main menu's online mode selection.</summary>
public abstract class MatchTest : LevelTest
{
    /// <summary>
    /// Looked up again on every access with FindObjectOfType, so it yields null while no match
    /// object exists in the scene.
    /// </summary>
    protected static MultiplayerMatch Flow { get { return Find<MultiplayerMatch>(); } }
    /// <summary>The amounts of GRANT_CURRENCY sent for that currency.</summary>
    protected static long[] Granted(CurrencyType currency)
    {
        // The currency's ID on the request is its enum value plus one, so an enum value of 0
        // matches ID 1. Convert.ToInt64 accepts the attribute whether it was stored as int or
        // long. Amounts come back in send order, and the array is empty when nothing was granted.
        return GameSparks.Core.GSBackend.Sent.Where(r => r.EventKey == "GRANT_CURRENCY" && System.Convert.ToInt64(r.Attributes["ID"]) == (int)currency + 1)
            .Select(r => System.Convert.ToInt64(r.Attributes["AMOUNT"])).ToArray();
    }

    /// <summary>
    /// The bots' CharModels, in whatever order FindObjectsOfType returns them, so tests that need a
    /// particular bot pick it by team or with Single. A destroyed bot no longer appears.
    /// </summary>
    protected static CharModel[] Bots { get { return Object.FindObjectsOfType<BotControl>().Select(b => b.charModel).ToArray(); } }

    /// <summary>Boots, opens the online modes, taps the mode's match button and waits for the match to start.</summary>
    protected static void EnterMatch(string scene, bool untilStarted = true)
    {
        // Boot asserts that the main menu is the scene reached.
        Boot();
        Click("MainMenu/Online");
        // The scene name is used both as the button's name under OnlineModeSelect and as the scene
        // expected to become active.
        Click("OnlineModeSelect/" + scene);
        Assert.True(Host.RunUntil(() => ActiveScene == scene, 5), "the match scene did not load");
        // With untilStarted false the caller gets the room before the countdown ends, in time to
        // watch bots fill it or to join a remote player.
        if (untilStarted)
            Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.STARTED, 90), "the match did not start");
    }
}

/// <summary>
/// Each test enters its own match, and one test enters two in turn.
/// </summary>
public class MatchTests : MatchTest
{
    [Fact]
    public void AJoinedRoomFillsWithBotsFormsTeamsCountsDownAndStarts()
    {
        // The match is entered without waiting for the start, so the filling of the room and the
        // lineup screen can be watched.
        EnterMatch("Match_2x2", false);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(4, Flow.maxPlayers);
        // Many players are in the game's other rooms; only this room's own count decides the bots.
        PhotonNetwork.playersInOtherRooms = 20;
        var lineup = Find<TeamFormationScreen>();
        // Three bots fill the four-player room beside the hero, whatever count was set for the
        // other rooms.
        Assert.True(Host.RunUntil(() => Bots.Length == 3, 60), "the room was not filled with bots");
        Host.RunSeconds(0.5f);
        Assert.Equal("2x2", lineup.modeName.text);
        var names = lineup.playersNameT1.Concat(lineup.playersNameT2).Select(n => n.text).ToArray();
        // The hero's name is in one of team 1's first two slots, and every character's NickName
        // appears somewhere in the lineup.
        Assert.Contains("Survivor", lineup.playersNameT1.Take(2).Select(n => n.text));
        Assert.All(Object.FindObjectsOfType<CharModel>(), c => Assert.Contains(c.NickName, names));

        Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.STARTED, 15), "the match did not start");
        // Once the match has started the room is neither open nor visible, so no one else can find
        // or join it.
        Assert.False(PhotonNetwork.room.IsOpen || PhotonNetwork.room.IsVisible);
        RunUntilStarted();
        Assert.Equal("Ready", Find<StartUI>().spriteImage.sprite.name);
        var spawns = Find<SpawnHandler>().teamSpawns;
        foreach (var team in new[] { 1, 2 })
        {
            var members = Object.FindObjectsOfType<CharModel>().Where(c => c.team == team).ToArray();
            Assert.Equal(2, members.Length);
            // teamSpawns is indexed by team number 1 and 2, and each member must stand within 2
            // units of its team's spawn.
            Assert.All(members, c => Assert.InRange(Vector3.Distance(c.transform.position, spawns[team].position), 0, 2));
        }
        Assert.Equal(1, PhotonNetwork.player.GetTeam());

        // Each bot patrols off with its team mate in view, and no one is its target.
        Host.RunSeconds(1);
        // After a second no character, hero or bot, has a targeted enemy.
        Assert.All(Object.FindObjectsOfType<CharModel>(), c => Assert.Null(c.targetedEnemy));
    }

    /// <summary>The hero's hit kills the character; the bots come back after their respawn.</summary>
    static void Kill(CharModel target)
    {
        // Waits up to 10 seconds for full health and an active character, so a target that has
        // just respawned can be killed again. The damage equals the current hp and is credited to
        // Hero, so the kill counts for him; three frames let the death be processed.
        Assert.True(Host.RunUntil(() => target.health.hp == target.health.maxHP && target.CharControler.activeChar, 10), "not back");
        target.health.Damage(target.health.hp, false, Hero);
        Host.RunFrames(3);
    }

    [Fact]
    public void TheHerosKillsAreCountedFedAndWinTheDeathmatchAtItsTargetWithItsRewards()
    {
        EnterMatch("Match_1x1");
        RunUntilStarted();
        var bot = Bots.Single();
        int coins = CurrencyManager.Instance.Coin;
        // Four kills leave the ultimate uncharged and the match running; the fifth kill below
        // reaches the deathmatch target.
        for (int i = 0; i < 4; i++) Kill(bot);
        var ultimate = Find<SpecialUI>().buttonUltimate;
        Assert.False(ultimate.interactable);
        var feed = Object.FindObjectsOfType<KillFeedback>().Last();
        Assert.Equal(new[] { "Survivor", bot.NickName }, new[] { feed.killerText.text, feed.killedText.text });
        // The bottom line of the game panel names the killer first and the victim last.
        Assert.Equal("Survivor matou " + bot.NickName, Shown("HUD/MatchHud/GamePanel/Bottom"));
        Assert.Equal(4, (int)PhotonNetwork.player.CustomProperties["Kills"]);
        Assert.Equal(MatchState.STARTED, MatchFSM.state);

        Kill(bot);
        Assert.True(ultimate.interactable);
        Host.RunFrames(5);
        // Five frames after the fifth kill the match has ended with the hero's victory.
        Assert.Equal(MatchState.ENDED, MatchFSM.state);
        Assert.NotNull(GameObject.Find("HUD/MatchHud/Victory"));
        Assert.Contains("MATCH_RESULT", Keys("LogEventRequest"));
        Host.RunSeconds(5);
        Assert.NotNull(GameObject.Find("Results/Panel/WinnerOwn"));
        // The results screen adds 50 coins to the count taken before the first kill, and exactly
        // one FAME grant of 40 is sent.
        Assert.Equal(coins + 50, CurrencyManager.Instance.Coin);
        Assert.Equal(new long[] { 40 }, Granted(CurrencyType.FAME));
    }

    [Fact]
    public void AHeroKilledByHisOwnHandGivesTheOtherTeamAPoint()
    {
        EnterMatch("Match_1x1");
        RunUntilStarted();
        // The hero is both victim and attacker, so the feed credits the stage rather than a
        // player.
        Hero.health.Damage(Hero.health.hp, false, Hero);
        Host.RunFrames(3);
        Assert.Equal("Stage matou Survivor", Shown("HUD/MatchHud/GamePanel/Bottom"));
        var ui = Find<MultiplayerUI>();
        // Counts the marked sprites in each team's kill-feedback row, team 1 first and team 2
        // second.
        Assert.Equal(new[] { 5, 4 }, new[] { ui.t1KillFeedbacks, ui.t2KillFeedbacks }.Select(marks => marks.Count(m => m.sprite == ui.killFeedbackMarked)));
    }

    [Fact]
    public void OnTimeoutTheTeamWithMoreKillsWinsTheTwoOnTwoAndItsAchievement()
    {
        EnterMatch("Match_2x2");
        RunUntilStarted();
        // A single kill of a team-2 bot gives the hero's team the lead that decides the result at
        // timeout.
        Kill(Bots.First(b => b.team == 2));
        Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.ENDED, 65), "no timeout");
        // The clock reads zero when the timeout ends the match, and the wait allows up to 65
        // seconds for it.
        Assert.Equal(0, MatchFSM.gameTime);
        Host.RunSeconds(5);
        Assert.NotNull(GameObject.Find("HUD/MatchHud/Victory"));
        Assert.Equal(new long[] { 50 }, Granted(CurrencyType.FAME));
        Assert.Equal(new long[] { 70 }, Granted(CurrencyType.COIN));
        // The win is also recorded as the 2x2 achievement on the Play Games platform.
        Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.Achievements.ContainsKey("achievement_win_2x2"));
    }

    [Fact]
    public void InTheBattleRoyaleTheGasStartsEliminationsCountAndTheLastOneStandingWins()
    {
        EnterMatch("Match_BattleRoyale");
        RunUntilStarted();
        // Every cloud animator of the gas is already in its GasParticle state once the match has
        // started.
        Assert.All(Find<GasCloud>().cloudAnimators, a => Assert.Equal("GasParticle", a.currentState));
        // Killing every bot leaves the hero alone, so the corner shows one player remaining and
        // the results count three kills.
        foreach (var bot in Bots) Kill(bot);
        Assert.Equal("Jogadores Restantes: 1", Shown("HUD/MatchHud/GamePanel/Corner"));
        Host.RunSeconds(5);
        Assert.Equal("Battle Royale VITÓRIA", Shown("RoyaleResults/Panel/Match"));
        Assert.Equal("3", Shown("RoyaleResults/Panel/Kills"));
        // Closing the results panel reveals the reward amounts, which match the FAME and COIN
        // grants sent.
        Click("RoyaleResults/Panel/Close");
        Assert.Equal(new[] { "130", "200" }, new[] { Shown("RoyaleResults/Rewards/EXP"), Shown("RoyaleResults/Rewards/Gold") });
        Assert.Equal(new long[] { 130 }, Granted(CurrencyType.FAME));
        Assert.Equal(new long[] { 200 }, Granted(CurrencyType.COIN));
        // Exactly one MATCH_RESULT is sent, and it is tagged with the battle royale match type.
        Assert.Equal("BattleRoyale", GameSparks.Core.GSBackend.Sent.Single(r => r.EventKey == "MATCH_RESULT").Attributes["matchType"]);
    }

    [Fact]
    public void AnEliminatedPlayerIsRewardedByPlacement()
    {
        EnterMatch("Match_BattleRoyale");
        RunUntilStarted();
        Kill(Bots[0]);
        // One bot is dead and another kills the hero, so he is eliminated with two others still
        // counted, placing him third.
        Hero.health.Damage(Hero.health.hp, false, Bots[1]);
        Host.RunSeconds(6);
        Assert.NotNull(GameObject.Find("HUD/MatchHud/Defeat"));
        Assert.Equal("Battle Royale" + "position: 3", Shown("RoyaleResults/Panel/Match"));
        Assert.Equal(new long[] { 50 }, Granted(CurrencyType.FAME));
        Assert.Equal(new long[] { 80 }, Granted(CurrencyType.COIN));
        // An eliminated player receives placement rewards of 50 FAME and 80 COIN, but no
        // MATCH_RESULT is sent for him.
        Assert.DoesNotContain("MATCH_RESULT", Keys("LogEventRequest"));
    }

    [Fact]
    public void ADeadHostStillCountsAPlayerWhoLeavesTheBattleRoyale()
    {
        EnterMatch("Match_BattleRoyale", false);
        // The remote player joins before the match starts, so he counts among the royale's
        // players.
        var rival = PhotonNetwork.JoinRemotePlayer("Rival");
        Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.STARTED, 90), "the match did not start");
        RunUntilStarted();
        Hero.health.Damage(Hero.health.hp, false, Bots[0]);
        Host.RunFrames(3);
        // The dead hero still sees three players remaining, and the rival's departure lowers the
        // count to two.
        Assert.Equal("Jogadores Restantes: 3", Shown("HUD/MatchHud/GamePanel/Corner"));
        PhotonNetwork.LeaveRemotePlayer(rival);
        Host.RunFrames(3);
        Assert.Equal("Jogadores Restantes: 2", Shown("HUD/MatchHud/GamePanel/Corner"));
    }

    [Fact]
    public void ZombiesAreSpawnedOnlineByTheirSpawnersAndComeForTheHero()
    {
        EnterMatch("Match_BattleRoyale");
        // Both funcs query the scene again on every call, so they reflect spawns and removals as
        // they happen.
        System.Func<StateControlEnemy[]> zombies = () => Object.FindObjectsOfType<StateControlEnemy>();
        System.Func<string, bool> came = kind => zombies().Any(z => z.enemyStats.name == kind);
        Host.RunSeconds(2);
        // Two seconds into the match there are five zombies, and a sixth arrives by the time the
        // clock reads 174.
        Assert.Equal(5, zombies().Length);
        // The three kept alive come in their spawner's turn: plain, slow, plain.
        Assert.Equal(1, zombies().Count(z => z.enemyStats.name == "ZombieSlow"));
        Assert.True(Host.RunUntil(() => MatchFSM.gameTime == 174, 10));
        Assert.Equal(6, zombies().Length);
        // A spawned zombie sees the hero put beside it, comes and strikes.
        var first = zombies().First();
        // Warps the hero 6 units along negative z from the first zombie, close enough to be seen
        // and struck.
        Hero.CharControler.agent.Warp(first.transform.position + new Vector3(0, 0, -6));
        Assert.True(Host.RunUntil(() => first.chaseTarget == Hero.transform && Hero.health.hp < Hero.health.maxHP, 5));
        // Removed as their online death removes them.
        foreach (var zombie in zombies()) PhotonNetwork.Destroy(zombie.gameObject);
        Host.RunSeconds(3);
        // Three seconds after every zombie is destroyed through Photon, the count settles back at
        // three.
        Assert.Equal(3, zombies().Length);

        // Later the timed spawner's first group sends its fast zombie in turn, and its second group,
        // from its own time on, a fat one among the plain ones it picks at random.
        Assert.True(Host.RunUntil(() => came("ZombieFast"), 10), "no fast zombie");
        Assert.True(Host.RunUntil(() => came("FatZombie"), 6), "no fat zombie");
    }

    [Fact]
    public void ABotPatrolsFollowsTheHeroWhoShootsItFiresAtHimInViewDiesAndRespawns()
    {
        EnterMatch("Match_1x1");
        RunUntilStarted();
        // The bot belongs to the single opponent of the 1x1 match.
        var bot = Find<BotControl>();
        Host.RunFrames(3);
        Assert.True(bot.onAI);
        Assert.Equal("BotPatrolState", bot.currentState.name);
        Assert.Equal(4, bot.wayPointList.Count);
        // The bot has reached a waypoint when it has stopped within 1.5 units of one of its four
        // points.
        Assert.True(Host.RunUntil(() => !bot.onMove && bot.wayPointList.Any(w => Vector3.Distance(w.position, bot.transform.position) < 1.5f), 10), "no waypoint reached");

        // Shot from afar, the bot locks onto the hero and follows him while he runs off.
        Stick("Aim", bot.transform.position - Hero.transform.position);
        Assert.True(Host.RunUntil(() => bot.charModel.health.hp < bot.charModel.health.maxHP, 3), "never hit");
        // He lets go of the aim; the fire button's release stops his shots.
        Stick("Aim", Vector3.zero);
        // Fire is held for one frame and then released, and the release ends the hero's shooting.
        ReInput.SetButton(0, "Fire", true);
        Host.RunFrames(1);
        ReInput.SetButton(0, "Fire", false);
        Assert.True(Host.RunUntil(() => bot.currentState.name == "BotFollowState", 1), "no follow");
        Assert.Same(Hero.transform, bot.charModel.targetedEnemy);
        // Steers the hero along the direction from bot to hero, away from the bot, for one second;
        // the bot keeps following.
        Stick("", Hero.transform.position - bot.transform.position);
        Host.RunSeconds(1);
        Stick("", Vector3.zero);
        Assert.Equal("BotFollowState", bot.currentState.name);

        // Near enough, it fires at him, hurts him and after its shots patrols; in view, he is its target again.
        Assert.True(Host.RunUntil(() => Hero.health.hp < Hero.health.maxHP, 10), "the hero was not hurt");
        Assert.Equal("BotShotState", bot.currentState.name);
        // The bot shoots from no farther than 7.5 units away.
        Assert.InRange(Vector3.Distance(bot.transform.position, Hero.transform.position), 0, 7.5f);
        Assert.True(Host.RunUntil(() => bot.currentState.name == "BotPatrolState", 2), "no patrol after the shots");
        Assert.True(Host.RunUntil(() => bot.charModel.targetedEnemy == Hero.transform, 1), "not spotted");

        // The bot is killed with damage equal to its hp and credited to the hero.
        bot.charModel.health.Damage(bot.charModel.health.hp, false, Hero);
        Host.RunSeconds(1);
        Assert.Equal("BotDeadState", bot.currentState.name);
        Assert.True(Host.RunUntil(() => bot.charModel.health.hp == bot.charModel.health.maxHP, 6), "no respawn");
        Assert.Equal("BotPatrolState", bot.currentState.name);
        Assert.Null(bot.charModel.targetedEnemy);
        // After respawning the bot is patrolling with no target, standing exactly on one of the
        // team spawns.
        Assert.Contains(bot.transform.position, Find<SpawnHandler>().teamSpawns.Select(t => t.position));
    }

    /// <summary>
    /// The special button starts the hero's ultimate (Jack's double damage): its effect shows on him alone, and no
    /// other body's ultimate (the bots' heal, invisibility, double damage or immortality) acts on him or on a bot.
    /// </summary>
    static void TheUltimateActsOnTheHeroAlone()
    {
        var ui = Find<SpecialUI>();
        // The special button must become interactable within 11 seconds.
        Assert.True(Host.RunUntil(() => ui.buttonSpecial.interactable, 11), "the special did not charge");
        Click("HUD/GameHud/Special");
        Host.RunFrames(3);
        Assert.True(Hero.CharView.body.GetComponent<UltimateDoubleDamage>().fxDoubleDamage.activeSelf);
        Assert.Null(GameObject.Find("HealFX(Clone)"));
        // The hero's collider stays enabled, and no character has become immortal.
        Assert.True(Hero.CharControler.charPhysics.colliderHero.enabled);
        Assert.All(Object.FindObjectsOfType<CharModel>(), c => Assert.False(c.immortalChar));
        // Only bot bodies that carry the double-damage component are checked, since not every body
        // has one.
        Assert.All(Bots.Select(b => b.CharView.body.GetComponent<UltimateDoubleDamage>()).Where(u => u != null), u => Assert.False(u.fxDoubleDamage.activeSelf));
    }

    [Fact]
    public void TheHerosUltimateActsOnHimAloneAndStillWorksAfterABotIsRemoved()
    {
        // The 2x2 room's bots are Rose, Jack and Brutus.
        EnterMatch("Match_2x2");
        RunUntilStarted();
        // The body names are sorted so the comparison does not depend on the order the bots were
        // found in.
        Assert.Equal(new[] { "Brutus(Clone)", "Jack(Clone)", "Rose(Clone)" }, Bots.Select(b => b.CharView.body.name).OrderBy(n => n));
        TheUltimateActsOnTheHeroAlone();

        // In the battle royale a killed bot is removed with its body; the hero keeps away from the bots' fight.
        EnterMatch("Match_BattleRoyale");
        RunUntilStarted();
        // The hero is moved away from the bots so their fight does not reach him.
        Hero.CharControler.agent.Warp(new Vector3(30, 0, -5));
        var bot = Bots.First();
        Kill(bot);
        Host.RunSeconds(1.5f);
        // Unity's overloaded equality makes a destroyed object compare equal to null, which shows
        // the killed bot was removed.
        Assert.True(bot == null);
        TheUltimateActsOnTheHeroAlone();
    }

    [Fact]
    public void AnEmotePickedOnTheHudShowsOverTheHeroForFiveSeconds()
    {
        EnterMatch("Match_1x1");
        RunUntilStarted();
        // Opening the picker and choosing Emotion2 hides both the picker and its open button while
        // the emote shows.
        Click("HUD/GameHud/Emotions/Open");
        Click("HUD/GameHud/Emotions/Picker/Emotion2");
        var emote = Hero.GetComponent<EmotionManager>();
        Assert.True(emote.emotionObj.activeSelf);
        Assert.Equal("Emotion2", emote.sprite.sprite.name);
        Assert.Null(GameObject.Find("HUD/GameHud/Emotions/Picker"));
        Assert.Null(GameObject.Find("HUD/GameHud/Emotions/Open"));
        // A little over five seconds passes, the emote's display time, after which the emote is
        // hidden and the open button is back.
        Host.RunSeconds(5.1f);
        Assert.False(emote.emotionObj.activeSelf);
        Assert.NotNull(GameObject.Find("HUD/GameHud/Emotions/Open"));
    }

    [Fact]
    public void ASilentHostShowsTheHostPopupAndALostConnectionGoesBackToLoading()
    {
        EnterMatch("Match_1x1");
        // The remote player is named Host and becomes master after the pause and resume.
        var host = PhotonNetwork.JoinRemotePlayer("Host");
        Host.RunFrames(2);
        // In the background the master hands the room to the other client, which then stays silent.
        Host.SendToAll("OnApplicationPause", true);
        Host.SendToAll("OnApplicationPause", false);
        Host.RunFrames(2);
        Assert.Same(host, PhotonNetwork.masterClient);
        Assert.Null(GameObject.Find("HUD/HostPopup"));
        // After 2.5 seconds of that master staying silent, the host popup appears in the HUD.
        Host.RunSeconds(2.5f);
        Assert.NotNull(GameObject.Find("HUD/HostPopup"));

        // Losing the connection sends the game back to the Loading scene.
        PhotonNetwork.Disconnect();
        Host.RunFrames(3);
        Assert.Equal("Loading", ActiveScene);
    }

    [Fact]
    public void EachTeamsCargoFollowsItsLineFasterWithAlliesHaltsUntilPaidWithTheCarriedCoinsAndTheFirstHomeWins()
    {
        EnterMatch("Match_Cargo");
        TrainPath[] cargos = null;
        // cargos is assigned inside the condition so it holds the last query. Cargos without a
        // team are dropped, and the team ordering puts team 1, the hero's, at index 0.
        Assert.True(Host.RunUntil(() => (cargos = Object.FindObjectsOfType<TrainPath>().Where(c => c.team > 0).OrderBy(c => c.team).ToArray()).Length == 2, 10), "no cargos");
        Host.RunFrames(2);
        Assert.Equal(new[] { 2, 2 }, cargos.Select(c => c.charsOnRange.Count));
        // Team 1's line starts at x 10 and team 2's at x -10.
        Assert.Equal(new[] { 10f, -10f }, cargos.Select(c => c.path[0].position.x));

        // The hero leaves his cargo to pick up the coins: his team's cargo goes on slower.
        PickUpTheCoins();
        // With the hero gone, team 2's cargo has more allies in reach and is ahead along z.
        Assert.True(cargos[1].transform.position.z > cargos[0].transform.position.z, "the cargo with more allies in reach is not ahead");

        Assert.True(Host.RunUntil(() => cargos.All(c => c.debitCoin.debitEnabled), 15), "no stop");
        var halted = cargos.Select(c => c.transform.position).ToArray();
        Host.RunSeconds(1);
        Assert.Equal(halted, cargos.Select(c => c.transform.position));
        // Both cargos stay halted for a full second at a z near 4, and the hero's cargo asks 1
        // coin.
        Assert.All(halted, at => Assert.InRange(at.z, 3.9f, 4.1f));
        Assert.Equal("1", cargos[0].debitCoin.priceLabel.text);

        // The hero pays each stop of his cargo with one of the coins he carried: it goes on to the
        // next stop and halts there until paid again; after the third it comes home first.
        var pay = cargos[0].transform.Find("Pay").GetComponent<UnityEngine.UI.Button>();
        // Each payment moves the cargo to the next stop, at 4.32 and then 4.64, where it halts
        // again. Two payments leave 1 of the 3 coins, and the third payment spends it.
        foreach (var stop in new[] { 4.32f, 4.64f })
        {
            pay.OnPointerClick(null);
            Assert.True(Host.RunUntil(() => cargos[0].debitCoin.debitEnabled && cargos[0].transform.position.z > stop - 0.1f, 2), "no next stop");
            var at = cargos[0].transform.position;
            Host.RunFrames(10);
            Assert.Equal(at, cargos[0].transform.position);
            Assert.InRange(at.z, stop - 0.05f, stop + 0.05f);
        }
        Assert.Equal("1", Shown("HUD/MatchHud/GamePanel/Gold"));
        pay.OnPointerClick(null);
        Host.RunFrames(2);
        Assert.Equal("0", Shown("HUD/MatchHud/GamePanel/Gold"));
        Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.ENDED, 20), "no winner");
        // The unpaid team-2 cargo never moved from its stop, so the hero's cargo arrives home
        // first.
        Assert.Equal(halted[1], cargos[1].transform.position);
        Assert.NotNull(GameObject.Find("HUD/MatchHud/Victory"));
        Assert.Contains("MATCH_RESULT", Keys("LogEventRequest"));
        Host.RunSeconds(5);
        // Five seconds after the win, a single COIN grant of 15 has been sent.
        Assert.Equal(new long[] { 15 }, Granted(CurrencyType.COIN));
    }

    /// <summary>The hero walks from his spawn over the three coins of the cargo match.</summary>
    static void PickUpTheCoins()
    {
        // One second of full horizontal input carries the hero over the three coins, then he
        // stands still for a second.
        ReInput.SetAxis(0, "Horizontal", 1);
        Host.RunSeconds(1);
        ReInput.SetAxis(0, "Horizontal", 0);
        Host.RunSeconds(1);
        Assert.Equal("3", Shown("HUD/MatchHud/GamePanel/Gold"));
    }

    [Fact]
    public void AHeroWhoDiesInTheCargoMatchLeavesTheCoinsHeCarriedOnTheGround()
    {
        EnterMatch("Match_Cargo");
        RunUntilStarted();
        PickUpTheCoins();
        // A team-2 bot kills the hero, which resets his gold to zero.
        Hero.health.Damage(Hero.health.hp, false, Bots.First(b => b.team == 2));
        Host.RunFrames(3);
        Assert.Equal("0", Shown("HUD/MatchHud/GamePanel/Gold"));
        // All three coins drop as pickups exactly at the hero's position.
        Assert.Equal(3, Object.FindObjectsOfType<PickupCoin>().Count(c => c.transform.position == Hero.transform.position));
    }
}

using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tests that play an online match picked from the main menu's online mode selection.</summary>
public abstract class MatchTest : LevelTest
{
    protected static MultiplayerMatch Flow { get { return Find<MultiplayerMatch>(); } }
    protected static CharModel[] Bots { get { return Object.FindObjectsOfType<BotControl>().Select(b => b.charModel).ToArray(); } }

    /// <summary>Boots, opens the online modes, taps the mode's match button and waits for the match to start.</summary>
    protected static void EnterMatch(string scene, bool untilStarted = true)
    {
        Boot();
        Click("MainMenu/Online");
        Click("OnlineModeSelect/" + scene);
        Assert.True(Host.RunUntil(() => ActiveScene == scene, 5), "the match scene did not load");
        if (untilStarted)
            Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.STARTED, 60), "the match did not start");
    }
}

public class MatchTests : MatchTest
{
    [Fact]
    public void AJoinedRoomFillsWithBotsFormsTeamsCountsDownAndStarts()
    {
        EnterMatch("Match_2x2", false);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(4, Flow.maxPlayers);
        var lineup = Find<TeamFormationScreen>();
        Assert.True(Host.RunUntil(() => Bots.Length == 3, 30), "the room was not filled with bots");
        Host.RunSeconds(0.5f);
        Assert.Equal("2x2", lineup.modeName.text);
        var names = lineup.playersNameT1.Concat(lineup.playersNameT2).Select(n => n.text).ToArray();
        Assert.Contains("Survivor", lineup.playersNameT1.Take(2).Select(n => n.text));
        Assert.All(Object.FindObjectsOfType<CharModel>(), c => Assert.Contains(c.NickName, names));

        Assert.True(Host.RunUntil(() => MatchFSM.state == MatchState.STARTED, 15), "the match did not start");
        Assert.False(PhotonNetwork.room.IsOpen || PhotonNetwork.room.IsVisible);
        RunUntilStarted();
        Assert.Equal("Ready", Find<StartUI>().spriteImage.sprite.name);
        var spawns = Find<SpawnHandler>().teamSpawns;
        foreach (var team in new[] { 1, 2 })
        {
            var members = Object.FindObjectsOfType<CharModel>().Where(c => c.team == team).ToArray();
            Assert.Equal(2, members.Length);
            Assert.All(members, c => Assert.InRange(Vector3.Distance(c.transform.position, spawns[team].position), 0, 2));
        }
        Assert.Equal(1, PhotonNetwork.player.GetTeam());
    }
}

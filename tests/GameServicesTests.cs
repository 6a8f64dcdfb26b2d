/*
 * Checks the Play Games integration after a normal boot. The player is signed in, so the sign-in
 * button is hidden. The account level is posted as the level score, the ranking and achievement
 * screens open, and level achievements unlock. Signing out from the options menu blocks every
 * report until the main menu's sign-in button authenticates again.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GameServicesTests : GameTest
{
    [Fact]
    public void BootSignsInAndTheMenuShowsRankingAchievementsAndPostsScores()
    {
        Boot();
        var menu = Find<MainMenuControl>();
        var games = PlayGamesPlatform.Instance;
        Assert.True(games.IsAuthenticated());
        Assert.Null(GameObject.Find("ButtonSignIn"));
        Assert.NotNull(GameObject.Find("ButtonRanking"));
        Assert.Equal(AccountData.Instance.level, games.Scores["leaderboard_level"]);

        menu.Ranking();
        menu.Achievements();
        Assert.Equal(1, games.LeaderboardUIShown);
        Assert.Equal(1, games.AchievementsUIShown);

        GameServicesCheck.CheckLevelUpAchievement(10);
        Assert.True(games.Achievements.ContainsKey("achievement_level_10"));
        Assert.False(games.Achievements.ContainsKey("achievement_level_20"));
    }

    [Fact]
    public void SigningOutHidesRankingAndReportsNothingUntilSignedInAgain()
    {
        Boot();
        var menu = Find<MainMenuControl>();
        menu.OpenMenu("OptionsMenu");
        Assert.Equal("Logged", Shown("OptionsMenu/SignInText"));

        Find<ConfigUI>().SingInSingOut();

        var games = PlayGamesPlatform.Instance;
        Assert.False(games.IsAuthenticated());
        Assert.Equal("Offline", Shown("OptionsMenu/SignInText"));
        // While signed out, neither the first-hero achievement check nor the ranking button may
        // reach the platform, as the empty achievement table and zero leaderboard count below
        // show.
        GameServicesCheck.CheckBuyFirtHero();
        menu.Ranking();
        Assert.Empty(games.Achievements);
        Assert.Equal(0, games.LeaderboardUIShown);

        // The one-second wait lets the options menu settle; MainMenuTests shows that a second
        // OpenMenu called too soon is ignored.
        Host.RunSeconds(1);
        menu.OpenMenu("MainMenu");
        Assert.NotNull(GameObject.Find("ButtonSignIn"));
        menu.SingInGameServices();
        // Sign-in completes only after about three seconds of game time, hence the 3.1 run before
        // checking.
        Host.RunSeconds(3.1f);
        Assert.True(games.IsAuthenticated());
        Assert.Null(GameObject.Find("ButtonSignIn"));
        Assert.NotNull(GameObject.Find("ButtonAchievements"));
    }
}

/*
 * Wraps Google Play Games for sign-in, achievements and leaderboards. SingIn activates the
 * platform before authenticating, and every show or report call checks authentication first, doing
 * nothing while signed out.
 */
using System;
using GooglePlayGames;

/// <summary>
/// Sign-in, achievements and leaderboards of the game services. Reports are sent only while
/// signed in.
/// </summary>
public static class GameServices
{
    public static Action OnSingIn;
    public static Action OnSingOut;

    public static void SingIn()
    {
        PlayGamesPlatform.Activate();
        // OnSingIn fires only when authentication succeeds, so a failed or cancelled sign-in
        // raises nothing.
        PlayGamesPlatform.Instance.Authenticate((success) =>
        {
            if (success && OnSingIn != null)
                OnSingIn();
        });
    }

    public static void SingOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        // OnSingOut is raised whether or not a sign-in had succeeded.
        if (OnSingOut != null)
            OnSingOut();
    }

    public static void ShowLeaderboardsUI()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public static void ShowAchievementsUI()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public static void UnlockAchievement(string achievementId)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, (success) => { });
    }

    public static void PostScore(string leaderboardId, long score)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, (success) => { });
    }
}

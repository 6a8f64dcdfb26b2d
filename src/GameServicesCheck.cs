/*
 * Turns game events into achievement unlocks and leaderboard scores through GameServices. Kill and
 * win totals live in static fields that LoadSave fills from PlayerPrefs. Each counted event
 * increments, saves, then reports, so LoadSave must run before the first kill or win, or the
 * stored total is overwritten starting from zero. SendAllScores posts the totals with the account
 * level.
 */
using UnityEngine;

/// <summary>
/// Unlocks the achievements and posts the leaderboard scores. Kill and win counts are kept in
/// PlayerPrefs so the scores survive restarts.
/// </summary>
public static class GameServicesCheck
{
    const string FIRST_HERO = "achievement_first_hero";
    const string FIRST_HERO_SKIN = "achievement_first_hero_skin";
    const string FIRST_WEAPON = "achievement_first_weapon";
    const string FIRST_WEAPON_SKIN = "achievement_first_weapon_skin";
    const string FIRST_KILL = "achievement_first_kill";
    const string FIRST_DEATH = "achievement_first_death";
    const string WIN_1X1 = "achievement_win_1x1";
    const string WIN_2X2 = "achievement_win_2x2";
    const string WIN_BATTLE_ROYALE = "achievement_win_battle_royale";
    const string LEVEL_PREFIX = "achievement_level_";
    /// <summary>
    /// Level thresholds; each is appended to LEVEL_PREFIX, so 10 gives "achievement_level_10".
    /// </summary>
    static readonly int[] levelAchievements = { 5, 10, 20 };

    const string KILLS_LEADERBOARD = "leaderboard_kills";
    const string WINS_LEADERBOARD = "leaderboard_wins";
    const string LEVEL_LEADERBOARD = "leaderboard_level";

    static int kills;
    static int wins;

    public static void LoadSave()
    {
        kills = PlayerPrefs.GetInt("ServicesKills", 0);
        wins = PlayerPrefs.GetInt("ServicesWins", 0);
    }

    /// <summary>
    /// These keys must match LoadSave's, or the totals restart at zero on the next load.
    /// </summary>
    static void Save()
    {
        PlayerPrefs.SetInt("ServicesKills", kills);
        PlayerPrefs.SetInt("ServicesWins", wins);
    }

    public static void SendAllScores()
    {
        // Posts the whole stored totals, not the change since the last post.
        GameServices.PostScore(KILLS_LEADERBOARD, kills);
        GameServices.PostScore(WINS_LEADERBOARD, wins);
        GameServices.PostScore(LEVEL_LEADERBOARD, AccountData.Instance.level);
    }

    public static void CheckKillPlayerAchievement()
    {
        // The kill is counted and saved even while signed out; only the unlock report needs a
        // sign-in.
        kills++;
        Save();
        GameServices.UnlockAchievement(FIRST_KILL);
    }

    public static void CheckAchievementDeath()
    {
        GameServices.UnlockAchievement(FIRST_DEATH);
    }

    public static void CheckWin1x1Achievement()
    {
        CountWin(WIN_1X1);
    }

    public static void CheckWin2x2Achievement()
    {
        CountWin(WIN_2X2);
    }

    public static void CheckWinBattleRoyaleAchievement()
    {
        CountWin(WIN_BATTLE_ROYALE);
    }

    /// <summary>
    /// All three modes add to one win total, so any win raises the wins leaderboard by one.
    /// </summary>
    static void CountWin(string achievementId)
    {
        wins++;
        Save();
        GameServices.UnlockAchievement(achievementId);
    }

    public static void CheckLevelUpAchievement(int level)
    {
        // Unlocks every threshold reached, not only the newest: level 12 reports 5 and 10 but not
        // 20.
        for (int i = 0; i < levelAchievements.Length; i++)
        {
            if (level >= levelAchievements[i])
                GameServices.UnlockAchievement(LEVEL_PREFIX + levelAchievements[i]);
        }
    }

    /// <summary>
    /// Nothing here checks that the purchase is the first; each call reports the unlock again.
    /// </summary>
    public static void CheckBuyFirtHero()
    {
        GameServices.UnlockAchievement(FIRST_HERO);
    }

    public static void CheckBuyFirtHeroSkin()
    {
        GameServices.UnlockAchievement(FIRST_HERO_SKIN);
    }

    public static void CheckBuyFirtWeapon()
    {
        GameServices.UnlockAchievement(FIRST_WEAPON);
    }

    public static void CheckBuyFirtWeaponSkin()
    {
        GameServices.UnlockAchievement(FIRST_WEAPON_SKIN);
    }
}

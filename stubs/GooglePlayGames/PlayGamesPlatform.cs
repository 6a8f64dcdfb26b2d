// Stand-in for Google Play Games (sign-in): signs in locally when asked; achievements, scores and
// events are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        /// <summary>
        /// Does nothing while no platform is active, whereas Unity falls back to its default local
        /// platform.
        /// </summary>
        public static void ShowLeaderboardUI() { if (Active != null) Active.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames
{
    public class EventsClient
    {
        public readonly Dictionary<string, ulong> Counts = new Dictionary<string, ulong>();

        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
            Counts.TryGetValue(eventId, out var count);
            Counts[eventId] = count + stepsToIncrement;
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        static PlayGamesPlatform() { Host.OnReset += () => { instance = null; Social.Active = null; }; }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        bool authenticated;
        public EventsClient Events { get; } = new EventsClient();
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public int AchievementsUIShown { get; private set; }
        public int LeaderboardUIShown { get; private set; }

        public bool IsAuthenticated() { return authenticated; }

        public void Authenticate(Action<bool> callback)
        {
            // Always reports success on a later frame; the real sign-in can fail or be cancelled.
            Host.Later(() =>
            {
                authenticated = true;
                callback(true);
            });
        }

        public void SignOut() { authenticated = false; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievements[achievementID] = progress;
            Host.Later(() => callback(authenticated));
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Host.Later(() => callback(authenticated));
        }

        /// <summary>
        /// Only counts calls; the real platform opens its achievements screen.
        /// </summary>
        public void ShowAchievementsUI() { AchievementsUIShown++; }

        public void ShowLeaderboardUI() { LeaderboardUIShown++; }
    }
}

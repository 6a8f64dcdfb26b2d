// Stand-in for the Heyzap ads SDK: ads are available after Fetch; Show reports the shown,
// completed and hidden states to the display listener on later frames.
using System;
using System.Collections.Generic;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static string PublisherId { get; private set; }
        public static bool MediationTestSuiteShown { get; private set; }

        static HeyzapAds()
        {
            Host.OnReset += () =>
            {
                PublisherId = null;
                MediationTestSuiteShown = false;
                HZInterstitialAd.unit.Reset();
                HZIncentivizedAd.unit.Reset();
            };
        }

        /// <summary>
        /// Only keeps the ID and ignores the options; the real SDK starts its ad networks here.
        /// </summary>
        public static void Start(string publisherId, int options) { PublisherId = publisherId; }

        public static void ShowMediationTestSuite() { MediationTestSuiteShown = true; }
    }

    /// <summary>One kind of ad: fetched once, it stays available; showing reports its states, one per frame.</summary>
    internal class AdUnit
    {
        readonly string[] states;
        bool available;
        internal Action<string, string> listener;

        public AdUnit(params string[] states) { this.states = states; }

        public void Reset() { available = false; listener = null; }
        /// <summary>
        /// Tells the listener nothing, unlike Heyzap, which reports available or fetch_failed; the
        /// ad becomes available a frame later only if Start was called.
        /// </summary>
        public void Fetch() { Host.Later(() => available = HeyzapAds.PublisherId != null); }
        public bool IsAvailable() { return available; }

        public void Show()
        {
            if (!available) return;
            var queue = new Queue<string>(states);
            Action next = null;
            next = () =>
            {
                if (listener != null) listener(queue.Dequeue(), "");
                if (queue.Count > 0) Host.Later(next);
            };
            Host.Later(next);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        internal static readonly AdUnit unit = new AdUnit("show", "hide");

        public static void Fetch() { unit.Fetch(); }
        public static bool IsAvailable() { return unit.IsAvailable(); }
        public static void SetDisplayListener(AdDisplayListener listener) { unit.listener = (s, t) => listener(s, t); }
        public static void Show() { unit.Show(); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        internal static readonly AdUnit unit = new AdUnit("show", "incentivized_result_complete", "hide");

        public static void Fetch() { unit.Fetch(); }
        public static bool IsAvailable() { return unit.IsAvailable(); }
        public static void SetDisplayListener(AdDisplayListener listener) { unit.listener = (s, t) => listener(s, t); }
        public static void Show() { unit.Show(); }
    }
}

// Stand-in for the Heyzap ads SDK: ads are available after Fetch; Show reports the shown,
// completed and hidden states to the display listener on later frames.
using System.Collections.Generic;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static string PublisherId { get; private set; }
        public static bool MediationTestSuiteShown { get; private set; }

        static HeyzapAds() { Host.OnReset += () => { PublisherId = null; MediationTestSuiteShown = false; HZInterstitialAd.Reset(); HZIncentivizedAd.Reset(); }; }

        public static void Start(string publisherId, int options) { PublisherId = publisherId; }

        public static void ShowMediationTestSuite() { MediationTestSuiteShown = true; }

        /// <summary>Delivers the states of one shown ad, one per frame.</summary>
        internal static void Report(System.Action<string, string> listener, params string[] states)
        {
            var queue = new Queue<string>(states);
            System.Action next = null;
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
        static bool available;
        static AdDisplayListener listener;

        internal static void Reset() { available = false; listener = null; }
        public static void Fetch() { Host.Later(() => available = HeyzapAds.PublisherId != null); }
        public static bool IsAvailable() { return available; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Show()
        {
            if (available) HeyzapAds.Report((s, t) => listener?.Invoke(s, t), "show", "hide");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static bool available;
        static AdDisplayListener listener;

        internal static void Reset() { available = false; listener = null; }
        public static void Fetch() { Host.Later(() => available = HeyzapAds.PublisherId != null); }
        public static bool IsAvailable() { return available; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Show()
        {
            if (available) HeyzapAds.Report((s, t) => listener?.Invoke(s, t), "show", "incentivized_result_complete", "hide");
        }
    }
}

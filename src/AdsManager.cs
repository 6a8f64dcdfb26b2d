/*
 * Wraps the Heyzap SDK behind static entry points that forward to the singleton instance. The
 * instance starts the SDK once and prefetches both a rewarded and an interstitial ad. Each show
 * call first starts the SDK if needed, then returns silently when no ad is available, so the
 * caller's callback may never run. Before showing, it sets a display listener that maps ad states
 * to the caller's callbacks.
 */
using Heyzap;
using UnityEngine;

/// <summary>
/// 
/// AdsManager
/// 
/// Heyzap integration to serve Video Ad
/// that rewards the user
/// 
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Set before the SDK starts, so repeated Init or show calls never start it a second time.
    /// </summary>
    private bool hasInitialized;

    #region PUBLIC_METHODS

    /// <summary>
    /// Initialize the Heyzap SDK
    /// </summary>
    public static void Init()
    {
        Instance.InitAds();
    }

    public static void WatchRewardedVideo(System.Action rewardCallback, System.Action interruptedCallback = null)
    {
        Instance.OnWatchRewardedVideo(rewardCallback, interruptedCallback);
    }

    public static void ShowInterstitial(System.Action viewedCallback)
    {
        Instance.OnShowInterstitial(viewedCallback);
    }

    public static void ShowMediationSuite()
    {
        Instance.OnShowMediationSuite();
    }
    #endregion

    #region PRIVATE_METHODS
    private void InitAds()
    {
        if (hasInitialized)
            return;

        hasInitialized = true;
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
        // Fetching right after start lets the first show calls find ads already loaded.
        Fetch();
    }

    private void Fetch()
    {
        HZIncentivizedAd.Fetch();
        HZInterstitialAd.Fetch();
    }

    #region WATCH_TRIGGERS
    private void OnShowInterstitial(System.Action viewedCallback)
    {
        if (!hasInitialized)
            InitAds();

        // With no interstitial available nothing is shown and viewedCallback is never called.
        if (!HZInterstitialAd.IsAvailable())
            return;

        HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            // The viewed callback runs only on the hide state, after the ad closes; other states
            // are ignored.
            if (adState.Equals("hide"))
                viewedCallback();
        };

        HZInterstitialAd.SetDisplayListener(listener);
        HZInterstitialAd.Show();
    }

    private void OnWatchRewardedVideo(System.Action rewardCallback, System.Action interruptedCallback)
    {
        if (!hasInitialized)
            InitAds();


        if (!HZIncentivizedAd.IsAvailable())
            return;

        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            // Only a complete result pays the reward. An incomplete one calls interruptedCallback
            // if one was given, and other states do nothing.
            if (adState.Equals("incentivized_result_complete"))
                rewardCallback();

            if (adState.Equals("incentivized_result_incomplete") && interruptedCallback != null)
                interruptedCallback();
        };

        HZIncentivizedAd.SetDisplayListener(listener);
        HZIncentivizedAd.Show();
    }

    private void OnShowMediationSuite()
    {
        if(!hasInitialized)
            InitAds();

        HeyzapAds.ShowMediationTestSuite();
    }
    #endregion
    #endregion
}

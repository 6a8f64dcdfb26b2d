/*
 * Shows a chest's coin and cartridge reward and plays resource feedback at each label after six
 * seconds. It also lets the player watch a rewarded ad to receive the same amounts again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameChest : MonoBehaviour
{

    [SerializeField] private Text coinText;
    [SerializeField] private Text cartridgeText;
    private int coinsReward;
    private int cartridgesReward;

    public void SetupVisuals(int coin, int cartridge)
    {
        // Stored so that OnWatchedReward can grant the same values a second time.
        coinsReward = coin;
        cartridgesReward = cartridge;

        coinText.text = coin.ToString();
        cartridgeText.text = cartridge.ToString();

        StartCoroutine(WaitFeedback());
    }

    IEnumerator WaitFeedback()
    {
        yield return new WaitForSeconds(6);

        Modals.ShowResourcesFeedback(coinText.transform.position, CurrencyType.COIN);
        Modals.ShowResourcesFeedback(cartridgeText.transform.position, CurrencyType.CARTRIDGE);
    }

    public void OnClickDuplicateReward()
    {
        // In the Windows or macOS editor the ad is skipped and the popup just closes, with no
        // grant.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            AdsManager.WatchRewardedVideo(OnWatchedReward, null);
        }
        else
        {
            ClosePopup();
        }
    }

    void OnWatchedReward()
    {
        // Reached only from the ad callback; MissionUI has already granted the level's coins and
        // passes 0 cartridges here.
        Singleton<CurrencyManager>.Instance.GrantCurrency(coinsReward, CurrencyType.COIN);
        Singleton<CurrencyManager>.Instance.GrantCurrency(cartridgesReward, CurrencyType.CARTRIDGE);

        ClosePopup();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Drives the shop screen: two free rewards gated by a six-hour cooldown, coin packs bought with
 * tapes (cartridges), and real-money packs passed to IAPManager. Cooldown end times are stored in
 * PlayerPrefs as DateTime tick strings. A coroutine redraws both timers every real-time second
 * while the screen is enabled. Purchase clicks record the pressed button's position in pivotReward
 * and the chosen product in productIdSave, and the onInAppPuchased callback uses both to show the
 * reward effect. Coin-pack clicks store cost and reward in fields that the confirm popup's
 * callback reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;

public class StoreMenuHandler : MonoBehaviour
{
    public Color32 collectedColor;
    public Color32 basicColor;

    public Color32 collectedColorCoinBG;
    public Color32 basicColorCoinBG;

    public Color32 collectedColorTapeBG;
    public Color32 basicColorTapeBG;

    [SerializeField]
    private Button freeCoinButton;
    [SerializeField]
    private Button freeTapeButton;
    [SerializeField]
    private Image freeCoinImage;
    [SerializeField]
    private Image freeCoinImageBG;
    [SerializeField]
    private Image freeTapeImage;
    [SerializeField]
    private Image freeTapeImageBG;
    [SerializeField]
    private Text[] freeTexts;
    [SerializeField]
    private Text[] promoPriceTexts;
    [SerializeField]
    private Text[] tapePriceTexts;
    [SerializeField]
    private ResourcesFeedback resourcesFeedback;
    /// <summary>
    /// This is the position of the last pressed button, used as the origin of the reward feedback
    /// animation.
    /// </summary>
    private Vector3 pivotReward;

    /// <summary>
    /// These are set by OnClickCoinPack and read by OnConfirmCoinPackPurchase, so a confirmation
    /// applies the most recently clicked pack.
    /// </summary>
    private int coinReward;
    private int cartridgeCost;

    /// <summary>
    /// These hold the moment each free reward becomes available again, in DateTime ticks.
    /// </summary>
    private long freeCoinTicks;
    private long freeTapeTicks;

    public CurrencyLabel coinLabel;
    public CurrencyLabel tapeLabel;

    private IEnumerator coroutineUpdateTime;

    private string productIdSave;

    void Awake()
    {
        // With no saved value the default is the current time, so on a first run the reward
        // already shows as available at the next check.
        freeCoinTicks = Convert.ToInt64(PlayerPrefs.GetString("freeCoinTicks", DateTime.Now.Ticks.ToString()));
        freeTapeTicks = Convert.ToInt64(PlayerPrefs.GetString("freeTapeTicks", DateTime.Now.Ticks.ToString()));
    }

    void OnEnable()
    {
        // The same enumerator is kept and restarted, so re-enabling the screen continues one loop
        // instead of building a new one each time.
        if(coroutineUpdateTime == null)
        {
            coroutineUpdateTime = WaitUpdateTime();
        }

        StartCoroutine(coroutineUpdateTime);

        // This pairs with the removal in OnDisable, so a disabled screen does not react to
        // purchase results.
        Singleton<IAPManager>.Instance.onInAppPuchased += PurchaseSuccessEffects;
    }

    void OnDisable()
    {
        StopCoroutine(coroutineUpdateTime);

        Singleton<IAPManager>.Instance.onInAppPuchased -= PurchaseSuccessEffects;
    }

    void Start()
    {
        IAPManager.Init();

        // Each price text maps to the same index in PromoPacks or TapePacks, so those arrays need
        // at least as many entries as the texts. GetLocalizedPrice returns "-" when the store is
        // not ready or the product is unknown.
        for (int i = 0; i < promoPriceTexts.Length; i++)
        {
            promoPriceTexts[i].text = Singleton<IAPManager>.Instance.GetLocalizedPrice(Singleton<IAPManager>.Instance.PromoPacks[i].ProductId);
        }

        for (int i = 0; i < tapePriceTexts.Length; i++)
        {
            tapePriceTexts[i].text = Singleton<IAPManager>.Instance.GetLocalizedPrice(Singleton<IAPManager>.Instance.TapePacks[i].ProductId);
        }
    }

    IEnumerator WaitUpdateTime()
    {
        while (true)
        {
            CheckFreeResourcesTime(freeTexts[0], freeCoinTicks, freeCoinButton, freeCoinImage, freeCoinImageBG, 1);
            CheckFreeResourcesTime(freeTexts[1], freeTapeTicks, freeTapeButton, freeTapeImage, freeTapeImageBG, 2);

            // A real-time wait keeps the countdown moving even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    void CheckFreeResourcesTime(Text text, long ticks, Button button, Image image, Image image2, int color)
    {
        // The remaining time is end minus now, and a negative value means the cooldown has passed.
        // For example, with the end set 6 h ahead, 2 h later this gives 4 h and the text reads
        // 4:00:00.
        TimeSpan timespan = TimeSpan.FromTicks(ticks - DateTime.Now.Ticks);
        if (timespan.TotalSeconds < 0)
        {
            text.text = ScriptLocalization.Get("free_text");
            
            button.interactable = true;

            // color 1 selects the coin row's background colors and any other value the tape row's;
            // the icon gets the same color either way.
            if(color == 1)
            {
                image.color = basicColor;
                image2.color = basicColorCoinBG;
            }
            else
            {
                image.color = basicColor;
                image2.color = basicColorTapeBG;
            }
        }
        else
        {
            // Only hours, minutes and seconds are shown, which covers the six-hour cooldown.
            text.text = string.Format("{0:0}:{1:00}:{2:00}", timespan.Hours, timespan.Minutes, timespan.Seconds);
            button.interactable = false;

            if (color == 1)
            {
                image.color = collectedColor;
                image2.color = collectedColorCoinBG;
            }
            else
            {
                image.color = collectedColor;
                image2.color = collectedColorTapeBG;
            }
        }
    }

    public void OnClickFreeCoins()
    {
        AdsManager.WatchRewardedVideo(OnWatchedFreeCoins, null);

        pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
    }

    void OnWatchedFreeCoins()
    {
        // This grants 150 coins and then starts a new six-hour cooldown.
        Singleton<CurrencyManager>.Instance.GrantCurrency(150, CurrencyType.COIN);

        PlayerPrefs.SetString("freeCoinTicks", DateTime.Now.AddHours(6).Ticks.ToString());

        // Reading back the saved string keeps the field equal to what PlayerPrefs now holds.
        freeCoinTicks = Convert.ToInt64(PlayerPrefs.GetString("freeCoinTicks"));

        // The row is redrawn immediately instead of waiting up to a second for the coroutine.
        CheckFreeResourcesTime(freeTexts[0], freeCoinTicks, freeCoinButton, freeCoinImage, freeCoinImageBG, 1);
        resourcesFeedback.ShowFeedback(pivotReward, CurrencyType.COIN);
        coinLabel.Refresh();

        Singleton<Analytics>.Instance.RegisterEvent("WATCHED_FREE_COIN");
    }

    public void OnClickFreeTapes()
    {
        AdsManager.WatchRewardedVideo(OnWatchedFreeTapes, null);

        pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
    }

    void OnWatchedFreeTapes()
    {
        // This follows the same flow as the free coins, but grants 10 cartridges and uses the tape
        // row.
        Singleton<CurrencyManager>.Instance.GrantCurrency(10, CurrencyType.CARTRIDGE);

        PlayerPrefs.SetString("freeTapeTicks", DateTime.Now.AddHours(6).Ticks.ToString());

        freeTapeTicks = Convert.ToInt64(PlayerPrefs.GetString("freeTapeTicks"));

        CheckFreeResourcesTime(freeTexts[1], freeTapeTicks, freeTapeButton, freeTapeImage, freeTapeImageBG, 2);
        resourcesFeedback.ShowFeedback(pivotReward, CurrencyType.CARTRIDGE);
        tapeLabel.Refresh();

        Singleton<Analytics>.Instance.RegisterEvent("WATCHED_FREE_TAPE");
    }

    public void OnClickCoinPack(int i)
    {
        // Each pack index maps to a fixed tape cost and coin reward. For example, index 2 costs
        // 1000 tapes for 5000 coins; an index outside 0 to 4 keeps the previous pack's values.
        switch (i)
        {
            case 0:
                cartridgeCost = 50;
                coinReward = 500;
                break;
            case 1:
                cartridgeCost = 500;
                coinReward = 2500;
                break;
            case 2:
                cartridgeCost = 1000;
                coinReward = 5000;
                break;
            case 3:
                cartridgeCost = 1800;
                coinReward = 10000;
                break;
            case 4:
                cartridgeCost = 2500;
                coinReward = 20000;
                break;
        }

        System.Object[] parameters = { cartridgeCost, coinReward };

        // Only a confirm callback is given; dismissing the popup runs nothing.
        Modals.ShowQuestionPopup(OnConfirmCoinPackPurchase,
                                     null,
                                     string.Format(ScriptLocalization.Get("confirmChange") + "\n\n<size=60>{0}</size> " + ScriptLocalization.Get("tape") + " " + ScriptLocalization.Get("for") + "<size=60>{1}</size> " + ScriptLocalization.Get("coin") + "?", parameters),
                                     string.Empty,
                                     string.Empty);

        pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
    }

    void OnConfirmCoinPackPurchase()
    {
        // If the tape balance is short, nothing happens and no message is shown.
        if (Singleton<CurrencyManager>.Instance.Cartridge >= cartridgeCost)
        {
            Singleton<CurrencyManager>.Instance.ConsumeCurrency(cartridgeCost, CurrencyType.CARTRIDGE);
            Singleton<CurrencyManager>.Instance.GrantCurrency(coinReward, CurrencyType.COIN);
            resourcesFeedback.ShowFeedback(pivotReward, CurrencyType.COIN);

            Dictionary<string, int> parameters = new Dictionary<string, int>();
            // Only the spent tape amount is sent with the analytics event.
            parameters.Add("CARTRIDGE_AMOUNT", cartridgeCost);
            Singleton<Analytics>.Instance.RegisterEvent("CURRENCY_CONVERSION", parameters);

            coinLabel.Refresh();
            tapeLabel.Refresh();
        }
    }

    public void OnClickTapePack(int i)
    {
        pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
        // The tape pack index refers to IAPManager.TapePacks, filled from the virtual goods tagged
        // tapepack.
        PurchaseInApp(Singleton<IAPManager>.Instance.TapePacks[i].ProductId);
    }

    public void OnClickCoinPromo()
    {
        pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
        // Promo slot 0 is used for the coin promo and slot 1 for the tape promo.
        PurchaseInApp(Singleton<IAPManager>.Instance.PromoPacks[0].ProductId);
    }

    public void OnClickTapePromo()
    {
        pivotReward = EventSystem.current.currentSelectedGameObject.transform.position;
        PurchaseInApp(Singleton<IAPManager>.Instance.PromoPacks[1].ProductId);
    }

    void PurchaseInApp(string productId)
    {
        IAPManager.Purchase(productId);
        // The product ID is saved so PurchaseSuccessEffects can choose which effects to show when
        // the result arrives.
        productIdSave = productId;
    }

    void PurchaseSuccessEffects(bool sucessful)
    {
        // A failed validation leaves labels and effects untouched.
        if (sucessful == false)
        {
            return;
        }

        coinLabel.Refresh();
        tapeLabel.Refresh();

        // Only the two listed promo IDs add a coin effect; every successful purchase shows the
        // tape effect.
        if (productIdSave == "alvavo_iappromo02" || productIdSave == "alvavo_iappromo01")
        {
            resourcesFeedback.ShowFeedback(pivotReward, CurrencyType.COIN);
        }

        resourcesFeedback.ShowFeedback(pivotReward, CurrencyType.CARTRIDGE);
    }
}

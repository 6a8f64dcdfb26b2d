/*
 * Shows the player's name, level and fame progress toward the next level, and redraws them
 * whenever currency changes or account data loads. Each refresh starts a new StartProfile
 * coroutine, which waits until player data is loaded before reading the singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerProfile : MonoBehaviour
{
    public Text levelText;
    public Text fameText;
    public Image progressBar;
    public Text playerNameText;

    void Start()
    {
        StartCoroutine(StartProfile());

        // Both handlers are removed in OnDestroy so the singletons stop calling into a destroyed
        // profile.
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated += Refresh;
        Singleton<AccountData>.Instance.onDataLoaded += Refresh;
    }

    void OnDestroy()
    {
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= Refresh;
        Singleton<AccountData>.Instance.onDataLoaded -= Refresh;
    }

    void Refresh()
    {
        StartCoroutine(StartProfile());
    }


    IEnumerator StartProfile()
    {
        // Polls once a second, and keeps waiting for as long as loadedData stays null.
        while (Singleton<PlayerData>.Instance.loadedData == null)
        {
            yield return new WaitForSeconds(1f);
        }

        int level = Singleton<AccountData>.Instance.level;

        int requirementEXP = 0;

        // The level indexes the requirement list. A level past the end of the list, or a zero
        // entry, leaves requirementEXP at zero and the bar full. Example: fame 50 with a
        // requirement of 200 fills 0.25.
        if (level < Singleton<PropertiesData>.Instance.fameRequirements.Count)
            requirementEXP = Singleton<PropertiesData>.Instance.fameRequirements[level];

        if (requirementEXP > 0)
            progressBar.fillAmount = (float)Singleton<CurrencyManager>.Instance.Fame
            / requirementEXP;
        else
            progressBar.fillAmount = 1f;

        fameText.text = requirementEXP.ToString();
        playerNameText.text = Singleton<AccountData>.Instance.displayName;
        levelText.text = level.ToString();
        // Replaces the earlier assignment with the current/required form, e.g. 50/200.
        fameText.text = Singleton<CurrencyManager>.Instance.Fame + "/" + requirementEXP.ToString();
    }

}

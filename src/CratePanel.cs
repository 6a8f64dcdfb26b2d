/*
 * Runs the daily loot crate. LoadChest sends a DAILY loot box request to GameSparks and stores the
 * dropped gold, diamond and fuel amounts and weapon ids. It then refreshes PlayerData and waits
 * for its onWeaponsLoaded event. SetupLoot turns the drops into a shuffled Reward list, builds a
 * WeaponData per weapon and opens the chest. Each ShowLoot call reveals and removes the head of
 * that list, and returns to the main menu once the list is empty. The rewards field doubles as
 * state, with null meaning no crate has been requested yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class CratePanel : MonoBehaviour
{
    public enum RewardType
    {
        GOLD,
        FUEL,
        DIAMOND,
        WEAPON
    }

    /// <summary>
    /// amount is used for the currency kinds, and stringValue holds the weapon id for WEAPON
    /// rewards.
    /// </summary>
    public struct Reward
    {
        public int amount;
        public RewardType type;
        public string stringValue;
    }

    public GameObject weaponRewardGO;
    public GameObject currencyRewardGO;

    public Sprite goldSprite;
    public Sprite diamondSprite;
    public Sprite fuelSprite;
    public Sprite weaponSprite;

    /// <summary>
    /// Filled from the server response and turned into rewards by SetupLoot.
    /// </summary>
    int goldReward;
    int diamondReward;
    int fuelReward;
    List<string> weaponReward;

    bool dataLoaded;

    public GameObject closedChest;
    public GameObject openedChest;


    /// <summary>
    /// Null until LoadChest runs, which ShowLoot treats as a request to load.
    /// </summary>
    public List<Reward> rewards;
    /// <summary>
    /// Maps a weapon id to the WeaponData component added to this object in SetupLoot. ShowLoot
    /// looks weapon rewards up here.
    /// </summary>
    public Dictionary<string, WeaponData> weapons;

    public void LoadChest()
    {
        // Returns before building any state or sending a request, so rewards stays as it was.
        if (!GS.Authenticated)
        {
            Application.LoadLevel("Loading");
            return;
        }

        // Fresh collections here mean a repeated LoadChest does not mix in rewards from an earlier
        // crate.
        rewards = new List<Reward>();
        weaponReward = new List<string>();
        weapons = new Dictionary<string, WeaponData>();
        // This loading modal is meant to be closed through onLoadEnded in SetupLoot and LoadDone.
        Modals.ShowLoading("Loading");
        new LogEventRequest()
        .SetEventKey("REQUEST_LOOT_BOX")
        .SetEventAttribute("TYPE", "DAILY")
        .SetEventAttribute("BONUS_CHANCE", 0)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    goldReward = (int)response.ScriptData.GetGSData("droppedItems").GetInt("goldDropped");
                    diamondReward = (int)response.ScriptData.GetGSData("droppedItems").GetInt("diamondDropped");
                    fuelReward = (int)response.ScriptData.GetGSData("droppedItems").GetInt("fuelDropped");
                    weaponReward = response.ScriptData.GetGSData("droppedItems").GetStringList("weaponsDropped");

                    // The handler is attached after UpdateData returns, so SetupLoot runs only if
                    // onWeaponsLoaded is raised later.
                    Singleton<PlayerData>.Instance.UpdateData();
                    Singleton<PlayerData>.Instance.onWeaponsLoaded += SetupLoot;
                }
                else
                {
                    // Only a log on this path: rewards stays an empty list and SetupLoot is never
                    // attached.
                    Debug.Log("Error Loading Crate Data...");
                }
        });
    }

    public void SetupLoot()
    {
        // Detaching first makes this run once per crate even if PlayerData raises onWeaponsLoaded
        // again.
        Singleton<PlayerData>.Instance.onWeaponsLoaded -= SetupLoot;

        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded.Invoke();
        }

        // Visits gold, diamond, fuel and then weapons in that order, adding only amounts above
        // zero. For example, gold 50, diamond 0, fuel 10 and two weapon ids give four rewards
        // before shuffling.
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    if (goldReward > 0)
                    {
                        Reward reward = new Reward();
                        reward.amount = goldReward;
                        reward.type = RewardType.GOLD;
                        rewards.Add(reward);
                    }
                    break;
                case 1:
                    if (diamondReward > 0)
                    {
                        Reward reward = new Reward();
                        reward.amount = diamondReward;
                        reward.type = RewardType.DIAMOND;
                        rewards.Add(reward);
                    }
                    break;
                case 2:
                    if (fuelReward > 0)
                    {
                        Reward reward = new Reward();
                        reward.amount = fuelReward;
                        reward.type = RewardType.FUEL;
                        rewards.Add(reward);
                    }
                    break;
                case 3:
                    if (weaponReward.Count > 0)
                    {
                        // One reward per dropped weapon string; a weapon dropped twice shares one
                        // entry in weapons.
                        foreach (string weaponId in weaponReward)
                        {
                            Reward reward = new Reward();
                            reward.type = RewardType.WEAPON;
                            reward.stringValue = weaponId;
                            rewards.Add(reward);
                            WeaponData weaponData = gameObject.AddComponent<WeaponData>();
                            weaponData.LoadData(weaponId);
                            weapons[weaponId] = weaponData;
                        }

                    }
                    break;
            }
        }

        openedChest.SetActive(true);
        closedChest.SetActive(false);
        // Shuffle reorders the same list in place, so the reveal order is random.
        rewards = Shuffle(rewards);
        // LoadDone invokes onLoadEnded again and shows the first reward right away.
        LoadDone();
    }

    public void LoadDone()
    {
        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded.Invoke();
        }

        ShowLoot();
    }

    public void ShowLoot()
    {
        // With no crate loaded yet, this starts loading. ShowLoot is reached again through
        // SetupLoot and then LoadDone.
        if (rewards == null)
        {
            LoadChest();
            return;
        }

        // When every reward has been shown, the next call leaves for the main menu.
        if (rewards.Count <= 0)
        {
            CloseLoot();
            return;
        }
        Debug.Log("REward Count "+ rewards.Count);
        switch (rewards[0].type)
        {
            case RewardType.GOLD:
                // Each currency case hides the weapon card and turns the currency card off and on
                // before playing "OpenChest". The card is therefore freshly re-enabled for every
                // reveal.
                if (weaponRewardGO.activeInHierarchy)
                {
                    weaponRewardGO.SetActive(false);
                }
                currencyRewardGO.SetActive(false);
                currencyRewardGO.SetActive(true);
                currencyRewardGO.GetComponent<Animator>().Play("OpenChest");
                currencyRewardGO.GetComponent<ChestItem>().ShowGold(rewards[0].amount, goldSprite);
                break;
            case RewardType.FUEL:
                if (weaponRewardGO.activeInHierarchy)
                {
                    weaponRewardGO.SetActive(false);
                }
                currencyRewardGO.SetActive(false);
                currencyRewardGO.SetActive(true);
                currencyRewardGO.GetComponent<Animator>().Play("OpenChest");
                currencyRewardGO.GetComponent<ChestItem>().ShowFuel(rewards[0].amount, fuelSprite);
                break;
            case RewardType.DIAMOND:
                if (weaponRewardGO.activeInHierarchy)
                {
                    weaponRewardGO.SetActive(false);
                }
                currencyRewardGO.SetActive(false);
                currencyRewardGO.SetActive(true);
                currencyRewardGO.GetComponent<Animator>().Play("OpenChest");
                currencyRewardGO.GetComponent<ChestItem>().ShowDiamond(rewards[0].amount, diamondSprite);
                break;
            case RewardType.WEAPON:
                // Mirrors the currency cases: hide the other card, then turn this card off and on
                // before playing the animation.
                weaponRewardGO.SetActive(true);
                if (currencyRewardGO.activeInHierarchy)
                {
                    currencyRewardGO.SetActive(false);
                }
                weaponRewardGO.SetActive(false);
                weaponRewardGO.SetActive(true);
                weaponRewardGO.GetComponent<Animator>().Play("OpenChest");
                // The id must have a weapons entry, which SetupLoot adds for every weapon reward.
                weaponRewardGO.GetComponent<ChestItem>().ShowWeapon(weapons[rewards[0].stringValue], weaponSprite);
                break;
        }
        // Remove drops the first equal element, which is index 0 itself, so the next call shows
        // the next reward.
        rewards.Remove(rewards[0]);
        rewards.TrimExcess();
        // Refreshes the currency display after each reveal.
        Singleton<CurrencyManager>.Instance.UpdateCurrency();
    }

    public static List<Reward> Shuffle(List<Reward> aList)
    {
        System.Random _random = new System.Random();

        Reward temp;

        int n = aList.Count;
        // This is a Fisher-Yates pass. Step i swaps slot i with a random slot r from i to n-1,
        // because NextDouble stays below 1. For example, with n 3, i 0 and NextDouble 0.7, r is
        // (int)2.1, which is 2, so slots 0 and 2 swap.
        for (int i = 0; i < n; i++)
        {
            // NextDouble returns a random number between 0 and 1.
            int r = i + (int)(_random.NextDouble() * (n - i));
            temp = aList[r];
            aList[r] = aList[i];
            aList[i] = temp;
        }

        return aList;
    }

    public void CloseLoot()
    {
        SceneManager.LoadScene("MainMenu");
    }
}

/*
 * Subscribes to GameSparks script messages and handles level-up messages: it builds a reward
 * summary, logs an analytics event and opens the level-up modal. SetupEvent must be called for
 * messages to arrive, and each call adds the handler again. Message codes other than LEVEL_UP are
 * ignored.
 */
using GameSparks.Api.Messages;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;

public class MessagesHandler : Singleton<MessagesHandler>
{
    public void SetupEvent()
    {
        ScriptMessage.Listener += MessageReceived;
    }

    void MessageReceived(ScriptMessage message)
    {
        switch (message.ExtCode)
        {
            case "LEVEL_UP":
                LevelRewardData levelRewardData = new LevelRewardData();
                // Level, coin and cartridge must be present or Value throws; the reward lists may
                // be absent.
                levelRewardData.level = message.Data.GetInt("level").Value;
                levelRewardData.hero = message.Data.GetStringList("hero_reward");
                levelRewardData.heroSkin = message.Data.GetStringList("heroSkin_Reward");
                levelRewardData.weapon = message.Data.GetStringList("weapon_reward");
                levelRewardData.weaponSkin = message.Data.GetStringList("weaponSkin_reward");
                levelRewardData.coin = message.Data.GetInt("coin").Value;
                levelRewardData.cartridge = message.Data.GetInt("cartridge").Value;

                // Absent reward lists become empty, so every list passed to the modal is non-null.
                if (levelRewardData.hero == null) levelRewardData.hero = new List<string>();
                if (levelRewardData.heroSkin == null) levelRewardData.heroSkin = new List<string>();
                if (levelRewardData.weapon == null) levelRewardData.weapon = new List<string>();
                if (levelRewardData.weaponSkin == null) levelRewardData.weaponSkin = new List<string>();

                // Only the level reaches analytics, under the LEVEL key.
                Dictionary<string, int> dict = new Dictionary<string, int>();
                dict.Add("LEVEL", levelRewardData.level);

                Analytics.Instance.RegisterEvent("LEVEL_UP", dict);

                Modals.ShowLevelUp(levelRewardData);
                break;
        }
    }



}

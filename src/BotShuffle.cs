using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// Gives a bot a random hero body and skin and a random weapon and weapon skin from the game's
/// metadata. The bot's owner (the master client, or offline play) picks; online the weapon and
/// skin reach every client through buffered RPCs, the body through CharView's own.
/// </summary>
public class BotShuffle : MonoBehaviour
{
    private CharModel charModel;
    private CharView charView;

    void Awake()
    {
        charModel = GetComponent<CharModel>();
        charView = GetComponent<CharView>();
    }

    public void SetUp()
    {

        if (!PhotonNetwork.offlineMode && !charModel.photonView.isMine)
        {
            return;
        }

        string heroID = RandomID(MetaData.Instance.heroes);
        string skinID = RandomSkin(MetaData.Instance.heroes[heroID]);
        string heroName = MetaData.Instance.heroes[heroID].GetString("hero_name");
        string skinName = MetaData.Instance.heroesSkin[skinID].GetString("skin_name");
        charModel.EquippedHeroSkin = skinID;
        charView.ChangeBody(heroName);

        string weaponID = RandomID(MetaData.Instance.weapons);
        string weaponSkinID = RandomSkin(MetaData.Instance.weapons[weaponID]);
        // A bot's skin goes by its resource folder names (CharView's bot branch of RPCSetupSkins).
        if (PhotonNetwork.offlineMode)
        {
            RPCSetWeapon(weaponID, weaponSkinID);
            charView.RPCSetupSkins(heroName, skinName);
        }
        else
        {
            charModel.photonView.RPC("RPCSetWeapon", PhotonTargets.AllBuffered, weaponID, weaponSkinID);
            charModel.photonView.RPC("RPCSetupSkins", PhotonTargets.AllBuffered, heroName, skinName);
        }
    }

    [PunRPC]
    void RPCSetWeapon(string weaponID, string weaponSkinID)
    {
        charModel.weapon.weaponData.EquippedWeaponSkin = weaponSkinID;
        charModel.weapon.weaponData.LoadData(weaponID);
    }

    string RandomID(Dictionary<string, GSData> table)
    {
        List<string> ids = new List<string>(table.Keys);
        return ids[Random.Range(0, ids.Count)];
    }

    string RandomSkin(GSData item)
    {
        List<string> skins = item.GetStringList("skins");
        return skins[Random.Range(0, skins.Count)];
    }
}

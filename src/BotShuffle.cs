using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// Gives a bot a random hero body and skin and a random weapon and weapon skin from the game's
/// metadata. The bot's owner (the master client, or offline play) picks; online the weapon reaches
/// every client through a buffered RPC, the body and skin through CharView's and CharModel's own.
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
        charModel.EquippedHeroSkin = RandomSkin(MetaData.Instance.heroes[heroID]);
        charView.ChangeBody(MetaData.Instance.heroes[heroID].GetString("hero_name"));

        string weaponID = RandomID(MetaData.Instance.weapons);
        string weaponSkinID = RandomSkin(MetaData.Instance.weapons[weaponID]);
        if (PhotonNetwork.offlineMode)
        {
            RPCSetWeapon(weaponID, weaponSkinID);
        }
        else
        {
            charModel.photonView.RPC("RPCSetWeapon", PhotonTargets.AllBuffered, weaponID, weaponSkinID);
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

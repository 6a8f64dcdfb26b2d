/*
 * Tracks the selected weapon in a menu by showing its 3D model and highlighting its button.
 * StartMenu must run first to record the initial model and button. ButtomSelect hides and
 * un-highlights those previous ones before activating the new pair. It then stores the index in
 * PlayerPrefs under WhichWeapon and remembers the mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SelectWeapons : MonoBehaviour
{
    public Localize localize;

    [Header("Hud")]
    public Color32 buttomSelect;
    [Header("Hud")]
    public Color32 buttomNormal;

    [Header("Info Weapon")]
    public string[] weaponName;
    [HideInInspector]
    public int whichW;
    public MeshRenderer current_mesh;

    GameObject old3D_model;
    Image oldImage_Buttom;

    [Header("Info Skins")]
    public Image[] skinsImage_Buttom;
    public Image skill_Icon;

    public void StartMenu(GameObject set3D_model, Image setImage_Buttom, int whichWeapon)
    {
        whichW = whichWeapon;
        set3D_model.SetActive(true);
        old3D_model = set3D_model;
        setImage_Buttom.color = buttomSelect;
        oldImage_Buttom = setImage_Buttom;
        
        int teste = PlayerPrefs.GetInt ("" + weaponName [whichWeapon] + "Skin", 1);
    }

    public void ButtomSelect(GameObject set3D_model, Image setImage_Buttom, MeshRenderer mesh, int whichWeapon)
    {
        // Relies on old3D_model and oldImage_Buttom having been set by StartMenu or an earlier
        // selection.
        old3D_model.SetActive(false);
        set3D_model.SetActive(true);
        old3D_model = set3D_model;
        oldImage_Buttom.color = buttomNormal;
        setImage_Buttom.color = buttomSelect;
        oldImage_Buttom = setImage_Buttom;
        PlayerPrefs.SetInt("WhichWeapon", whichWeapon);
        whichW = whichWeapon;
        current_mesh = mesh;
    }

    public void ButtonSkinSelect(string id)
    {
        // Resets every skin button to the normal colour.
        for (int i = 0; i < skinsImage_Buttom.Length; i++)
        {
            skinsImage_Buttom[i].color = buttomNormal;
        }
    }

    void ChangeIconSkill(string skinID)
    {
        // The sprite path under Resources/Weapon_Skills and the localization term both come from
        // the skin's skin_name entry in MetaData.
        skill_Icon.sprite = Resources.Load<Sprite>("Weapon_Skills/" + Singleton<MetaData>.Instance.weaponSkin[skinID].GetString("skin_name"));
        localize.SetTerm(Singleton<MetaData>.Instance.weaponSkin[skinID].GetString("skin_name"));
    }
}

/*
 * Holds inspector references and state for the character selection menu: HUD text and skill icon,
 * selected and normal button colours, character names, the chosen index and mesh, and the skin
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SelectCharacter : MonoBehaviour {

    public SkillInfo skillInfo;
    public Localize localize;

    [Header("Hud")]
    public Text charNameText;
    public Color32 buttomSelect;
    public Color32 buttomNormal;
    public Image skill_Icon;

    [Header("Info Character")]
    public string[] charName;
    [HideInInspector]
    public int whichChar;

    [HideInInspector]
    public SkinnedMeshRenderer current_mesh;

    GameObject old3D_model;
    Image oldImage_Buttom;

    [Header("Info Skins")]
    public Image[] skinsImage_Buttom;
}

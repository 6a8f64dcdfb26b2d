/*
 * Shows and hides the skill information panel by toggling hudSkill_Info active.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillInfo : MonoBehaviour {

    public GameObject hudSkill_Info;
    public Text textSkill_Info;

    public void OpenInfoSkill()
    {
        hudSkill_Info.SetActive(true);
    }

    public void CloseInfoSkill()
    {
        hudSkill_Info.SetActive(false);
    }
}

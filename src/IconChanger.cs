/*
 * Switches an icon and its localized texts by ID: SetIcon scans every entry and, where an entry's
 * ID list holds the string, sets the sprite, the VALOR parameter from text2 and the term from
 * text1.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class IconChanger : MonoBehaviour
{
    public LocalizationParamsManager localizeParams;
    public Localize localize;
    public InterfaceIconStruct[] iconStructs;
    public Image icon;
    public Text text1;
    public Text text2;
    // Start is called before the first frame update
    void Start()
    {
        if (icon == null)
        {
            icon = GetComponent<Image>();
        }
    }
    public void SetIcon(string ID)
    {
        for (int i = 0; i < iconStructs.Length; i++)
        {
            for (int j = 0; j < iconStructs[i].ID.Length; j++)
            {
                // Matching does not stop at the first hit, so when several entries list the same
                // ID the last one wins.
                if (iconStructs[i].ID[j] == ID)
                {
                    icon.sprite = iconStructs[i].iconImage;
                    if (localizeParams != null)
                    {
                        localizeParams.SetParameterValue("VALOR", iconStructs[i].text2, true);
                    }
                    if (localize != null)
                    {
                        localize.SetTerm(iconStructs[i].text1);
                    }
                }
            }
        }
    }
}

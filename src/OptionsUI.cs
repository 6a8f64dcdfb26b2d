/*
 * Cycles the graphics quality between three levels, shows its label, and stores the choice in
 * PlayerPrefs under "Qualidade", with 0 as the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsUI : MonoBehaviour
{
    HudManager hudManager;
    public Text textoQualidade;
    public int qualQualidade;
    bool hudOptionsOpen;

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
        qualQualidade = PlayerPrefs.GetInt("Qualidade", 0);
        UpdateUI();
    }


    public void OpenCloseOption()
    {
        // The flag starts false, so the first call opens the options panel and the next one closes
        // it.
        hudOptionsOpen = !hudOptionsOpen;
        hudManager.hudOptions.SetActive(hudOptionsOpen);
    }
    public void BtnQualidade()
    {
        // Steps 0 to 1, 1 to 2 and 2 back to 0; a value outside 0 to 2 matches no branch and stays
        // as it is.
        if (qualQualidade == 2)
        {
            qualQualidade = 0;
        }
        else if(qualQualidade == 1)
        {
            qualQualidade = 2;
        }
        else if (qualQualidade == 0)
        {
            qualQualidade = 1;
        }

        UpdateUI();
        PlayerPrefs.SetInt("Qualidade", qualQualidade);
    }

    void UpdateUI()
    {
        // A stored value outside 0 to 2 leaves both the label and the quality level untouched.
        if(qualQualidade == 0)
        {
            textoQualidade.text = "LOW";
            // The second argument applies expensive quality changes right away.
            QualitySettings.SetQualityLevel(0, true);
        }
        else if(qualQualidade == 1)
        {
            textoQualidade.text = "MEDIUM";
            QualitySettings.SetQualityLevel(1, true);
        }
        else if(qualQualidade == 2)
        {
            textoQualidade.text = "HIGH";
            QualitySettings.SetQualityLevel(2, true);
        }
    }
}

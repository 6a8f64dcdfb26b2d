using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Revive countdown of the death screen: while deathHud is set, timeDeathHud runs down from
/// delayDeathHud and the bar empties; at zero the screen closes, leaving the failed screen.
/// </summary>
public class VideoTimeUI : MonoBehaviour
{
    private HudManager hudManager;

    public Image deathBar;
    public Button moneyReviveButton;
    public float delayDeathHud;
    [HideInInspector]
    public float timeDeathHud;
    [HideInInspector]
    public bool deathHud;

    private void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
    }

    private void Update()
    {
        if (deathHud)
        {
            timeDeathHud -= Time.deltaTime;
            deathBar.fillAmount = timeDeathHud / delayDeathHud;

            if (timeDeathHud <= 0)
            {
                deathHud = false;
                hudManager.deathTimeScreen.SetActive(false);
            }
        }
    }
}

/*
 * Holds the game-over screen's references and totals. StartSetup stores the HUD and looks up the
 * scene's MissionsManager, plus the CoinManager and PlayerRewards on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{

    private HudManager hudManager;
    private MissionsManager missionsManager;
    private CoinManager coinManager;
    private PlayerRewards playerAward;

    [Header("Screen Death Time")]
    public Image deathBar;//imagem barra da morte
    public Button moneyReviveButton;
    public GameObject moneyButtom;
    public float delayDeathHud; //tempo para acabar o delay de death hud
    private float timeDeathHud; // o tempo delay 
    float sizeBarDeath;
    bool deathHud;

    [Header("Textos")]
    public Text textEndGold;
    public Text textTotalGold;
    public Text textTotalGem;
    public Text textTotalGas;
    /// <summary>
    /// MissionUI reads this through HudManager.gameOverUI; below 100, the money revive button on
    /// videoTimeUI is made non-interactable.
    /// </summary>
    public int totalGold;
    public int totalGem;
    public int totalGas;
    int totalGoldServ;

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
        SetUp();
    }
    void SetUp()
    {
        missionsManager = FindObjectOfType<MissionsManager>();
        coinManager = GetComponent<CoinManager>();
        playerAward = GetComponent<PlayerRewards>();
    }

}

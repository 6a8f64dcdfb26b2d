/*
 * Level-up popup that shows the new level, the coin and cartridge rewards, and an icon for each
 * unlocked hero, weapon and skin. Show fills the icons in a fixed order, raises a hero or weapon
 * alert for each item and checks the level achievement. Closing the popup flies coin and cartridge
 * icons to the HUD through ResourcesFeedback.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

public class PopupLevelUp : Popup
{
    public Text levelText;
    public Text coinReward;
    public Text cartridgeReward;
    public IconChanger[] icons;
    public GameObject rewardPanel;
    public Transform coinPos,cardPos;

    ResourcesFeedback resourcesFeedback;
    public AudioClip audioLevelUp;
    Scene m_Scene;
    string sceneName;

    void Start()
    {
        // Stays null in scenes without a ResourcesFeedback; ClosePopup checks for that.
        resourcesFeedback = FindObjectOfType<ResourcesFeedback>();
    }

    public void Show(LevelRewardData data)
    {
        rewardPanel.SetActive(true);

        levelText.text = data.level.ToString();
        coinReward.text = data.coin.ToString();
        cartridgeReward.text = data.cartridge.ToString();
        int usedIcons = 0;
        AudioManager.PlaySFX(audioLevelUp, 0.2f);
        // All icons are enabled first so that slots hidden by an earlier Show can be used again.
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].gameObject.SetActive(true);
        }
        // Items take slots in this order: heroes, weapons, hero skins, weapon skins; usedIcons
        // always points at the next free slot.
        for (int i = 0; i < data.hero.Count; i++)
        {
            icons[usedIcons].SetIcon(data.hero[i]);
            usedIcons++;
            Singleton<AlertHandler>.Instance.HeroAlert (1);
        }
        for (int i = 0; i < data.weapon.Count; i++)
        {
            // A weapon is shown by the first entry of its "skins" list in the weapon metadata.
            icons[usedIcons].SetIcon(Singleton<MetaData>.Instance.weapons[data.weapon[i]].GetStringList("skins")[0]);
            usedIcons++;
            Singleton<AlertHandler>.Instance.WeaponAlert (1);
        }
        for (int i = 0; i < data.heroSkin.Count; i++)
        {
            icons[usedIcons].SetIcon(data.heroSkin[i]);
            usedIcons++;
            Singleton<AlertHandler>.Instance.HeroAlert (1);
        }
        for (int i = 0; i < data.weaponSkin.Count; i++)
        {
            icons[usedIcons].SetIcon(data.weaponSkin[i]);
            usedIcons++;
            Singleton<AlertHandler>.Instance.WeaponAlert (1);
        }
        // With no item rewards, the icon panel is hidden and the alert check is skipped; the level's
        // achievement is still checked.
        if (usedIcons <= 0)
        {
            rewardPanel.SetActive(false);
            GameServicesCheck.CheckLevelUpAchievement(data.level);
            return;
        }
        else
        {
            // Hides the slots after the last used one, up to slot 5; e.g. two rewards hide slots 2
            // to 5.
            for (int i = usedIcons; i < 6; i++)
            {
                icons[i].gameObject.SetActive(false);
                Debug.Log("DISABLING ICON: " + icons[i]);
            }
        }

        CheckAlert();
        GameServicesCheck.CheckLevelUpAchievement(data.level);
    }

    /// <summary>
    /// Reloads the alert state; the main menu controller is looked up only when the active scene is
    /// MainMenu.
    /// </summary>
    private void CheckAlert()
    {
        Singleton<AlertHandler>.Instance.LoadAlertCheck ();
        m_Scene = SceneManager.GetActiveScene();
        sceneName = m_Scene.name;
        if (sceneName == "MainMenu")
            FindObjectOfType<MainMenuControl>().CheckAlert();
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
        // Runs after the base close has deactivated the popup; the animations run as coroutines on
        // the ResourcesFeedback object.
        if (resourcesFeedback != null)
        {
            resourcesFeedback.ShowFeedback(coinPos.position, CurrencyType.COIN);
            resourcesFeedback.ShowFeedback(cardPos.position, CurrencyType.CARTRIDGE);
        }
    }

}

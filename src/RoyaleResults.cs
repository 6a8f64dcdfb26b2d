/*
 * Drives the end-of-match screen. SetResults shows the local player's nickname, Kills custom
 * property, equipped hero skin icon and match name. CloseMatch swaps to the rewards panel, whose
 * gold and experience texts SetupReward fills. ShowAd then leaves for the Loading scene: through
 * an interstitial ad on devices, and directly in the Windows or macOS editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoyaleResults : MonoBehaviour {

    public Text heroName;
    public Text heroKills;
    public Text matchName;
    public IconChanger playerIcon;
    public GameObject panel;
    public GameObject panelRewards;
    public Text expReward;
    public Text goldReward;

    public void SetResults(string _matchName)
    {
        panel.SetActive(true);
        heroName.text = PhotonNetwork.player.NickName;
        heroKills.text = PhotonNetwork.player.CustomProperties["Kills"].ToString();
        playerIcon.SetIcon(Singleton<PlayerData>.Instance.equippedHeroSkin);
        matchName.text = _matchName;
    }

    public void CloseMatch()
    {
        panel.SetActive(false);
        panelRewards.SetActive(true);
    }

    void OnViewedAd() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    public void ShowAd() {
        // In the editor no ad is shown, and the callback runs at once.
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor) {
            AdsManager.ShowInterstitial(OnViewedAd);
        } else {
            OnViewedAd();
        }
    }

    public void SetupReward(int _gold, int _exp) {
        expReward.text = _exp.ToString();
        goldReward.text = _gold.ToString();
    }

}

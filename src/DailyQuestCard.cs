/*
 * Shows one daily quest: its progress bar and count and its rewards. It also shows either the
 * quest's type text or, when the quest is finished but not yet collected, a pulsing prompt. Only
 * in that state is the button enabled. A click punches the button and passes its index to
 * onClickedQuest, which the quest handler sets.
 */
using System;
using static DataModels;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestCard : MonoBehaviour
{
    public Action<int> onClickedQuest;

    [SerializeField] private Button questButton;
    [SerializeField] private Image progressBar;
    [SerializeField] private Text titleText;
    [SerializeField] private Text missionText;
    [SerializeField] private Text infoText;
    [SerializeField] private Text coinRewardText;
    [SerializeField] private Text cartridgeRewardText;
    [SerializeField] private Text progressText;
    [SerializeField] private GameObject fadeComplete;
    [SerializeField] private GameObject rewardInfo;
    [SerializeField] private Transform coinIcon;
    [SerializeField] private Transform cartridgeIcon;


    public Vector3 CoinPos { get { return coinIcon.position; } }
    public Vector3 CartridgePos { get { return cartridgeIcon.position; } }

    public void SetupCard(Quest quest)
    {
        // Progress over MaxProgress as a float, e.g. 3 of 5 fills 0.6; a MaxProgress of zero gives
        // infinity, or NaN when progress is also zero.
        float fill = (float)quest.Progress / quest.MaxProgress;
        progressBar.fillAmount = fill;
        infoText.text = string.Empty;
        coinRewardText.text = quest.Coin.ToString();
        cartridgeRewardText.text = quest.Cartridge.ToString();
        progressText.text = string.Format("{0} / {1}", quest.Progress, quest.MaxProgress);

        rewardInfo.SetActive(quest.HasEarned);

        // A quest counts as complete only when its reward is unearned and the bar is full, e.g. 5
        // of 5 not yet earned; an earned quest shows its reward info instead.
        bool completedQuest = !quest.HasEarned && fill >= 1;
        questButton.enabled = completedQuest;

        if (completedQuest)
        {
            missionText.text = ScriptLocalization.Get("complet_quest") + "\n" + ScriptLocalization.Get("touchHere");
            iTween.PunchScale(missionText.gameObject, iTween.Hash("amount", new Vector3(0.15f, 0.15f, 0.15f), "time", 1.5f, "looptype", iTween.LoopType.loop));
        }
        else
        {
            // Stopping the looping punch keeps a card from pulsing after its reward has been
            // collected.
            iTween.Stop(missionText.gameObject);
            
            
            missionText.text = ScriptLocalization.Get(quest.Type);
        }
    }

    public void OnClickedCollectReward(int index)
    {
        iTween.PunchScale(questButton.gameObject, new Vector3(0.15f, 0.15f, 0.15f), 0.5f);
        if (onClickedQuest != null)
        {
            onClickedQuest(index);
        }
    }
}

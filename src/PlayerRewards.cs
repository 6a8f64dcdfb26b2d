/*
 * Plays a reward-collection animation for gold, gem and gas, which use index 0, 1 and 2 of the
 * parallel arrays. AddAward starts one coroutine per resource. Each coroutine spawns one prefab
 * per unit under its reference point, counts the on-screen number down and adds to the matching
 * total. Update sets endDelivery once all three displayed counters reach zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class PlayerRewards : MonoBehaviour
{
    public float timeDelayRewards;

    public int goldAward;
    public int gemAward;
    public int gasAward;

    [HideInInspector]
    public int totalGold;
    [HideInInspector]
    public int totalGem;
    [HideInInspector]
    public int totalGas;

    /// <summary>
    /// Amounts still shown on screen; Start seeds them from the award values and the coroutines
    /// count them down during delivery.
    /// </summary>
    int infoHudGold;
    int infoHudGem;
    int infoHudGas;

    public Text[] rewardsText;
    public Transform[] rewardsRef;
    public GameObject[] rewardsPrefabs;
    public Animator[] rewardsAnimation;

    [HideInInspector]
    public bool endDelivery;


    void Start()
    {
        infoHudGold = goldAward;
        infoHudGem = gemAward;
        infoHudGas = gasAward;
    }

    void Update()
    {
        // This is also true right after Start when all three awards are zero, so an empty reward
        // counts as delivered.
        if (infoHudGold == 0 && infoHudGem == 0 && infoHudGas == 0)
        {
            endDelivery = true;
        }
    }

    IEnumerator IEAddAwardGold()
    {
        rewardsText[0].text = infoHudGold.ToString();

        // Example: goldAward 3 with timeDelayRewards 0.2 shows 3, then 2, 1 and 0, adding one to
        // totalGold every 0.2 s for a total of three.
        for (int i = 0; i < goldAward; i++)
        {
            totalGold++;

            var newObj = Instantiate(rewardsPrefabs[0]);
            newObj.transform.parent = rewardsRef[0];
            newObj.transform.position = rewardsRef[0].position;

            infoHudGold--;
            rewardsText[0].text = infoHudGold.ToString();

            rewardsAnimation[0].Play("RewardTake");
            yield return new WaitForSeconds(timeDelayRewards);
        }
    }

    IEnumerator IEAddAwardGem()
    {
        rewardsText[1].text = infoHudGem.ToString();

        for (int i = 0; i < gemAward; i++)
        {
            totalGem++;

            var newObj = Instantiate(rewardsPrefabs[1]);
            newObj.transform.parent = rewardsRef[1];
            newObj.transform.position = rewardsRef[1].position;

            infoHudGem--;
            rewardsText[1].text = infoHudGem.ToString();

            rewardsAnimation[1].Play("RewardTake");
            yield return new WaitForSeconds(timeDelayRewards);
        }
    }

    IEnumerator IEAddAwardGas()
    {
        rewardsText[2].text = infoHudGas.ToString();

        for (int i = 0; i < gasAward; i++)
        {
            totalGas++;

            var newObj = Instantiate(rewardsPrefabs[2]);
            newObj.transform.parent = rewardsRef[2];
            newObj.transform.position = rewardsRef[2].position;

            infoHudGas--;
            rewardsText[2].text = infoHudGas.ToString();

            rewardsAnimation[2].Play("RewardTake");
            yield return new WaitForSeconds(timeDelayRewards);
        }
    }
    /// <summary>
    /// The three coroutines run side by side, so delivery takes about as long as the largest award
    /// multiplied by the delay.
    /// </summary>
    public void AddAward()
    {
        StartCoroutine(IEAddAwardGold());
        StartCoroutine(IEAddAwardGem());
        StartCoroutine(IEAddAwardGas());
    }



}

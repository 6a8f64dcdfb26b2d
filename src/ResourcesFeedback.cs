/*
 * Animates a burst of currency icons that fly from a screen point to the matching currency label
 * in the HUD. Awake finds the icons of the coin and cartridge labels and uses them as targets.
 * ShowFeedback picks the icon prefab, pool list, target and sound for the currency, then starts
 * FeedbackAnim. Each currency has its own list of icons, which reuses inactive objects and grows
 * only when every icon is in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesFeedback : MonoBehaviour
{
    [SerializeField]
    private GameObject coinIcon;

    [SerializeField]
    AudioClip coinAudio;

    [SerializeField]
    private GameObject tapeIcon;

    [SerializeField]
    AudioClip tapeAudio;

    Transform coinTarget;
    Transform tapeTarget;

    List<GameObject> coinsList = new List<GameObject>();
    List<GameObject> tapesList = new List<GameObject>();

    void Awake()
    {                       
        // If several labels exist for one currency, the last one found becomes the target.
        if (coinTarget == null || tapeTarget == null)
        {
            CurrencyLabel[] currencyLabels = FindObjectsOfType<CurrencyLabel>();
            for (int i = 0; i < currencyLabels.Length; i++)
            {
                if (currencyLabels[i].currency == CurrencyType.COIN)
                    coinTarget = currencyLabels[i].icon;

                if (currencyLabels[i].currency == CurrencyType.CARTRIDGE)
                    tapeTarget = currencyLabels[i].icon;
            }
        }      
    }

    public void ShowFeedback(Vector3 initPos, CurrencyType currencyType)
    {        
        switch (currencyType)
        {
            case CurrencyType.COIN:
                StartCoroutine(FeedbackAnim(coinIcon, coinsList, initPos, coinTarget.position, coinAudio));
                break;
            case CurrencyType.CARTRIDGE:
                StartCoroutine(FeedbackAnim(tapeIcon, tapesList, initPos, tapeTarget.position, tapeAudio));
                break;
            // Any currency other than cartridge flies as coins to the coin label.
            default:
                StartCoroutine(FeedbackAnim(coinIcon, coinsList, initPos, coinTarget.position, coinAudio));
                break;
        }
    }

    private IEnumerator<WaitForSeconds> FeedbackAnim(GameObject icon, List<GameObject> goList, Vector3 initPos, Vector3 targetPos, AudioClip audio)
    {
        // Each burst uses ten icons.
        int maxLength = 10;

        GameObject[] currentIconsPool = new GameObject[maxLength];

        for (int i = 0; i < maxLength; i++)
        {
            currentIconsPool[i] = GetPooledObj(icon, goList, initPos);
            currentIconsPool[i].transform.position = initPos;

            // Scatters each icon up to 10 units in x and y from the start point over 2 s before
            // the icons fly off.
            float randomX = Random.Range(-10.0f, 10.0f);
            float randomY = Random.Range(-10.0f, 10.0f);

            Vector3 newPos = currentIconsPool[i].transform.position + new Vector3(randomX, randomY, 0f);

            iTween.MoveTo(currentIconsPool[i], iTween.Hash("position", newPos, "time", 2.0f, "easetype", "easeOutCirc"));
        }

        yield return new WaitForSeconds(0.5f);

        // The icons leave one at a time, 0.1 s apart; each plays the sound, moves to the target
        // over 0.75 s and shrinks to 0.6 scale.
        for (int i = 0; i < maxLength; i++)
        {
            if(audio != null)
                AudioManager.PlaySFX(audio,1f);
            iTween.MoveTo(currentIconsPool[i], iTween.Hash("position", targetPos, "time", 0.75f, "easetype", "easeInBack"));
            iTween.ScaleTo(currentIconsPool[i], new Vector3(0.6f, 0.6f, 0.6f), 0.75f);
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.25f);

        // Deactivating the icons returns them to their pool list for the next burst.
        for (int i = 0; i < currentIconsPool.Length; i++)
        {
            currentIconsPool[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Returns the first inactive object, reactivated at newPos; otherwise it instantiates a new
    /// one under this object and adds it to the list. Every returned object is active, so calls
    /// within one burst never return the same icon, and two overlapping bursts of one currency grow
    /// the list to 20.
    /// </summary>
    private GameObject GetPooledObj(GameObject prefab, List<GameObject> goList, Vector3 newPos)
    {
        for (int i = 0; i < goList.Count; i++)
        {
            if (goList[i].activeInHierarchy == false)
            {
                goList[i].SetActive(true);
                goList[i].transform.position = newPos;
                return goList[i];
            }
        }
        GameObject newIcon = Instantiate(prefab, newPos, prefab.transform.rotation, transform);
        goList.Add(newIcon);
        return newIcon;
    }
}

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ez.Pooly;

/// <summary>
/// One line of the kill feed ("killer → killed"), a pooled item that returns to the pool after
/// showTime seconds.
/// </summary>
public class KillFeedback : MonoBehaviour
{
    public Text killerText;
    public Text killedText;
    public float showTime;

    public void Setup(string killer, string killed)
    {
        killerText.text = killer;
        killedText.text = killed;
        StartCoroutine(IEDespawn());
    }

    IEnumerator IEDespawn()
    {
        yield return new WaitForSeconds(showTime);
        Pooly.Despawn(transform);
    }
}

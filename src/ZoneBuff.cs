/*
 * Gives a buff to tagged players while they are inside a trigger area and removes it when they
 * leave. Start wires the ZoneDetect events. Entry calls GainBuff and records the player in
 * playersInRange. Exit ends the first buff with that ID and drops the list entry. onPlayerBuffed
 * and onPlayerBuffRemoved let subclasses react after each change.
 */
using System.Collections.Generic;
using UnityEngine;


public class ZoneBuff : MonoBehaviour
{
    [Header("Buff")]

    bool isActivated;
    public Buff buffToApply;
    public ZoneDetect zoneDetect;

    public List<CharModel> playersInRange;
    public System.Action<CharModel> onPlayerBuffed;
    public System.Action<CharModel> onPlayerBuffRemoved;

    public virtual void Start()
    {
        isActivated = true;
        playersInRange = new List<CharModel>();
        zoneDetect.StartCollider();
        zoneDetect.onCollisionEnter += OnPlayerEntered;
        zoneDetect.onCollisionExit += OnPlayerExited;
    }

    private void OnPlayerEntered(Collider other)
    {
        if (!isActivated)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            ApplyBuff(other.GetComponent<CharModel>());
        }
    }

    private void OnPlayerExited(Collider other)
    {
        if (!isActivated)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            RemoveBuff(other.GetComponent<CharModel>());
        }
    }

    public void ApplyBuff(CharModel charModel)
    {
        charModel.buffController.GainBuff(buffToApply);
        // The player is added after GainBuff, so onPlayerBuffed handlers already see the entrant
        // in playersInRange. A player who enters twice is listed twice.
        playersInRange.Add(charModel);

        if (onPlayerBuffed != null)
            onPlayerBuffed.Invoke(charModel);
    }

    public void RemoveBuff(CharModel charModel)
    {
        // DestroyBuffByID ends only the first matching buff, so a stackable zone buff gained twice
        // leaves one running.
        charModel.buffController.DestroyBuffByID(this.buffToApply.ID);
        playersInRange.Remove(charModel);

        if (onPlayerBuffRemoved != null)
            onPlayerBuffRemoved.Invoke(charModel);
    }

    /// <summary>
    /// Strips the zone buff from anyone still inside so it does not outlive the zone, and stops
    /// listening to the detector.
    /// </summary>
    private void OnDestroy()
    {
        zoneDetect.onCollisionEnter -= OnPlayerEntered;
        zoneDetect.onCollisionExit -= OnPlayerExited;
        for (int i = 0; i < playersInRange.Count; i++)
        {
            if (playersInRange[i] != null)
            {
                playersInRange[i].GetComponent<BuffControl>().DestroyBuffByID(buffToApply.ID);
            }
        }
    }
}       

/*
 * On the Photon master client only, advances progress along path each frame at speed[n], where n
 * is the number of same-team characters the trigger handlers keep in charsOnRange. Once progress
 * passes the current stopPoint, movement halts and the debitCoin debit is enabled until payment
 * calls OnPointPaid, which advances stopPointStep and re-arms the debit. Reaching progress 1
 * raises onPathEnded once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainPath : MonoBehaviour
{
    public Transform[] path;
    /// <summary>
    /// Indexed by the number of characters in range, so it needs one entry more than the largest
    /// crowd; speed[0] applies when nobody is near.
    /// </summary>
    public float[] speed;
    public System.Action<TrainPath> onPathEnded;

    float progress;
    SphereCollider sphereCollider;

    public TouchDebitCoin debitCoin;
    public HashSet<CharModel> charsOnRange;
    public int team;
    public Material cargoMaterial;

    public float[] stopPoint;
    public int stopPointStep;
    private System.Action DebitPaid;

    // Use this for initialization
    void Start ()
    {
        sphereCollider = GetComponent<SphereCollider>();
        charsOnRange = new HashSet<CharModel>();
        DebitPaid += OnPointPaid;

        if (debitCoin != null)
        {
            debitCoin.SetupTouchDebit(team, DebitPaid);
        }
    }

    public void SetColor()
    {
        switch (team)
        {
            case 2: cargoMaterial.color = Color.blue; break;
            case 1: cargoMaterial.color = Color.red; break;
        }
    }

    void Move(float percentage)
    {
        if(percentage >= 1) //se der 100%
        {
            percentage = 1;
            if(onPathEnded != null)
            {
                onPathEnded(this);
            }
            // Clearing the callback keeps later frames, which still arrive here with progress at
            // or above 1, from raising it again.
            onPathEnded = null;
            return;
        }

        iTween.PutOnPath(gameObject, path, progress);
        // The facing aims at the point 0.05 further along the path than the given percentage.
        transform.LookAt(iTween.PointOnPath(path, percentage + .05f));
    }

    void LateUpdate ()
    {
        if (!PhotonNetwork.isMasterClient) return;

        // While a stop point is pending and already passed, movement freezes and the coin debit
        // stays open until OnPointPaid advances stopPointStep. A cargo without a debit has nothing
        // to pay, so it does not stop.
        if (debitCoin != null && stopPoint.Length - 1 >= stopPointStep && stopPoint[stopPointStep] < progress)
        {
            if(!debitCoin.debitEnabled)
                debitCoin.debitEnabled = true;

            return;
        }
        else if(debitCoin != null && debitCoin.debitEnabled)
            debitCoin.debitEnabled = false;

        progress += speed[charsOnRange.Count] * Time.deltaTime;
        Move(progress);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any trigger entry rescans the whole sphere and adds every same-team Player inside it;
        // the HashSet stops a character that is added again from being counted twice.
        var colliders = Physics.OverlapSphere(transform.position, sphereCollider.radius);

        foreach (var item in colliders)
        {
            if (item.CompareTag("Player"))
            {
                CharModel cm = item.GetComponent<CharModel>();

                if (cm.team == team)
                {
                    charsOnRange.Add(cm);
                }
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && charsOnRange.Contains(other.GetComponent<CharModel>()))
        {
            charsOnRange.Remove(other.GetComponent<CharModel>());
        }
    }

    private void OnPointPaid()
    {
        stopPointStep++;
        if (debitCoin != null)
        {
            debitCoin.SetupTouchDebit(team, DebitPaid);
        }
    }
}

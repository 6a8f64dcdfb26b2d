/*
 * When picked up, adds value to the local Photon player's Coins in MatchFSM.players, but only when
 * coin is set.
 */
using UnityEngine;

public class ItemsCollectables : MonoBehaviour
{
    GameObject obj;
    public float thrust;
    public int value;

    [Header("Item Name")]
    public bool coin;

    // Use this for initialization
    void Start()
    {
        obj = gameObject;
    }

    void OnPickedUp(PickupCoin item)
    {
        if (coin)
        {
            MatchFSM.players[PhotonNetwork.player].Coins += value;
        }
    }
}

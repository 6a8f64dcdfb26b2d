/*
 * Deals valorDamage to a Player-tagged collider entering the trap, through that object's Health
 * component.
 */
using UnityEngine;

public class TrapHit : MonoBehaviour
{
    public int valorDamage;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            var objHealth = collision.GetComponent<Health>();

            if (PhotonNetwork.offlineMode)
            {
                objHealth.Damage(valorDamage, false, null);
            }
            else
            {
                // When online, damage is applied only on the client that owns this player's
                // PhotonView.
                if (objHealth.photonView.isMine)
                {
                    objHealth.Damage(valorDamage, false, null);
                }
            }
        }
    }
}

/*
 * A trigger volume that deals a fixed damage amount, optionally flagged critical, to any collider
 * tagged Player that enters it. It passes no attacker to Health.Damage.
 */
using UnityEngine;

public class AreaExplosion : MonoBehaviour {

    public int damage;
    public bool isCritical;

    void OnTriggerEnter(Collider collision)
    {       
        if (collision.gameObject.tag == "Player")        
        {
            Debug.LogError("COLOCAR O CHARMODEL NO LUGAR DO NULL, A AREA PRECISA FALAR QUAL JOGADOR CRIOU");
            collision.gameObject.GetComponent<Health>().Damage(damage, isCritical, null);
        }       
    }

}

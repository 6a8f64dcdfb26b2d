/*
 * Spawns floating numbers from the "TextDamage" pool when the linked Health reports damage or
 * healing. The handlers are attached in OnEnable and detached in OnDisable, so the text appears
 * only while this component is enabled. Damage picks a critical or normal style from the event
 * flag, and healing always uses the healing style.
 */
using Ez.Pooly;
using UnityEngine;

public class DamageText : MonoBehaviour
{
    [SerializeField]
    private Health health;
    Vector3 textPosition;
    float randomPositionX;

    void OnEnable()
    {
        // With no Health assigned in the Inspector, nothing is attached and no text ever spawns.
        if (health != null)
        {
            health.onDamageTaken += SpawnText;
            health.onHeal += SpawnHealingText;
        }

    }

    void OnDisable()
    {
        if (health != null)
        {
            health.onDamageTaken -= SpawnText;
            health.onHeal -= SpawnHealingText;
        }
    }

    void SpawnText(int damage, bool isCritical)
    {
        // The integer Random.Range excludes its maximum, so the offset is -1 or 0. It is applied
        // to x and z alike, which puts the text either in place or one unit back on both axes.
        randomPositionX = Random.Range(-1, 1);
        textPosition = new Vector3(transform.position.x + randomPositionX, transform.position.y, transform.position.z + randomPositionX);
        // The text spawns at this object's position and is then moved to the offset point.
        Transform damageText = Pooly.Spawn("TextDamage", transform.position, Quaternion.identity);
        damageText.position = textPosition;
        if (isCritical)
        {
            damageText.gameObject.GetComponent<DamageTextManager>().SetText(damage, DamageTextType.CRITICAL);
        }
        else
        {
            damageText.gameObject.GetComponent<DamageTextManager>().SetText(damage, DamageTextType.NORMAL);
        }
    }

    void SpawnHealingText(int value, bool isCritical)
    {
        randomPositionX = Random.Range(-1, 1);
        textPosition = new Vector3(transform.position.x + randomPositionX, transform.position.y, transform.position.z + randomPositionX);
        Transform damageText = Pooly.Spawn("TextDamage", transform.position, Quaternion.identity);
        damageText.position = textPosition;
        // Always the healing style; the isCritical argument is not used here.
        damageText.gameObject.GetComponent<DamageTextManager>().SetText(value, DamageTextType.HEALING);
    }
}

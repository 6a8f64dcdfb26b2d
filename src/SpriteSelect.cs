/*
 * Each time the object is enabled, it waits briefly and then copies the HUD manager's currently
 * targeted enemy into _followPoint. Start finds the HUD manager and an optional enemy state
 * component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteSelect : MonoBehaviour
{

    public Transform _followPoint;
    [HideInInspector]
    public HudManager hudManager;
    [HideInInspector]
    public StateControlEnemy controlEnemy;

    private IEnumerator IEFollowTarget()
    {
        // OnEnable runs before Start, so this delay lets Start assign hudManager before the next
        // line reads it.
        yield return new WaitForSeconds(0.05f);
        _followPoint = hudManager.charModel.targetedEnemy;
    }

    private void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        // controlEnemy stays null when this object has no StateControlEnemy.
        if (GetComponent<StateControlEnemy>() != null)
        {
            controlEnemy = GetComponent<StateControlEnemy>();

        }
    }

    void OnEnable()
    {
        StartCoroutine(IEFollowTarget());
    }
}

/*
 * Base ScriptableObject for transition checks; each Decide inspects the controller and returns
 * whether to switch.
 */
using UnityEngine;


public abstract class DecisionEnemy : ScriptableObject
{
    public abstract bool Decide(StateControlEnemy controller);
}

/*
 * Base ScriptableObject for state behaviours, each applied through Act to the controller it is
 * given.
 */
using UnityEngine;

public abstract class EnemyAction : ScriptableObject
{
    public abstract void Act(StateControlEnemy controller);
}

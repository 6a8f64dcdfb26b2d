/*
 * Moves from idle to patrol once idleTime has passed on the controller's second timer. At that
 * point it sets the Patrol bool on and the other listed bools off, so the walking pose starts with
 * the transition.
 */
using UnityEngine;

public class GoToPatrol : DecisionEnemy
{

    public GoToPatrol() { }

    public override bool Decide(StateControlEnemy controller)
    {
        return Patrol(controller);
    }

    private bool Patrol(StateControlEnemy controller)
    {
        bool patrol = controller.CheckifCountDownElapsed2(controller.enemyStats.idleTime);
        if (patrol == true)
        {
            SetUpAnimation(controller);
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Chase is not touched here; EnemyAnimator.UpdateAnimation drives that bool.
    /// </summary>
    void SetUpAnimation(StateControlEnemy controller)
    {
        controller.enemyAnimator.animaZombie.SetBool("Patrol", true);
        controller.enemyAnimator.animaZombie.SetBool("Idle", false);
        controller.enemyAnimator.animaZombie.SetBool("Investigate", false);
        controller.enemyAnimator.animaZombie.SetBool("Listen", false);
        controller.enemyAnimator.animaZombie.SetBool("NotFound", false);
    }
}

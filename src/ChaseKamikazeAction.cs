/*
 * Drives a suicide chase: each Act call steers the enemy's agent at a boosted speed toward its
 * chase target and blows the enemy up once it is close enough.
 */
using UnityEngine;

public class ChaseKamikazeAction : EnemyAction
{
    public float multiplySpeed;
    public override void Act(StateControlEnemy controller)
    {
        AttackKamikaze(controller);
    }

    void AttackKamikaze(StateControlEnemy controller)
    {
        var dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);


        // Chase speed scales the controller's current speed, so 3 × 1.5 gives 4.5.
        controller.agent.speed = controller.currentSpeed * multiplySpeed;
        controller.agent.destination = controller.chaseTarget.position;

        // Distance is measured from the eye, not the body. Under 2 units the enemy zeroes its hp,
        // spawns both effects, is despawned and then runs Death.
        if (dist < 2){

            controller.health.hp = 0;
            Ez.Pooly.Pooly.Spawn("ExplosionZombieDeath", controller.transform.position, Quaternion.identity);
            Ez.Pooly.Pooly.Spawn("Explosion", controller.transform.position, Quaternion.identity);
            controller.death = false;
            Ez.Pooly.Pooly.Despawn(controller.transform);
            controller.Death();
        }
    }
}

/*
 * Keeps an enemy's Animator in step with its state machine and combat. UpdateAnimation turns on
 * the bool for the matching named state and turns the others off. ControlBaseAnimation sets walk
 * speed from the agent's velocity. The attack and area-attack coroutines set a bool, wait, then
 * clear it. The attack coroutine also restarts the NavMesh agent that attack actions stop, and the
 * chase state drives the controller's explodeZombie flag. Health is looked up among the children
 * at Start, and UpdateAnimation relies on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class EnemyAnimator : MonoBehaviour
{
	public bool startAtivo;

	public Animator animaZombie;

	public StateControlEnemy stateControl;
	private Health health;

	[Header("Animation Stats")]
	[HideInInspector]
	public float movementSpeed;

	/// <summary>
	/// Index 0 serves as the attack bool and index 2 as the death bool; index 1 of
	/// animationParametersInt selects the attack variant.
	/// </summary>
	public string[] animationParametersBools;
	public string[] animationParametersInt;
    [HideInInspector]
    public int whichBaseAnimation = 0;
	[HideInInspector]
	public int whichAttackAnimation=0;
	[HideInInspector]
	public int whichDamageAnimation=0;
	[HideInInspector]
	public int whichDeathAnimation=0;
	[HideInInspector]
	public bool attack;
	public float delayAnimationAttack;
	private int whichAnimation;

	private void Start()
	{		
		health = gameObject.GetComponentInChildren<Health>();
	}

	public IEnumerator IEAreaAttackAnimation()
	{
		animaZombie.SetBool("AreaAttack", true);
		yield return new WaitForSeconds(1f);
		// The explosion spawns at the enemy's position one second after the area-attack pose
		// begins.
		Pooly.Spawn("ExplosionAreaAttack", transform.position, Quaternion.Euler(0, 0, 0));
		animaZombie.SetBool("AreaAttack", false);
	}

	public void SetupBasicAnimation() // Método para definir a animação do personagem
	{
		// Integer Random.Range excludes its upper bound, so the death variant is 0, 1 or 2.
		whichDeathAnimation = Random.Range(0, 3);
		animaZombie.SetInteger("WhichDeath", whichDeathAnimation);	
	}

	public void ControlBaseAnimation(float velocytiMagnitude, float agenteSpeed) // Método para definir a animação do personagem
	{
		if(animaZombie == null)
        {
			return;
        }

		// Walk speed is the agent's velocity divided by its configured speed; for example,
		// velocity 1.5 with speed 3 gives 0.5.
		movementSpeed = (1 * velocytiMagnitude) / agenteSpeed;
		animaZombie.SetFloat("WalkSpeed", movementSpeed);
	}

	public void AttackAnimation()
	{
		// Picks one of three attack variants, 0 to 2, for the animator's integer parameter.
		whichAnimation = Random.Range(0, 3);
		animaZombie.SetInteger(animationParametersInt[1], whichAnimation);
		animaZombie.SetBool(animationParametersBools[0], true);
		StartCoroutine(IEAttack());
	}

	private IEnumerator IEAttack()
	{
		attack = true;
		// The realtime wait ignores Time.timeScale, so the attack keeps its length in slowed time.
		yield return new WaitForSecondsRealtime(delayAnimationAttack);
		animaZombie.SetBool(animationParametersBools[0], false);
		// Only an enabled agent is resumed; a disabled agent, as while holding the player, is left
		// alone.
		if (stateControl.agent.enabled == true)
		{
			stateControl.agent.isStopped = false;
		}
		attack = false;
	}

	public void DeathAnimation()
	{
		int whichDeath = Random.Range(0, 3);
		if (animaZombie != null && animaZombie.isInitialized)
		{
			animaZombie.SetBool(animationParametersBools[2], true);
			
		}
		
	}

	public void UpdateAnimation()
	{
		// Nothing is updated once hp reaches zero, which leaves the death bools in place.
		if (health.hp > 0 && animaZombie.isInitialized)
		{
			// Each bool is set true only when the current state's name matches its entry in
			// stateNames at indices 1 to 6, so the matching state's bool is on and the rest are
			// off.
			if (stateControl.currentState.name == stateControl.stateNames[1])
			{
				animaZombie.SetBool("Idle", true);
			}
			else
			{
				animaZombie.SetBool("Idle", false);
			}

			if (stateControl.currentState.name == stateControl.stateNames[2])
			{
				animaZombie.SetBool("Patrol", true);
			}
			else
			{
				animaZombie.SetBool("Patrol", false);
			}

			if (stateControl.currentState.name == stateControl.stateNames[3])
			{
				animaZombie.SetBool("Investigate", true);
			}
			else
			{
				animaZombie.SetBool("Investigate", false);
			}

			if (stateControl.currentState.name == stateControl.stateNames[4])
			{
				animaZombie.SetBool("Chase", true);
				// explodeZombie follows the chase state and is true only while chasing.
				stateControl.explodeZombie = true;
				
			}
			else
			{
				animaZombie.SetBool("Chase", false);
				stateControl.explodeZombie = false;
			}

			if (stateControl.currentState.name == stateControl.stateNames[5])
			{
				animaZombie.SetBool("NotFound", true);
			}
			else
			{
				animaZombie.SetBool("NotFound", false);
			}

			if (stateControl.currentState.name == stateControl.stateNames[6])
			{
				animaZombie.SetBool("Listen", true);
			}
			else
			{
				animaZombie.SetBool("Listen", false);
			}
		}		
	}
}

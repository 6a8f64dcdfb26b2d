/*
 * Controls a worm enemy that chases the player, latches onto a random grab point on them, and then
 * damages them at a fixed interval. Enabling resets it through a staged coroutine, and Update does
 * nothing while playerPosition is null. Update chases while not grabbing and attacks once grabbed.
 * Reaching the player starts IEMovoTo, which tweens the worm onto the grab point and parents it
 * there. Death, caused by a Bullet-tagged trigger or by Health's onDeath, spawns an effect and
 * despawns the worm.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using Ez.Pooly;

public class WormControl : MonoBehaviour
{
	[HideInInspector] public Health health;
	public float currentSpeed;
	public float maxSpeed;
	public float minSpeed;
	public float dist;
	[HideInInspector] public Transform playerPosition;
	public Transform grabPoint;
	private int whichGrabPoint;
	private bool grab;

	[Header("Worm Attack")]
	public float delayAttack;
	private float timeDelay;

	[Header("Worm Elements")]
	public Animator animaWorm;
	public NavMeshAgent agent;
	public BoxCollider boxCollider;
	public GameObject shadowmSprite;
	public HudManager hudManager;

	private void FindoPointParent()
	{
		if (playerPosition != null)
		{
			// Picks one of the player's CharView wormPoints at random.
			whichGrabPoint = Random.Range(0, playerPosition.GetComponent<CharView>().wormPoints.Count);
			grabPoint = playerPosition.GetComponent<CharView>().wormPoints[whichGrabPoint];
		}
	}


	private IEnumerator OnEnableObj()
	{
		grab = false;
		// The collider stays off for the first 0.2 s. This also keeps Movement from grabbing
		// before a grab point has been chosen.
		boxCollider.enabled = false;
		agent.enabled = true;
		shadowmSprite.SetActive(true);

		yield return new WaitForSeconds(0.1f);
		currentSpeed = Random.Range(minSpeed, maxSpeed);
		agent.speed = currentSpeed;

		yield return new WaitForSeconds(0.1f);
		boxCollider.enabled = true;
		FindoPointParent();

	}

	private IEnumerator IEMovoTo()
	{
		grab = true;
		shadowmSprite.SetActive(false);
		animaWorm.SetBool("Attack", true);

		iTween.MoveTo(gameObject, grabPoint.transform.position, 0.2f);
		boxCollider.enabled = false;
		// The agent is turned off so it no longer moves the worm during and after the tween.
		agent.enabled = false;


		yield return new WaitForSeconds(0.3f);

		hudManager.weaponUI.ShakeButtonMelee();
		playerPosition.GetComponent<CharModel>().wormsList.Add(this);
		// Parenting makes the worm follow the player from now on.
		this.transform.parent = grabPoint.transform;

	}

	private void OnEnable()
	{
		StartCoroutine(OnEnableObj());
	}

	private void OnTriggerEnter(Collider other)
	{
		// BULLET
		if (other.gameObject.tag == "Bullet")
		{
			Death();
		}
	}

	private void Start()
	{
		health = GetComponent<Health>();
		health.onDeath += Death;
		hudManager = (HudManager)FindObjectOfType(typeof(HudManager));
	}

	private void Update()
	{
		if (playerPosition != null)
		{
			if (!grab)
			{
				Movement();
			}
			else
			{
				Attack();
			}
		}
	}

	private void Movement()
	{
		Vector3 targetPosition = playerPosition.transform.position;
		Quaternion lookRotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
		// Each frame the worm turns a share of Time.deltaTime × 5 toward the player, about 8% at
		// 60 fps.
		transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);

		if (agent.enabled)
		{
			agent.destination = playerPosition.position;
		}
		
		dist = Vector3.Distance(playerPosition.position, transform.position);
		// IEMovoTo disables the collider and sets grab right away, so this fires once per grab.
		if (dist < 1.5f && boxCollider.enabled)
		{
			StartCoroutine(IEMovoTo());
		}
	}

	private void Attack()
	{

		// damage health player
		if (timeDelay > delayAttack)
		{
			// Damage lands once timeDelay exceeds delayAttack. With delayAttack 1 that is about
			// once a second, 1 hp each time, along with a skin and animation hit effect.
			playerPosition.transform.GetComponent<Health>().Damage(1, false, null);
			playerPosition.transform.GetComponent<CharView>().textureChange.DamageSkins(1, false);
			playerPosition.transform.GetComponent<CharView>().AnimaDamage();
			timeDelay = 0;
		}
		else
		{
			timeDelay += Time.deltaTime;
		}

	}

	public void Death()
	{
		// Both death paths end here. Despawning hands the worm back to the pool, and the next
		// enable runs the reset.
		Pooly.Spawn("ExplosionZombieHead", transform.position, Quaternion.identity);
		Pooly.Despawn(transform);

		

	}

}

/*
 * Receives bullet hits on an object and passes them to its Health component and, for interactive
 * props, to a hit animation, then records the last shooter. Start decides isMine: a character
 * counts as local only if it is not a bot and, when a photon view exists, that view is owned here.
 * BloodColor maps zombieName to a coloured blood effect and a random splat variant, both spawned
 * from the pool.
 */
using Ez.Pooly;
using UnityEngine;

public class BulletDetect : MonoBehaviour
{
    Health health;
    public AnimaItens interactiveItems;
    public string zombieName;
    int whichBlood = 0;
    public int[] teamImmunity;
    public int myTeam;

    public bool isMine = false;
    public bool objInteractive;

    public CharModel shooter;


    void Start () {
        health = GetComponent<Health>();

        if(objInteractive)
        	interactiveItems = GetComponent<AnimaItens>();

	    // isMine stays false for objects without a CharModel, and for bots.
	    if (GetComponent<CharModel>() != null)
		    isMine = !GetComponent<CharModel>().isBot;

	    if (isMine && gameObject.GetPhotonView() != null)
		    isMine = gameObject.GetPhotonView().isMine;
	}


	/// <summary>
	/// A hit from a shooter whose view belongs to another client is ignored here; that client
	/// applies it.
	/// </summary>
	public void Hit(int damage, bool isCritical, CharModel _shooter)
	{

		if (_shooter != null)
		{
			if (!_shooter.photonView.isMine)
			{
				return;
			}
		}

		// Without a Health component the hit still plays the animation and records the shooter.
		if (health != null)
		{
			health.Damage(damage, isCritical, _shooter);
		}

		if (interactiveItems != null)
		{
			interactiveItems.RandomAnimationHit();
		}

		shooter = _shooter;

	}

	void BloodColor()
	{
		if (zombieName == "ZombieSlow")
		{
			// The integer Random.Range excludes its upper bound, so this picks splats 4 to 6; each
			// branch below uses its own band of three numbers.
			whichBlood = UnityEngine.Random.Range(4, 7);
			Vector3 pos = transform.position;
			Pooly.Spawn("Blood_Purple", pos, Quaternion.Euler(0,0,0));
			Pooly.Spawn("Blood_S" + whichBlood, pos, Quaternion.Euler(90, 0, 0));

		}
		if (zombieName == "Zombie" || zombieName == "FatZombie")
		{
			whichBlood = UnityEngine.Random.Range(13, 16);
			Vector3 pos = transform.position;
			Pooly.Spawn("Blood_Blue", pos, Quaternion.Euler(0, 0, 0));
			Pooly.Spawn("Blood_S" + whichBlood, pos, Quaternion.Euler(90, 0, 0));
		}

		if (zombieName == "ZombieFast")
		{
			whichBlood = UnityEngine.Random.Range(10, 13);
			Vector3 pos = transform.position;
			Pooly.Spawn("Blood_Red", pos, Quaternion.Euler(0, 0, 0));
			Pooly.Spawn("Blood_S" + whichBlood, pos, Quaternion.Euler(90, 0, 0));
		}

		if (zombieName == "BodyBuilder")
		{
			whichBlood = UnityEngine.Random.Range(7, 10);
			Vector3 pos = transform.position;
			Pooly.Spawn("Blood_Pink", pos, Quaternion.Euler(0, 0, 0));
			Pooly.Spawn("Blood_S" + whichBlood, pos, Quaternion.Euler(90, 0, 0));
		}
	}

}

/*
 * Shows a held ball and then throws it as a projectile. CreateBall makes the held ball visible,
 * and RemoveBall hides it and fires a BulletManager copy from the muzzle. Offline the copy comes
 * from the Pooly pool. Online, only the owner of this object's PhotonView creates a networked
 * copy, so each throw is made once.
 */
using Ez.Pooly;
using UnityEngine;

public class EnemyEventBall : MonoBehaviour
{
	public GameObject ballThrow;
	public Transform Muzzle;

	public GameObject ballThrowPrefab;

	public int damage;
	public float speed;
	public float range;
	public int team;
	private PhotonView photonView;

	private bool offlineMode;

	public void Awake()
	{
		photonView = Extensions.GetPhotonView(gameObject);
	}

	private void Start()
	{
		offlineMode = PhotonNetwork.offlineMode;
	}

	public void CreateBall()
	{
		ballThrow.SetActive(true);
	}

	public void RemoveBall(){
		
		ballThrow.SetActive(false);
		FireBall();
	}

	private void FireBall()
	{
		Transform ball = null;

		if (PhotonNetwork.offlineMode)
		{
            ball = Pooly.Spawn(ballThrowPrefab.transform, Muzzle.position, Muzzle.rotation);
    
            // Bullet speed is speed × 20, so 0.5 gives 10.
            ball.GetComponent<BulletManager>().Fire(damage, false, speed * 20f, range, null, null, true);
    
        }
        else
		{
			if (photonView.isMine)
			{
				GameObject ballObject = PhotonNetwork.Instantiate(ballThrowPrefab.name, Muzzle.position, Muzzle.rotation, 0);
				// Ownership of the new ball goes to the local player.
				Extensions.GetPhotonView(ballObject).TransferOwnership(PhotonNetwork.player);
				ball = ballObject.transform;

				ball.GetComponent<BulletManager>().Fire(damage, false, speed * 20f, range, null, null, photonView.isMine);
			}
		}
	}
}

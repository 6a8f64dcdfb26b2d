/*
 * Handles coins that characters pick up and drop. Offline, touching a Player spawns a TakeCoin
 * effect, credits CoinManager and destroys the coin. Online, only a touch by a locally owned
 * Player view sends PunPickupCoin to every client. Each client credits value only if the stored
 * picker is its own player, and the master destroys the networked coin. DropAll turns the local
 * player's coin count into scene coins and sets it to zero.
 */
using Ez.Pooly;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PickupCoin : Photon.MonoBehaviour
{
	public bool PickupOnTrigger;
	public bool PickupIsMine;
	public bool PickupCoinOffline;
	public int value;

	public int ViewID { get { return photonView.viewID; } }

	public bool SentPickup;
	public AudioClip audioCoin;

	private Transform pickerTransform;

	private void Start()
	{
		if (PhotonNetwork.offlineMode)
		{
			PickupCoinOffline = true;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		PhotonView otherPv = other.GetComponent<PhotonView>();
		if (PickupOnTrigger && otherPv != null && otherPv.isMine && other.gameObject.CompareTag("Player") && !PickupCoinOffline)
		{
			pickerTransform = other.gameObject.transform;
			Pickup();
			if (audioCoin != null) AudioManager.PlaySFX(audioCoin);
		}

		if (other.gameObject.CompareTag("Player") && PickupCoinOffline)
		{
			Pooly.Spawn("TakeCoin", transform.position, Quaternion.identity);
			FindObjectOfType<CoinManager>().TakeCoin();
			Destroy(gameObject);
			if (audioCoin != null) AudioManager.PlaySFX(audioCoin);
		}

	}

	public void Pickup()
	{
		// SentPickup blocks repeat RPCs while one is pending; PunPickupCoin clears it when this
		// client's own message comes back.
		if (SentPickup)
		{
			return;
		}
		SentPickup = true;
		this.gameObject.GetPhotonView().RPC("PunPickupCoin", PhotonTargets.AllViaServer);
	}

	public void Drop()
	{
		if (PickupIsMine)
		{
			this.gameObject.GetPhotonView().RPC("PunRespawn", PhotonTargets.AllViaServer);
		}
	}

	public static void DropAll()
	{
		if (PhotonNetwork.offlineMode)
			return;

		// Drops one Coin scene object per coin held, all at the player's position: three coins
		// drop three.
		for (int i = 0; i < MatchFSM.players[PhotonNetwork.player].Coins; i++)
		{
			PhotonNetwork.InstantiateSceneObject("Coin", MatchFSM.players[PhotonNetwork.player].transform.position, Quaternion.identity, 0, null);
		}
		MatchFSM.players[PhotonNetwork.player].Coins = 0;
	}

	[PunRPC]
	public void PunPickupCoin(PhotonMessageInfo msgInfo)
	{
		if (msgInfo.sender.IsLocal)
		{
			this.SentPickup = false;
		}

		if (!gameObject.GetActive())
		{
			return;
		}

		PickupIsMine = msgInfo.sender.IsLocal;

		if (pickerTransform == MatchFSM.players[PhotonNetwork.player].transform)
		{
			MatchFSM.players[PhotonNetwork.player].Coins += value;
		}

		if (PhotonNetwork.isMasterClient)
		{
			PhotonNetwork.Destroy(photonView);
		}
	}

}

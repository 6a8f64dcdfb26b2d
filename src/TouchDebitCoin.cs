/*
 * A paid touch point whose remaining debit is kept in sync over Photon. Setting debit only sends
 * RPCSetDebit; the field and label change when the RPC arrives, and each client then fires
 * onFullyPaid at zero or below. DoDebit spends the local player's coins: progressive points take
 * whatever is there, non-progressive ones need the full price at once.
 */
using TMPro;
using UnityEngine;
using Action = System.Action;

public class TouchDebitCoin : MonoBehaviour
{
	public int price; // the price of the touch
	[SerializeField]
	private int _debit; // when full paid, call the event
	private bool _debitEnabled;
	public TextMeshPro priceLabel; // to set the remaining debit
	public bool isProgressive; // writes the remaining value when debit not completed
	public int team;
	public Action onFullyPaid;
	[HideInInspector]
	public CoinManager coinManager;
	
	[PunRPC]
	private void RPCSetDebitEnable(bool isEnabled)
	{
		_debitEnabled = isEnabled;
	}

	public bool debitEnabled
	{ 
		get
		{
			return _debitEnabled;
		}
		set
		{
			// Sets the local field at once as well as on all clients through the server.
			gameObject.GetPhotonView().RPC("RPCSetDebitEnable",PhotonTargets.AllViaServer,value);
			_debitEnabled = value;
		}
	}
	
	public int debit
	{
		get
		{
			return _debit;
		}
		set
		{
			gameObject.GetPhotonView().RPC("RPCSetDebit", PhotonTargets.AllViaServer, value);
		}
	}

	[PunRPC]
	void RPCSetDebit(int value)
	{
		this._debit = value;
		
		priceLabel.text = _debit.ToString();

		if (_debit <= 0)
		{
			if (onFullyPaid != null)
				onFullyPaid();
		}
	}
	
	private void Start()
	{
		coinManager = FindObjectOfType<CoinManager>();
	}

	private void OnEnable()
	{
		priceLabel.gameObject.SetActive(true);

	}

	void OnDisable()
	{
		priceLabel.gameObject.SetActive(false);
	}

	public void SetupTouchDebit(int _team, Action paidEvent)
	{
		onFullyPaid = paidEvent;
		this.team = _team;
		this.priceLabel.text = price.ToString();
		// The label shows the price at once; the RPC then resets debit to price everywhere.
		debit = price;
	}
	
	public void DoDebit()
	{
		if (!PhotonNetwork.offlineMode) coinManager.currentCoin = MatchFSM.localPlayer.Coins;
		if (isProgressive)
		{
			// Progressive example: debit 10 with 4 coins leaves debit 6 and 0 coins; with 12 coins
			// it leaves 2 coins and debit 0.
			if (coinManager.currentCoin >= debit)
			{
				coinManager.currentCoin -= debit;
				debit = 0;
				
			}
			else
			{
				debit -= coinManager.currentCoin;
				coinManager.currentCoin = 0;
				
			}	
		}
		else
		{
			if (coinManager.currentCoin >= price)
			{
				coinManager.currentCoin -= price;	
				debit = 0;
				coinManager.UpdateTextCoin();
				
			}
			
		}
		if (!PhotonNetwork.offlineMode) MatchFSM.localPlayer.Coins = coinManager.currentCoin;
		
		
		
	}
	
	
	
}

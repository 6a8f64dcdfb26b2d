/*
 * Shows one currency balance from CurrencyManager in a Text, using the Text on the same object
 * when none is assigned. While enabled it is subscribed to the manager's update event, so each
 * fetched balance redraws the label. OnEnable and Start also draw the value already held.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyLabel : MonoBehaviour {

	public Text text;
	public CurrencyType currency;
	public Transform icon;
	
	// Use this for initialization
	void OnEnable () {
		// Subscribing on enable and unsubscribing on disable keeps disabled labels from refreshing
		// and prevents double subscription after re-enabling.
		CurrencyManager.Instance.onCurrencyUpdated += Refresh;
		if(text == null)
			text = GetComponent<Text>();

		switch(currency)
		{
			case CurrencyType.SODA:
				text.text = CurrencyManager.Instance.Soda.ToString();
			break;
			case CurrencyType.CARTRIDGE:
				text.text = CurrencyManager.Instance.Cartridge.ToString();
			break;
			case CurrencyType.COIN:
				text.text = CurrencyManager.Instance.Coin.ToString();
			break;
			case CurrencyType.FAME:
				text.text = CurrencyManager.Instance.Fame.ToString();
			 break;
		}
	}


    private void OnDisable()
    {
        CurrencyManager.Instance.onCurrencyUpdated -= Refresh;
    }

    public void Refresh()
	{
        if (text == null)
            text = gameObject.GetComponent<Text>();

        // A currency value outside these four cases leaves the text unchanged.
        switch (currency)
        {
            case CurrencyType.SODA:
                text.text = CurrencyManager.Instance.Soda.ToString();
                break;
            case CurrencyType.CARTRIDGE:
                text.text = CurrencyManager.Instance.Cartridge.ToString();
                break;
            case CurrencyType.COIN:
                text.text = CurrencyManager.Instance.Coin.ToString();
                break;
            case CurrencyType.FAME:
                text.text = CurrencyManager.Instance.Fame.ToString();
                break;
        }
    }

    void Start () {
        Refresh();
    }
}

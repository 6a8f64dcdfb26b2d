/*
 * Grants test currency and opens the ad mediation suite from a panel that Start shows only in
 * debug builds or in the macOS or Windows editor; each grant adds 500 of one currency type.
 */
using UnityEngine;


public class CheatCodes : MonoBehaviour
{

	public GameObject panel;

    void Start()
    {
		if (Debug.isDebugBuild || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor )
		{
			panel.SetActive(true);
		}
    }

	public void GiveEXP()
	{
		Singleton<CurrencyManager>.Instance.GrantCurrency(500, CurrencyType.FAME);
	}

	public void GiveGold()
	{
		Singleton<CurrencyManager>.Instance.GrantCurrency(500, CurrencyType.COIN);
	}

	public void GiveCartridge()
	{
		Singleton<CurrencyManager>.Instance.GrantCurrency(500, CurrencyType.CARTRIDGE);
	}

	public void ShowHeyzapMediation()
	{
		AdsManager.ShowMediationSuite();

	}

}

using UnityEngine;

public class AlertHandler : Singleton<AlertHandler> {

    //Quantos heros estão disponíveis de comprar
    public int heroAlert;
    //Quantos ws estão disponíveis de comprar
    public int weaponAlert;
    public bool firtTimeLog;

    /// <summary>
    /// Counts persist in PlayerPrefs. The setters write only to PlayerPrefs, so the fields change
    /// only when this is called again.
    /// </summary>
    public void LoadAlertCheck()
    {
        heroAlert = PlayerPrefs.GetInt("HeroAlert", 0);
        weaponAlert = PlayerPrefs.GetInt("WeaponAlert", 0);
    }

    public void HeroAlert(int _heroAlert)
    {
        PlayerPrefs.SetInt("HeroAlert", _heroAlert);
    }

    public void WeaponAlert(int _weaponAlert)
    {
        PlayerPrefs.SetInt("WeaponAlert", _weaponAlert);
    }

    
}

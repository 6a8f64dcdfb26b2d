using UnityEngine;

/// <summary>
/// Signs in to the game services once the account is loaded.
/// </summary>
public class StartGoogleServices : MonoBehaviour
{
    public void Autenticate()
    {
        GameServices.SingIn();
    }
}

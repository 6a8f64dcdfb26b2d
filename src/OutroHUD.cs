/*
 * Button handlers that despawn every pooled clone and spawn quantosZombies copies of the named
 * Pooly item at refPointZombietest, and that raise or lower that count and display it.
 */
using UnityEngine;
using Ez.Pooly;
using UnityEngine.UI;

public class OutroHUD : MonoBehaviour
{
    public Transform refPointZombietest;

    public int quantosZombies;
    public Text textoQuantosZombies;

    #region button functions
    public void BotaoTrocaZombie(string qualZombie)
    {
        Pooly.DespawnAllClones();
        for (int i = 0; i < quantosZombies; i++)
        {
            Pooly.Spawn(qualZombie, refPointZombietest.position, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    public void BotaoMaisZombies()
    {
        quantosZombies = quantosZombies + 1;
        textoQuantosZombies.text = quantosZombies.ToString();
    }

    public void BotaoMenosZombies()
    {
        quantosZombies = quantosZombies - 1;
        // Lowering stops at 1; the plus button has no upper limit.
        if (quantosZombies < 1)
        {
            quantosZombies = 1;
        }
        textoQuantosZombies.text = quantosZombies.ToString();
    }
    #endregion
}

/*
 * Shows one of the first three mapas, chosen by index, and hides the other two; an index other
 * than 0, 1 or 2 changes nothing.
 */
using UnityEngine;

public class MapaMainMenu : MonoBehaviour
{

    public GameObject[] mapas;

    public void LoadMapa(int qualMapa)
    {
        if (qualMapa == 0)
        {
            mapas[0].SetActive(true);
            mapas[1].SetActive(false);
            mapas[2].SetActive(false);
        }
        if (qualMapa == 1)
        {
            mapas[0].SetActive(false);
            mapas[1].SetActive(true);
            mapas[2].SetActive(false);
        }
        if (qualMapa == 2)
        {
            mapas[0].SetActive(false);
            mapas[1].SetActive(false);
            mapas[2].SetActive(true);
        }
    }
}

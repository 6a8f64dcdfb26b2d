using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Survival wave HUD: shows the wave number, counts the wave's kills down from tickNextWave and,
/// when none are left, shows the end-of-wave panel and starts the next wave.
/// </summary>
public class WaveUI : MonoBehaviour
{
    public Text waveText;
    public GameObject uiEndWave;
    /// <summary>
    /// Seconds the end-of-wave panel shows before the next wave starts.
    /// </summary>
    public float delayNextWave;

    /// <summary>
    /// Kills left in this wave; WaveSpawner sets it to the wave's enemy count.
    /// </summary>
    [HideInInspector]
    public int tickNextWave;

    private WaveSpawner waveSpawner;
    private HudManager hudManager;

    void Start()
    {
        waveSpawner = FindObjectOfType<WaveSpawner>();
        hudManager = FindObjectOfType<HudManager>();

        hudManager.onKillZombies += KillZombie;
    }

    void OnDestroy()
    {
        if (hudManager != null)
        {
            hudManager.onKillZombies -= KillZombie;
        }
    }

    public void UpdateWaveText(int numberWave)
    {
        waveText.text = numberWave.ToString();
    }

    /// <summary>
    /// One kill of the current wave; the last one ends the wave.
    /// </summary>
    void KillZombie()
    {
        // Kills after the wave has ended (tickNextWave already 0) do not start another wave.
        if (tickNextWave <= 0)
        {
            return;
        }

        tickNextWave--;

        if (tickNextWave == 0)
        {
            StartCoroutine(IEEndWave());
        }
    }

    IEnumerator IEEndWave()
    {
        uiEndWave.SetActive(true);
        yield return new WaitForSeconds(delayNextWave);
        // StartWave hides uiEndWave and spawns the next wave.
        waveSpawner.StartWave();
    }
}

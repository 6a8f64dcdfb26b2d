/*
 * Controls a gate that opens in one of two ways, chosen by inspector flags read in Awake. A
 * padlocked gate listens to its Health: each hit plays an impact sound with random volume and
 * pitch, and death breaks the lock, disables the blocking collider and plays the opening
 * animation. An event gate shows a countdown taken from a PoolySpawner. Its AddTick, which
 * SpawnTrigger hooks to zombie deaths, lowers the count only while gateStart is set and opens the
 * gate when it reaches zero.
 */
using System.Collections;

using TMPro;
using UnityEngine;
public class Gate : MonoBehaviour
{
    [Header("Pad Lock")]
    public bool gateLock;
    public Animator animaLock;
    public GameObject padLock;
    public GameObject indicator;
    public Collider colliderGate;
    Animator anima;
    Health health;

    [Header("Zombie")]
    public bool gateEvent;
    [HideInInspector] public bool gateStart;
    public int currentTick;
    public TextMeshPro _textInfo;
    public Ez.Pooly.PoolySpawner ps;
    [Header("Sound")]
    public string soundName;
    public AudioSource aSource;
    public AudioClip soundOpenGate;
    AudioClip soundHit;

    private void Awake()
    {
        if (gateLock)
        {
            GatePadLock();
        }
        if (gateEvent)
        {
            GateEvent();
        }
    }

    void GatePadLock()
    {
        health = GetComponent<Health>();
        anima = GetComponent<Animator>();
        health.onDamageTaken += SoundDamage;
        health.onDeath += DestroyPadLock;
        anima.Play("anim_PortaoFechando");
        // The hit clip is loaded only for this exact sound name; for any other name soundHit keeps
        // no clip.
        if (soundName == "sound_atiraCadeado")
        {
            soundHit = Instantiate(Resources.Load("Sounds/" + soundName, typeof(AudioClip))) as AudioClip;
        }
    }
    void SoundDamage(int valor, bool Critical)
    {
        aSource.volume = Random.Range(0.8f, 1.2f);
        aSource.pitch = Random.Range(0.4f, 1.2f);
        AudioManager.PlaySFXSource(aSource, soundHit, 1.0f);
    }

    void DestroyPadLock()
    {
        StartCoroutine(IEDestroyLock());
    }

    IEnumerator IEDestroyLock()
    {
        indicator.SetActive(false);
        // The indicator hides at once, while the collider, lock and gate animations wait 0.1 s;
        // the lock object is hidden two seconds after that.
        yield return new WaitForSeconds(0.1f);
        colliderGate.enabled = false;
        animaLock.Play("Broke");
        anima.Play("anim_PortaoAbrindo");
        if (soundOpenGate != null)
        {
            AudioManager.PlaySFX(soundOpenGate, 1.0f);
        }
        yield return new WaitForSeconds(2f);
        padLock.SetActive(false);
    }

    //ZOMBIE EVENT
    public void GateEvent()
    {
        // With spawnCount 12 the counter starts at 10, so the gate opens on the tenth counted
        // death.
        currentTick = ps.spawnCount - 2;
        anima = GetComponent<Animator>();
        anima.Play("anim_PortaoFechando");
        _textInfo.text = currentTick.ToString();
        gateEvent = false;
    }
    public void AddTick()
    {
        if (gateStart)
        {
            currentTick--;
            if (currentTick >= 0)
            {
                _textInfo.text = currentTick.ToString();
            }
            if (currentTick == 0)
            {
                anima.Play("anim_PortaoAbrindo");
                if (soundOpenGate != null)
                {
                    AudioManager.PlaySFX(soundOpenGate, 1.0f);
                }
            }
        }
    }
}

/*
 * Plays randomized enemy sounds through one AudioSource. BasicSound starts a self-repeating loop:
 * iPlaySound plays a clip, waits currentDelay and calls BasicSound again, which picks a new clip
 * and delay. AttackSound, DeathSound and DamageSound stop that loop, play their own clip and then
 * fall back into the basic loop. Each clip gets a fresh random volume and pitch on the shared
 * source.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemySoundControl : MonoBehaviour
{
    public AudioSource aSource;

    public AudioClip[] soundsBasic;
    public AudioClip[] soundsAttack;
    public AudioClip[] soundsDeath;
    public AudioClip[] soundsDamage;

    [HideInInspector] public AudioClip currentSoundBasic;
    [HideInInspector] public AudioClip currentSoundAttack;
    [HideInInspector] public AudioClip currentSoundDeath;
    [HideInInspector] public AudioClip currentSoundHit;

    public float minVolume;
    public float maxVolume;

    public float minPitch;
    public float maxPitch;

    public float playSoundDelay;
    /// <summary>
    /// Only BasicSound sets this. The other sounds reuse the last value as their wait before the
    /// basic loop resumes, and it is zero if BasicSound never ran.
    /// </summary>
    private float currentDelay;

    StateControlEnemy controlEnemy;

    void Start()
    {
        controlEnemy = GetComponent<StateControlEnemy>();
    }

    System.Collections.IEnumerator iPlaySound(AudioClip currentSound)
    {
        // With the agent off, no clip plays and no BasicSound follows, so the loop ends until
        // another sound method is called.
        if(controlEnemy.agent.enabled){
            AudioManager.PlaySFXSource(aSource, currentSound, 1);
            yield return new WaitForSeconds(currentDelay);
            BasicSound();
        }
        
    }

    public void BasicSound()
    {
        // An empty basic list means no loop starts.
        if (soundsBasic == null || soundsBasic.Length == 0)
            return;

        // The delay lies between one and two times playSoundDelay, so a value of 4 gives 4 to 8
        // seconds.
        currentDelay = Random.Range(playSoundDelay, playSoundDelay * 2);

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);

        currentSoundBasic = soundsBasic[Random.Range(0, soundsBasic.Length)];
        StartCoroutine(iPlaySound(currentSoundBasic));
    }

    public void AttackSound()
    {
        if (soundsAttack == null || soundsAttack.Length == 0)
            return;

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);

        currentSoundAttack = soundsAttack[Random.Range(0, soundsAttack.Length)];

        // Stopping coroutines first keeps just one loop running. Without it, each call would add
        // another loop.
        StopAllCoroutines();
        StartCoroutine(iPlaySound(currentSoundAttack));
    }

    public void DeathSound()
    {
        if (soundsDeath == null || soundsDeath.Length == 0)
            return;

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);
        currentSoundDeath = soundsDeath[Random.Range(0, soundsDeath.Length)];

        StopAllCoroutines();
        StartCoroutine(iPlaySound(currentSoundDeath));
    }

    public void DamageSound(int damage, bool isCritical){

        if (soundsDamage == null || soundsDamage.Length == 0)
            return;

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);
        currentSoundHit = soundsDamage[Random.Range(0, soundsDamage.Length)];

        StopAllCoroutines();
        StartCoroutine(iPlaySound(currentSoundHit));
    }
}

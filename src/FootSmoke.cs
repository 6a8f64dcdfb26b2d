/*
 * Footstep effects called by animation: RightFoot and LeftFoot each pick one of two step clips at
 * random. Each spawns a pooled footprint at that foot's pivot unless the character is in stealth,
 * then plays the step through the character's audio source. RollSmoke spawns a pooled roll effect
 * at its own point. The footprint heading comes from the parent transform, so Start must run first
 * to set charPosition and load the step clips.
 */
using UnityEngine;
using Ez.Pooly;

public class FootSmoke : MonoBehaviour
{
    public Transform footSmokePivotRight;        //DEFINIR PONTO DA FUMAÇA DIREITA
    public Transform footSmokePivotLeft;         //DEFINIR PONTO DA FUMAÇA ESQUERDA
    public Transform rollSmoke;                  //PONTO DA FUMAÇA DE ROLAR
    public CharModel charmodel;
    [HideInInspector] public Transform charPosition; //PEGAR POSIÇÃO CHARMODEL
    [HideInInspector] public Vector3 position;
    public AudioClip soundStep1;
    public AudioClip soundStep2;
    public AudioClip soundRandomStep;
    // Start is called before the first frame update
    private void Start()
    {
        charPosition = transform.parent;        //PEGAR POSIÇÃO CHARMODEL
        soundStep1 = Instantiate(Resources.Load("Sounds/Hero/sound_step01", typeof(AudioClip))) as AudioClip;
        soundStep2 = Instantiate(Resources.Load("Sounds/Hero/sound_step02", typeof(AudioClip))) as AudioClip;
    }
    public void RightFoot()
    {
        RandomSound();
        // Only the Y euler angle is used below; X is fixed at 90 and Z at 0, so consecutive prints
        // differ only in heading.
        position = charPosition.rotation.eulerAngles;
        if (charmodel != null)
        {
            if (charmodel.IsStealth == false)
            {
                Pooly.Spawn("FootPrintObj", footSmokePivotRight.transform.position, Quaternion.Euler(90, position.y, 0));
            }

            //CONDIÇÃO PARA O SOM
            if (soundRandomStep != null)
            {
                AudioManager.PlaySFXSource(charmodel.aSource, soundRandomStep, 1.0f);
            }
        }
    }
    public void LeftFoot()
    {
        RandomSound();
        position = charPosition.rotation.eulerAngles;
        if (charmodel != null)
        {
            if (charmodel.IsStealth == false)
            {
                Pooly.Spawn("FootPrintObj", footSmokePivotLeft.transform.position, Quaternion.Euler(90, position.y, 0));
            }

            //CONDIÇÃO PARA O SOM
            if (soundRandomStep != null)
            {
                AudioManager.PlaySFXSource(charmodel.aSource, soundRandomStep, 1.0f);
            }
        }
    }
    public void RollSmoke()
    {
        Pooly.Spawn("RollSmoke", rollSmoke.transform.position, Quaternion.Euler(0, 0, 0));
    }

    //RANDOM SOUND
    void RandomSound()
    {
        // Integer Random.Range excludes the maximum, so randomStep is 0 or 1 with equal odds.
        int randomStep = Random.Range(0, 2);
        if (randomStep == 0) { soundRandomStep = soundStep1; }
        else { soundRandomStep = soundStep2; }

    }
}

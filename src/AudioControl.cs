/*
 * A sound toggle button: each press flips soundPlay, switches the label between ON and OFF, and
 * sets the global listener volume to 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioControl : MonoBehaviour {

    public bool soundPlay; 
    public Text textSound;

    public void SoundButton()
    {        
        if (soundPlay)
        {
            textSound.text = "OFF";
            soundPlay = false;
            AudioListener.volume = 0;
        }
        else
        {
            textSound.text = "ON";
            soundPlay = true;
            AudioListener.volume = 1;
        }
    }
}

/*
 * Sets an AudioSource's volume from an integer PlayerPrefs key and reapplies it whenever
 * OptionController raises the sound-effect or music event chosen by the music flag.
 */
using UnityEngine;

public class UpdateAudioVolume : MonoBehaviour
{
    [SerializeField] private AudioSource myAudioSource;
    public bool music;
    public string myPref;

    void Start()
    {
        // Unsubscribed in OnDestroy; the null check below guards a destroyed source.
        if(!music)
        {
            OptionController.soundFXUpdate += UpdateVolume;
        }
        
        else
        {
            OptionController.musicUpdate += UpdateVolume;
        }
        
        UpdateVolume();
    }

    void OnDestroy()
    {
        OptionController.soundFXUpdate -= UpdateVolume;
        OptionController.musicUpdate -= UpdateVolume;
    }

    void UpdateVolume()
    {
        if(myAudioSource == null)
        {
            return;
        }
        // The stored integer is divided by 10, e.g. 7 gives volume 0.7; reading it into a float
        // keeps the division from truncating, and a key never saved gives 0, which is silent.
        float newVol = PlayerPrefs.GetInt(myPref);
        myAudioSource.volume = newVol/10;
    }
}

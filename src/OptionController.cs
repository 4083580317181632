/*
 * Drives one settings widget: either a list of control choices cycled by left and right buttons,
 * or a volume slider, chosen by the boolean flags. Start writes a default into PlayerPrefs on
 * first run, tracked by a per-option "PlayedBefore" int key. It then reads the stored value back
 * into optionNum or the slider. UpdateOption saves the current value and notifies listeners:
 * TouchController for controls, or the static soundFXUpdate or musicUpdate events for audio.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionController : MonoBehaviour
{
    // The text to update
    [SerializeField]
    private Text myText;
    // List comprising of options
    public List<string> myOptions;

    // The preferences name to save the data
    public string myPref;

    // The current number based on the index
    private int optionNum;


    [SerializeField]
    private Slider mySlider;

    private int myValue;


    // There is sound
    [SerializeField]
    private AudioSource myAudioSource;
    public AudioClip myClip;


    /// <summary>
    /// controlsOption selects list mode. The four flags below then pick which default and first-run
    /// key Start uses; they are tested in this order, so only the first true one applies.
    /// </summary>
    public bool controlsOption;
    public bool aimLocationOption;
    public bool moveLocationOption;
    public bool aimTypeOption;
    public bool moveTypeOption;

    /// <summary>
    /// These select slider mode. If controlsOption is also set, controls mode wins in both Start
    /// and UpdateOption.
    /// </summary>
    public bool soundFXOption;
    public bool musicOption;

    // An event for when we update
    public delegate void OptionUpdated();

    // Update the soundFX sources
    public static event OptionUpdated soundFXUpdate;

    // Update the music sources
    public static event OptionUpdated musicUpdate;

    private void Start()
    {
        if (controlsOption)
        {
            // Set to default based on option
            if (aimLocationOption)
            {
                // GetInt returns 0 for a missing key, so the default is written only on first run.
                // Setting the key to 1 keeps a later saved choice from being overwritten.
                if (PlayerPrefs.GetInt("PlayedBeforeAimLocation") == 0)
                {
                    PlayerPrefs.SetString(myPref, "Bottom Right");

                    PlayerPrefs.SetInt("PlayedBeforeAimLocation", 1);
                }
            }
            else if (moveLocationOption)
            {
                if (PlayerPrefs.GetInt("PlayedBeforeMoveLocation") == 0)
                {
                    PlayerPrefs.SetString(myPref, "Bottom Left");
                    PlayerPrefs.SetInt("PlayedBeforeMoveLocation", 1);
                }
            }
            else if (aimTypeOption)
            {
                if (PlayerPrefs.GetInt("PlayedBeforeAimType") == 0)
                {
                    PlayerPrefs.SetString(myPref, "Hold");
                    PlayerPrefs.SetInt("PlayedBeforeAimType", 1);
                }
            }
            else if (moveTypeOption)
            {
                if (PlayerPrefs.GetInt("PlayedBeforeMoveType") == 0)
                {
                    PlayerPrefs.SetString(myPref, "Hold");

                    PlayerPrefs.SetInt("PlayedBeforeMoveType", 1);
                }
            }


            var data = PlayerPrefs.GetString(myPref);

            // Find the option index of the preference
            if (myOptions.Contains(data))
            {
                optionNum = myOptions.IndexOf(data);
            }
        }
        else if (soundFXOption || musicOption)
        {
            // Set to default
            if (soundFXOption)
            {
                if (PlayerPrefs.GetInt("PlayedBeforeSound") == 0)
                {
                    PlayerPrefs.SetInt(myPref, 10);

                    PlayerPrefs.SetInt("PlayedBeforeSound", 1);
                }
            }
            else if (musicOption)
            {
                if (PlayerPrefs.GetInt("PlayedBeforeMusic") == 0)
                {
                    PlayerPrefs.SetInt(myPref, 8);

                    PlayerPrefs.SetInt("PlayedBeforeMusic", 1);
                }
            }

            // Set our slider
            myValue = PlayerPrefs.GetInt(myPref);

            mySlider.value = myValue;
        }


        // Passing false shows and saves the loaded value without playing the preview clip, while
        // still raising the audio events so sources pick up the stored volume.
        UpdateOption(false);
    }

    public void RightButton()
    {
        optionNum += 1;

        // Wraps forward: with three options, index 2 plus 1 gives 3, which becomes 0.
        if (optionNum >= myOptions.Count)
        {
            optionNum = 0;
        }

        UpdateOption(false);
    }

    public void LeftButton()
    {
        optionNum -= 1;

        if (optionNum < 0)
        {
            // Wraps backward: index 0 minus 1 becomes Count - 1, for example 2 with three options.
            optionNum = myOptions.Count - 1;
        }


        UpdateOption(false);
    }

    public void SliderVolume()
    {
        // The cast truncates the slider's float, for example 7.8 becomes 7.
        myValue = (int)mySlider.value;

        // Passing true plays the preview clip in sound-effects mode; the music branch ignores the
        // flag.
        UpdateOption(true);
    }

    private void UpdateOption(bool playSound)
    {
        if (controlsOption)
        {

            myText.text = myOptions[optionNum];

            PlayerPrefs.SetString(myPref, myOptions[optionNum]);

            // This call comes after SetString, so the new choice is already stored under myPref.
            TouchController.touchController.UpdateSetting(myPref);
        }
        else if (soundFXOption)
        {
            PlayerPrefs.SetInt(myPref, myValue);


            if (playSound)
            {
                myAudioSource.clip = myClip;
                myAudioSource.Play();
            }

            // Update the soundFX sources
            if (soundFXUpdate != null)
            {
                soundFXUpdate();
            }
        }
        else if (musicOption)
        {
            PlayerPrefs.SetInt(myPref, myValue);

            // Update the music sources
            if (musicUpdate != null)
            {
                musicUpdate();
            }
        }

    }



}

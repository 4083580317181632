/*
 * Shows the tutorial object for five seconds after StartScreen's fade calls PlayTut, but only on
 * the first launch. Start marks PlayedBeforeTutorial in PlayerPrefs at once, so the tutorial
 * counts as seen even if PlayTut never runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialThumbController : MonoBehaviour
{
    public static TutorialThumbController tutorialThumbController;

    public bool canPlay, playingTut, doneTut;
    [SerializeField] private GameObject myTutObj;

    void Awake()
    {
        tutorialThumbController = this;
    }

    void Start()
    {
        if(PlayerPrefs.GetInt("PlayedBeforeTutorial") == 0)
        {
            PlayerPrefs.SetInt("PlayedBeforeTutorial", 1);
            canPlay = true;
        }
    }

    public void PlayTut()
    {
        if(!canPlay)
        {
            return;
        }

        myTutObj.SetActive(true);
        playingTut = true;
        StartCoroutine("TutDuration");
    }

    IEnumerator TutDuration()
    {
        yield return new WaitForSeconds(5);
        myTutObj.SetActive(false);
    }
}

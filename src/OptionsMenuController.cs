using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionsMenuController : MonoBehaviour
{
    // Our instance
    public static OptionsMenuController optionsMenuController;


    // Our animator component
    [SerializeField]
    private Animator myAnimator;

    // The audio source component
    [SerializeField]
    private AudioSource myAudioSource;


    // Transforms
    [SerializeField]
    private Transform mainTransform, audioTransform, controlsTransform, creditsTransform;


    // The background ui image
    [SerializeField]
    private Image backgroundImage;


    // If we opened or not
    public bool opened;


    // If we are browsing a submenu
    public bool submenu;

    // Where we open to by default
    public Vector2 subMenu_openPos;
    // Where we close to
    public Vector2 subMenu_closePos;


    public AudioClip openClip, closeClip;

    private void Awake()
    {
        // Static handle for other scripts. The last instance to wake replaces it.
        optionsMenuController = this;
    }

    private void PlaySound(AudioClip clip)
    {
        // A random pitch between 0.9 and 1.1 keeps repeated clicks from sounding identical.
        myAudioSource.pitch = Random.Range(.9f, 1.1f);

        myAudioSource.clip = clip;

        myAudioSource.Play();
    }

    public void OpenOptions()
    {
        opened = true;

        // This cancels a hide still pending from an earlier close, which would otherwise switch
        // the background off one second after reopening. The name must match the one passed to
        // StartCoroutine.
        StopCoroutine("WaitToTurnOffBackground");
        backgroundImage.enabled = true;

        myAnimator.SetBool("Opened", true);


        // Ends the current touch so movement input does not carry on while the menu is open.
        Movement.movement.EndTouch();

        // Play sound
        PlaySound(openClip);
    }

    public void CloseOptions()
    {
        // Close submenus
        if (submenu)
        {
            CloseSubmenus();
            // Open the main options
            OpenMainOptions();
            return;
        }
        
        
            opened = false;
            myAnimator.SetBool("Opened", false);


            // Play sound
            PlaySound(closeClip);

            // The background stays visible for one second after closing, then it is hidden.
            StartCoroutine("WaitToTurnOffBackground");
        
    }

    public void Restart()
    {
        // Reload scene
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    // Open the main options menu
    private void OpenMainOptions()
    {
        mainTransform.localPosition = subMenu_openPos;
    }

    // Close the main options menu
    private void CloseMainOptions()
    {
        mainTransform.localPosition = subMenu_closePos;
    }


    // Below are functions to open submenus

    public void OpenAudio()
    {
        submenu = true;
        audioTransform.localPosition = subMenu_openPos;
        CloseMainOptions();

        // Play sound
        PlaySound(openClip);
    }

    public void OpenControls()
    {
        submenu = true;
        controlsTransform.localPosition = subMenu_openPos;
        CloseMainOptions();

        // Play sound
        PlaySound(openClip);
    }

    public void OpenCredits()
    {
        submenu = true;
        creditsTransform.localPosition = subMenu_openPos;
        CloseMainOptions();

        // Play sound
        PlaySound(openClip);
    }



    // Below are functions to close submenus

    private void CloseSubmenus()
    {
        // Only one submenu flag is tracked, so all three pages are moved off screen.
        submenu = false;

        audioTransform.localPosition = subMenu_closePos;
        controlsTransform.localPosition = subMenu_closePos;
        creditsTransform.localPosition = subMenu_closePos;


        // Play sound
        PlaySound(closeClip);
    }


    // Wait a bit
    private IEnumerator WaitToTurnOffBackground()
    {
        yield return new WaitForSeconds(1);

        backgroundImage.enabled = false;
    }
}

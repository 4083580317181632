/*
 * Runs the title screen: StartTheGame hides the title elements, stops their particles, shows the
 * gameplay UI and starts FadeScreen, which fades startImage out and only then sets the static
 * gameStarted flag and asks the tutorial to play. Other scripts read gameStarted and reach this
 * object through the static startScreen set in Awake. If startImage is already disabled at Start,
 * the title is skipped by setting both flags at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StartScreen : MonoBehaviour
{
    public static StartScreen startScreen;

    [SerializeField] private GameObject startText, pitchText, startTextBackground;
    [SerializeField] private GameObject gameplayUI_Score, gameplayUI_Inventory, gameplayUI_MoveUI, gameplayUI_AimUI;
    [SerializeField] private Text instructionText;
    [SerializeField] private Image startImage;
    [SerializeField] private ParticleSystem particles_Circle, particles_Square, particles_Triangle;
    [SerializeField] private Animator transitionAnimator, myAnimator;
    [SerializeField] private AudioSource myAudioSource;
    public AudioClip throwClip;

    public bool starting;
    public static bool gameStarted;

    private void Awake()
    {
        startScreen = this;
    }

    void Start()
    {
        if(!startImage.enabled)
        {
            starting = gameStarted = true;
        }

        // The fade writes alpha into the material, so alpha is put back to 1 here so the image
        // starts opaque.
        startImage.material.color = new Color(startImage.material.color.r, startImage.material.color.g, startImage.material.color.b, 1);
    }

    public void TitleComplete()
    {
        MusicController.musicController.StartPlaying();
        instructionText.enabled = true;
        myAnimator.enabled = false;
    }

    public void PlayThrowSound()
    {
        myAudioSource.pitch = Random.Range(0.8f, 1.2f);
        myAudioSource.clip = throwClip;
        myAudioSource.Play();
    }

    public void PlayTitleSound()
    {
        MusicController.musicController.PlayTitle();
    }

    public void StartTheGame()
    {
        MusicController.musicController.StartPlaying();
        myAnimator.enabled = false;

        starting = true;
        StartCoroutine("FadeScreen");
        transitionAnimator.ResetTrigger("Transition");
        transitionAnimator.SetTrigger("Transition");
        startText.SetActive(false);
        pitchText.SetActive(false);
        startTextBackground.SetActive(false);
        StopCoroutine("WaitForThumbDirection");
        instructionText.enabled = false;
        particles_Circle.Stop();
        particles_Square.Stop();
        particles_Triangle.Stop();

        gameplayUI_Score.SetActive(true);
        gameplayUI_Inventory.SetActive(true);
        gameplayUI_MoveUI.SetActive(true);
        gameplayUI_AimUI.SetActive(true);
    }

    IEnumerator FadeScreen()
    {
        yield return new WaitForSeconds(.5f);

        // Each frame the alpha moves 5% of the way to 0, so from 1 it falls below 0.1 after about
        // 45 frames (0.95^45 is about 0.099); the fade time therefore depends on frame rate, and
        // the line after the loop snaps it to 0.
        while(startImage.material.color.a > 0.1f)
        {
            Color newCol = startImage.material.color;
            newCol = new Color(newCol.r, newCol.g, newCol.b, Mathf.Lerp(newCol.a, 0, 0.05f));
            startImage.material.color = newCol;
            yield return null;
        }

        startImage.material.color = new Color(startImage.material.color.r, startImage.material.color.g, startImage.material.color.b, 0);

        startImage.enabled = false;
        gameStarted = true;
        TutorialThumbController.tutorialThumbController.PlayTut();
    }

    void OnDestroy()
    {
        // gameStarted is static and outlives this object, so it is cleared here so a reloaded
        // scene does not see it as already true.
        gameStarted = false;
    }
}

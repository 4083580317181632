/*
 * Counts play time while the game is running and not ending or paused by the options menu, showing
 * it as minutes and seconds when visible is set. Visibility is stored in the TimerPref PlayerPrefs
 * key, which is cleared while PlayedBeforeAimLocation is still 0, its value when never saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerController : MonoBehaviour
{
    private float timer;
    public Text mainText, buttonText;

    public bool visible;

    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("PlayedBeforeAimLocation") == 0)
        {
            PlayerPrefs.SetInt("TimerPref", 0);
        }
        UpdateTimerUI(PlayerPrefs.GetInt("TimerPref") != 0);
    }

    // Update is called once per frame
    void Update()
    {
        if(EndGame.endGame.ending || !StartScreen.gameStarted || OptionsMenuController.optionsMenuController.opened)
        {
            return;
        }
        
        timer += Time.deltaTime;
        if(mainText.enabled)
        {
            // For 125.7 seconds this gives minutes 2 and seconds 5, shown as 2:05; the timer keeps
            // counting while hidden.
            mainText.text = string.Format("{0:#0}:{1:00}", Mathf.Floor(timer / 60), Mathf.Floor(timer) % 60);
        }
        
        if(StartScreen.gameStarted && visible && !mainText.enabled)
        {
            mainText.enabled = true;
        }

        else if(!visible && mainText.enabled)
        {
            mainText.enabled = false;
        }
    }

    public void UpdateTimerUI(bool timerOn)
    {
        // The passed value is replaced by the stored preference, so the result depends only on
        // TimerPref.
        timerOn = PlayerPrefs.GetInt("TimerPref") != 0;
        
        if(timerOn)
        {
            visible = true;
            buttonText.text = "Timer On";
            PlayerPrefs.SetInt("TimerPref", 1);
        }
        
        else
        {
            visible = false;
            buttonText.text = "Timer Off";
            PlayerPrefs.SetInt("TimerPref", 0);
        }
    }

    /// <summary>
    /// Toggles visibility and saves the new state, so the next UpdateTimerUI call restores it.
    /// </summary>
    public void RevealTimerUI()
    {
        if(!visible)
        {
            visible = true;
            buttonText.text = "Timer On";
            PlayerPrefs.SetInt("TimerPref", 1);
        }
        
        else
        {
            visible = false;
            buttonText.text = "Timer Off";
            PlayerPrefs.SetInt("TimerPref", 0);
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Ends the game once every shape stands in one group, and reloads the scene when asked afterwards.
/// </summary>
public class EndGame : MonoBehaviour
{
    public static EndGame endGame;

    public delegate void GameEnded();
    public static event GameEnded gameEnded;

    [SerializeField] private GameObject endScreen;

    public bool ending;

    private void Awake()
    {
        endGame = this;
    }

    public void End()
    {
        ending = true;
        if (gameEnded != null)
        {
            gameEnded();
        }
        MusicController.musicController.StopPlaying();
        endScreen.SetActive(true);
    }

    public void ResetGame()
    {
        SceneManager.LoadScene(0);
    }
}

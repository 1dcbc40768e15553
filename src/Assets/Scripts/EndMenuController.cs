using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class EndMenuController : MonoBehaviour
{
    [SerializeField] private TMP_Text scoreText;

    private void Start()
    {
        // ScoreManager survives scene loads, so the game scene's final score is still held here.
        scoreText.text = "Score: " + ScoreManager.Instance.GetScore().ToString();
        SoundManager.Instance.PlayOutroMusic();
    }

    private void Update()
    {
        // Check if the Escape key is pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame(); // Quit the game when Escape is pressed
        }

        // Check if the mouse (left) button is clicked
        if (Input.GetMouseButtonDown(0))
        {
            PlayAgain(); // Load the game scene again when mouse is clicked
        }
    }

    public void PlayAgain()
    {
        // SoundManager persists across the load, so the game tracks start before the scene
        // reloads.
        SoundManager.Instance.PlayGameMusic();
        SceneManager.LoadScene("SampleScene");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}

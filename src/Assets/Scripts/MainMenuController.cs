/*
 * Starts the menu music, loads the game scene on the first left click, and switches to game music
 * once that scene has loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    private bool gameMusicStarted = false;

    private void Start()
    {
        SoundManager.Instance.PlayMenuMusic();
    }

    private void Update()
    {
        // Check for left mouse button click
        if (Input.GetMouseButtonDown(0) && !gameMusicStarted)
        {
            // The flag stops further clicks from loading the scene again before it changes.
            gameMusicStarted = true;
            LoadGameScene();
        }
    }

    private void LoadGameScene()
    {
        // The handler is subscribed before loading so it catches this load, and it removes itself
        // after its one call.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("SampleScene");
    }

    // Check the loaded scene once the game scene has loaded
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Scene loaded: " + scene.name);

        if (scene.name == "SampleScene")
        {
            Debug.Log("Attempting to play game music.");
            SoundManager.Instance.PlayGameMusic();
        }
        else
        {
            Debug.LogError("Loaded scene name does not match.");
        }

        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}

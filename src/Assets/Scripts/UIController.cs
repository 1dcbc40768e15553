/*
 * Drives the in-game HUD through public methods that other scripts call to show throw readiness,
 * charge and spin sliders, score, frame number, strike bonus and the pause menu. Each method
 * writes straight to the serialized UI references. Only the throw-status, charge-slider and
 * show-spin-slider methods check their reference for null; the rest assume it is assigned in the
 * Inspector. Ending the game loads the EndGame scene, and a handler subscribed just before the
 * load logs the result and then removes itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Audio;

public class UIController : MonoBehaviour
{
    [SerializeField] private Text scoreText;
    [SerializeField] private GameObject endGameScreen;
    [SerializeField] private Text canThrowText;
    /// <summary>
    /// Public as well as serialized, so other scripts can reach this text directly, unlike the
    /// other fields.
    /// </summary>
    [SerializeField] public Text frameText;
    [SerializeField] private Slider chargeSlider;
    [SerializeField] private Text strikeText;
    [SerializeField] private Slider spinSlider;
    [SerializeField] private GameObject pauseMenuUI;
    [SerializeField] private GameObject keyGuide;




    private void Start()
    {
        // The key guide is left as set in the scene until UpdatePauseDisplay first runs.
        ShowChargeSlider(false); // Initially hiding the charge slider
        ShowSpinSlider(true);
        pauseMenuUI.SetActive(false);
    }

    public void UpdateCanThrowStatus(bool canThrow)
    {
        if (canThrowText != null)
        {
            canThrowText.text = canThrow ? "Throw Ready" : "Wait...";
            canThrowText.color = canThrow ? Color.green : Color.red; // Change color based on status
        }
    }

    public void ShowChargeSlider(bool show)
    {
        if (chargeSlider != null)
        {
            chargeSlider.gameObject.SetActive(show);
        }
    }

    public void UpdateChargeSlider(float chargeAmount)
    {
        if (chargeSlider != null)
        {
            chargeSlider.value = chargeAmount;
        }
    }



    public void ShowSpinSlider(bool show)
    {
        if (spinSlider != null)
        {
            spinSlider.gameObject.SetActive(show);
        }
    }

    public void UpdateSpinSlider(float spinValue)
    {
        // Normalize spinValue from range [-0.5, 0.5] to [0, 1] for slider
        spinSlider.value = 0.5f + spinValue;
        // This re-shows the slider on every update, overriding an earlier ShowSpinSlider(false);
        // for example, a spinValue of -0.2 sets the value to 0.3.
        spinSlider.gameObject.SetActive(true);
    }

    public void UpdateScoreDisplay(int score)
    {
        scoreText.text = "Score: " + score;
    }

    public void UpdateFrameDisplay(int currentFrame)
    {
        // currentFrame is zero-based, so 0 displays "Frame: 1".
        frameText.text = $"Frame: {currentFrame + 1}";
    }

    public void UpdateStrikeText(bool isStrike)
    {
        if (isStrike)
        {
            strikeText.text = "Strike Bonus:\n+2 score";
        }
        else
        {
            strikeText.text = "";
        }
    }

    public void HideFrameText(bool videoPlaying)
    {
        frameText.gameObject.SetActive(!videoPlaying);
    }

    public void ShowEndGameScreen()
    {
        LoadEndGameScene();
    }


    private void LoadEndGameScene()
    {
        // Subscribing before LoadScene lets the handler see this load.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("EndGame");
    }

    public void UpdatePauseDisplay(bool paused)
    {
        
        if (paused)
        {
            // The pause menu and key guide are always toggled opposite to each other.
            pauseMenuUI.SetActive(true);
            keyGuide.SetActive(false);
        }
        else
        {
            pauseMenuUI.SetActive(false);
            keyGuide.SetActive(true);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Scene loaded: " + scene.name);
        if (scene.name == "EndGame")
        {
            Debug.Log("Attempting to play outro music.");
        }
        else
        {
            Debug.LogError("Loaded scene name does not match.");
        }
        // Removing the handler here stops it from firing on later scene loads.
        SceneManager.sceneLoaded -= OnSceneLoaded; // Unsubscribe after the event is handled
    }
}

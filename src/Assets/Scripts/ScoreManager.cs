/*
 * Keeps a running score in a singleton that survives scene loads and pushes each change to a
 * UIController, which it looks up lazily. AddScore and ResetScore both refresh the display and log
 * a warning when no UIController exists.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public int CurrentScore { get; private set; }

    public static ScoreManager Instance { get; private set; }

    private UIController uiController;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Because the object persists, the score carries over into a reloaded scene, and any
            // later copy destroys itself.
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        uiController = FindObjectOfType<UIController>();
    }

    // Add score to current score and update UI
    public int AddScore(int scoreToAdd)
    {
        CurrentScore += scoreToAdd;
        // The cached UIController turns null once its scene unloads while this object lives on, so
        // it is searched for again before use.
        if (uiController == null)
            uiController = FindObjectOfType<UIController>();
        if (uiController != null)
        {
            uiController.UpdateScoreDisplay(CurrentScore);
        }
        else
        {
            Debug.LogWarning("UIController not found.");
        }
        // Returns the new total after the addition.
        return CurrentScore;
    }


    public void ResetScore()
    {
        CurrentScore = 0;
        if (uiController == null)
            uiController = FindObjectOfType<UIController>();
        if (uiController != null)
        {
            uiController.UpdateScoreDisplay(CurrentScore);
        }
        else
        {
            Debug.LogWarning("UIController not found.");
        }
    }

    public int GetScore()
    {
        return CurrentScore;
    }
}

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Video;

/// <summary>
/// Runs the game: charge and spin input, the launch, up to two throws per frame over frames 0 to 2,
/// scoring and the strike video.
/// </summary>
public class GameManager : MonoBehaviour
{

    public static GameManager Instance { get; private set; }


    [SerializeField] private GameObject ballPrefab;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private ScoreManager scoreManager;
    [SerializeField] private UIController uiController;

    [SerializeField] private BowlingSetupController bowlingSetupController;
    private GameObject currentBall;
     
    [SerializeField] private VideoPlayer strikeVideoPlayer;

    private List<PinController> pinControllers = new List<PinController>();

    private bool ballInPlay;
    private int throwCount;
    private int currentFrame;
    private bool isCharging;
    private float maxCharge = 100f;
    private float minCharge = 75f;
    private float chargeAmount;
    private float leftSpin;
    private bool paused;
    private float rightSpin;
    private bool updateFrameDisplayRequested = false;

    private Vector3 initialCameraPosition;
    private Quaternion initialCameraRotation;

    private void Awake()
    {
        // A destroyed instance from an earlier scene compares equal to null, so the new scene's
        // manager takes over.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        paused = false;

        // Store initial camera position and rotation
        initialCameraPosition = Camera.main.transform.position;
        initialCameraRotation = Camera.main.transform.rotation;

        // Initialise game
        InitialiseGameComponents();

        // Reset pins
        bowlingSetupController.ResetAllPins();
        // Must follow ResetAllPins so the list holds the new pins' controllers.
        RefreshPinControllersList();

        // Set UI states
        currentFrame = 0;
        uiController.UpdateFrameDisplay(currentFrame);
        uiController.UpdateStrikeText(isStrike: false);

        // VideoPlayer subscription
        if (strikeVideoPlayer != null)
        {
            strikeVideoPlayer.loopPointReached += OnVideoFinished;
        }
    }

    private void Update()
    {
        // Spin keys are read before the guards below, so they work while a ball rolls and while
        // paused.
        HandleSpinInputs();

        // currentBall becomes null only in HandleBallStopped or after a missed aim, so charging
        // waits until the previous ball is retracted.
        if (!ballInPlay && currentBall == null)
        {
            // Handle charging mechanism
            if (Input.GetKeyDown(KeyCode.Space))
            {
                isCharging = true;
                chargeAmount = 0f;
                uiController.ShowChargeSlider(true);
            }
            else if (isCharging && Input.GetKey(KeyCode.Space))
            {
                // Charge up over time
                chargeAmount += Time.deltaTime * 75f; // Charge rate
                chargeAmount = Mathf.Min(chargeAmount, maxCharge); // Don't go above maxCharge

                uiController.UpdateChargeSlider(chargeAmount / maxCharge); // Normalised charge
            }
            else if (isCharging && Input.GetKeyUp(KeyCode.Space))
            {
                isCharging = false;
                // Holding for 0.67 s gives charge 50, which is 0.5 normalised. LaunchBall turns
                // that into power 87.5.
                LaunchBall(chargeAmount / maxCharge); // Normalised charge
                uiController.ShowChargeSlider(false);
                chargeAmount = 0f;
            }
        }

        // Additional keybindings
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetThrow();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause();
        }
        // Only the frame display update below is skipped while paused; everything above still
        // runs.
        if (paused)
        {
            return;
        }

        // Processes any outstanding UI requests
        // Done within Update() in order to process reset after video players
        if (updateFrameDisplayRequested)
        {
            uiController.UpdateFrameDisplay(currentFrame);
            updateFrameDisplayRequested = false;
        }
    }

    private void TogglePause()
    {
        // Go through charge mechanism logic if game is paused mid-charging
        if (!paused && isCharging)
        {
            isCharging = false;
            LaunchBall(chargeAmount / maxCharge); // Normalised charge
            uiController.ShowChargeSlider(false);
            chargeAmount = 0f;
        }

        paused = !paused;
        // timeScale 0 also halts physics and the ball's WaitForSeconds.
        Time.timeScale = paused ? 0 : 1;
        AudioListener.volume = paused ? 0 : 1;

        if (paused)
        {
            // Pause video player if it's playing
            if (strikeVideoPlayer.isPlaying)
            {
                strikeVideoPlayer.Pause();
            }

            // Show cursor
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            // Show pause text
            uiController.UpdatePauseDisplay(true);
        }
        else
        {
            // Resume video player if it's prepared
            if (strikeVideoPlayer.isPrepared)
            {
                strikeVideoPlayer.Play();
            }

            // Hide cursor
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            // Hide pause text
            uiController.UpdatePauseDisplay(false);
        }
    }

    /// <summary>
    /// Resets only the camera and the spin; the ball, pins and score are untouched.
    /// </summary>
    private void ResetThrow()
    {
        Camera.main.transform.position = initialCameraPosition;
        Camera.main.transform.rotation = initialCameraRotation;

        leftSpin = 0f;
        rightSpin = 0f;
        uiController.UpdateSpinSlider(0f);

        Debug.Log("Throw has been reset");
    }

    // Initialises relevant game components
    private void InitialiseGameComponents()
    {
        // Falls back to a scene search for references not set in the inspector.
        if (scoreManager == null)
            scoreManager = FindObjectOfType<ScoreManager>();

        if (uiController == null)
            uiController = FindObjectOfType<UIController>();

        if (bowlingSetupController == null)
            bowlingSetupController = FindObjectOfType<BowlingSetupController>();

        scoreManager.ResetScore();
        uiController.UpdateScoreDisplay(0);
        uiController.UpdateCanThrowStatus(true);
    }

    // Launch ball with charge power
    private void LaunchBall(float normalisedCharge)
    {
        // Ensure frame text is visible from UI and correct frame progress
        uiController.HideFrameText(false);
        uiController.UpdateFrameDisplay(currentFrame);

        // Guards against spawning a second ball.
        if (currentBall == null)
        {
            // Instantiate the ball prefab at the spawn point position
            currentBall = Instantiate(ballPrefab, spawnPoint.position, Quaternion.identity);
            BallController ballController = currentBall.GetComponent<BallController>();

            if (ballController != null)
            {
                // Calculate the launch direction
                Vector3 launchDirection = CalculateLaunchDirection();

                // Check if launch direction is valid (not zero)
                if (launchDirection != Vector3.zero)
                {
                    // Calculate the launch power based on normalised charge
                    float launchPower = Mathf.Lerp(minCharge, maxCharge, normalisedCharge);

                    // Net spin runs from -6 to 6. Positive values push along the ball's +x axis.
                    ballController.SetSpin(rightSpin - leftSpin);
                    ballController.Launch(launchDirection, launchPower);
                    ballInPlay = true;
                    uiController.UpdateCanThrowStatus(false);

                    // Reset the spin
                    leftSpin = 0f;
                    rightSpin = 0f;
                    uiController.UpdateSpinSlider(rightSpin - leftSpin);
                    uiController.ShowSpinSlider(false);
                }
                else
                {
                    // A missed aim leaves no ball, so that the player can aim again
                    Destroy(currentBall);
                    currentBall = null;
                }
            }
            else
            {
                Debug.LogError("BallController component not found on the currentBall.");
            }
        }
    }


    void HandleSpinInputs()
    {
        // Handle Z and C keypresses
        if (Input.GetKeyDown(KeyCode.Z)) // Left Spin
        {
            // Each press moves the net spin by up to 2. From left 0, right 3, pressing Z gives
            // left 1, right 2, a net of 1.
            leftSpin = Mathf.Clamp(leftSpin + 1f, 0, 6);
            rightSpin = Mathf.Clamp(rightSpin - 1f, 0, 6);
        }
        else if (Input.GetKeyDown(KeyCode.C)) // Right Spin
        {
            rightSpin = Mathf.Clamp(rightSpin + 1f, 0, 6);
            leftSpin = Mathf.Clamp(leftSpin - 1f, 0, 6);
        }

        // Calculate spin as a percentage
        float maxSpin = 6f;
        // Runs every frame, so the slider always shows a value from -1 to 1.
        float spinPercentage = (rightSpin - leftSpin) / maxSpin;

        uiController.UpdateSpinSlider(spinPercentage);
    }

    // Aims from the spawn point towards the point under the mouse cursor
    private Vector3 CalculateLaunchDirection()
    {
        RaycastHit hitInfo;

        // Only colliders on the RayReceiver layer count as aim targets.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, Mathf.Infinity, 1 << LayerMask.NameToLayer("RayReceiver")))
        {
            Vector3 direction = (hitInfo.point - spawnPoint.position).normalized;
            // Pitches the aim 15 degrees about the world x axis. A level forward aim becomes
            // tilted down toward the lane.
            direction = Quaternion.Euler(15, 0, 0) * direction;
            return direction;
        }

        Debug.Log("Not aimed at a valid target.");
        return Vector3.zero;
    }

    /// <summary>
    /// Called by the ball after retraction. throwCount counts throws within the current frame, and
    /// frame 2 is the last.
    /// </summary>
    public void HandleBallStopped()
    {
        ballInPlay = false;

        Destroy(currentBall);
        currentBall = null;

        uiController.UpdateCanThrowStatus(true);

        throwCount++;

        // Condition: 2nd throw 
        // Action: Check whether pins have been knocked down 
        if (throwCount >= 2)
        {
            if (currentFrame == 2)
            {
                ScoreAndUpdate();
                EndGame();
            }
            else
            {
                uiController.UpdateStrikeText(false);
                ScoreAndUpdate();
                currentFrame++;
                throwCount = 0;
            }
        }
        // Condition: 1st throw and all 6 pins knocked down 
        // Action: Trigger strike and end the frame (the game, in the last frame)
        else if (CountKnockedDownPins() == 6)
        {
            ScoreAndUpdate();
            scoreManager.AddScore(2);
            uiController.UpdateStrikeText(true);
            uiController.HideFrameText(true);
            PlayStrikeVideo();
            throwCount = 0;
            if (currentFrame == 2)
            {
                EndGame();
            }
            else
            {
                currentFrame++;
            }
        }
        else
        {
            // Condition: 1st throw and any pins down 
            // Action: reset only those pins down and proceed to 2nd throw
            DeactivateKnockedDownPins();
            uiController.UpdateStrikeText(false);
        }

        // This runs after EndGame as well.
        uiController.UpdateFrameDisplay(currentFrame); // Update frame display after score update
    }

    private void ScoreAndUpdate()
    {
        // Pins must be counted before ResetAllPins destroys them.
        int knockedDownPins = CountKnockedDownPins();

        scoreManager.AddScore(knockedDownPins);

        bowlingSetupController.ResetAllPins();
        RefreshPinControllersList();

        uiController.UpdateCanThrowStatus(true);

        uiController.UpdateScoreDisplay(scoreManager.CurrentScore);
    }

    // Deactivates any pins that have been knocked down
    private void DeactivateKnockedDownPins()
    {
        // Deactivate knocked down pins
        foreach (PinController pinController in pinControllers.Where(pc => pc.IsKnockedDown()))
        {
            pinController.gameObject.SetActive(false);
        }
    }

    // Counts the number of knocked down pins
    private int CountKnockedDownPins()
    {
        // An inactive pin counts as down, which is how pins removed after the first throw stay
        // counted.
        return pinControllers.Count(pc => !pc.gameObject.activeSelf || pc.IsKnockedDown());
    }

    // Refreshes the pinControllers list to handle newly instantiated pins
    private void RefreshPinControllersList()
    {
        // Rebuilt after each reset, because the old controllers belong to destroyed pins.
        pinControllers = bowlingSetupController.GetCurrentPins()
            .Select(go => go.GetComponent<PinController>())
            .ToList();
    }

    // Play strike video
    private void PlayStrikeVideo()
    {
        if (strikeVideoPlayer == null)
        {
            Debug.LogError("Strike VideoPlayer is not assigned.");
            return;
        }

        // The player object is shown only while the strike video plays; OnVideoFinished hides it
        // again.
        strikeVideoPlayer.gameObject.SetActive(true);
        strikeVideoPlayer.loopPointReached += OnVideoFinished;

        // Play video
        strikeVideoPlayer.Play();
    }

    // Deactivate strike video after video clip completes
    // Once complete, request a frame display update
    private void OnVideoFinished(VideoPlayer vp)
    {
        vp.gameObject.SetActive(false);
        // The callback only sets a flag. Update applies it, and not while paused.
        updateFrameDisplayRequested = true;
    }

    private void EndGame()
    {
        Debug.Log("Game over");
        SoundManager.Instance.PlayOutroMusic();
        uiController.ShowEndGameScreen();
    }
}

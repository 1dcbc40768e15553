// The engine's part for the bowling game: builds the scenes "MainMenu", "SampleScene" and "EndGame" in code as Unity
// would load them, and plays them from lines of input, in frames of 1/50 s. In place of the physics engine, `knock`
// tips pins over and `rest` brings the ball to rest.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Game
{
    /// <summary>
    /// Each Frame call advances this much. Wait runs round(seconds / 0.02) frames, so wait 1 runs
    /// 50 frames. With wait 0.01 the quotient is exactly 0.5, which Math.Round takes to even, so no
    /// frame runs.
    /// </summary>
    public const float FrameSeconds = 0.02f;
    public static string scene;
    /// <summary>
    /// SampleScene fills these and the other builders never reset them. Show tests them with the
    /// Object equality operator, so a destroyed part counts as null and is skipped.
    /// </summary>
    public static Text scoreText, frameText, canThrowText, strikeText;
    public static Slider chargeSlider, spinSlider;
    public static GameObject pauseMenu, keyGuide;
    public static VideoPlayer strikeVideo;
    public static TMP_Text endScoreText;
    /// <summary>
    /// The pointer position fed into every frame. It persists across steps until the next mouse
    /// line, and Start puts it back to zero.
    /// </summary>
    private static Vector3 mouse;

    public static void Main()
    {
        Start();
        System.Console.WriteLine(Show());
        string line;
        // The quit flag, raised by Application.Quit, is tested before reading, so a step that
        // quits ends the run without waiting for another line.
        while (!EngineHost.quitRequested && (line = System.Console.ReadLine()) != null)
        {
            Step(line);
            System.Console.WriteLine(Show());
        }
    }

    // Loads the main menu afresh and runs its first frame
    public static void Start()
    {
        // Named before any scene is built, because SampleScene puts the lane on
        // NameToLayer("RayReceiver").
        EngineHost.SetLayerName(8, "RayReceiver");
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("SampleScene", SampleScene);
        EngineHost.RegisterScene("EndGame", EndGame);
        mouse = Vector3.zero;
        EngineHost.Start("MainMenu");
        Frame(false);
    }

    // One line of input: click, mouse X Y, press KEY, hold KEY SECONDS, wait SECONDS, knock P..., rest
    public static void Step(string line)
    {
        // Extra spaces are dropped. A blank line leaves words empty, so words[0] throws and the
        // catch below reports it.
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "click":
                    // The button is down for one frame and up for the next, so GetMouseButtonDown
                    // is true only once per click.
                    Frame(true);
                    Frame(false);
                    break;
                case "mouse":
                    mouse = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    break;
                case "press":
                    // The key is held for one frame, then a frame with no key releases it.
                    Frame(false, System.Enum.Parse<KeyCode>(words[1]));
                    Frame(false);
                    break;
                case "hold":
                    KeyCode key = System.Enum.Parse<KeyCode>(words[1]);
                    // For example, hold Space 1 holds Space for 50 frames, and the Frame after it
                    // releases the key.
                    Wait(float.Parse(words[2]), key);
                    Frame(false);
                    break;
                case "wait":
                    Wait(float.Parse(words[1]));
                    break;
                case "knock":
                    // Pin numbers start at 1, so knock 1 5 tips the first and fifth pins. A word
                    // that is not an integer throws a FormatException, which the catch reports.
                    Knock(words.Skip(1).Select(int.Parse).ToList());
                    break;
                case "rest":
                    // Takes the first BallController on an active object; if there is none, the
                    // call throws and the error is reported. No frame runs here, so the stopped
                    // ball is first seen in the next step's frames.
                    Rigidbody ball = Object.FindObjectOfType<BallController>().GetComponent<Rigidbody>();
                    ball.velocity = ball.angularVelocity = Vector3.zero;
                    break;
                default:
                    throw new System.FormatException("unknown step");
            }
        }
        catch (System.Exception e)
        {
            // The error is printed and the run goes on; Main still prints Show after this step.
            System.Console.WriteLine($"Can't read \"{line}\": {e.Message}");
        }
    }

    // The scene's name and what it shows
    public static string Show()
    {
        List<string> shown = new List<string> { scene };
        foreach (Text text in new[] { scoreText, frameText, canThrowText, strikeText })
        {
            // Hidden or empty texts are left out, and newlines are flattened so each Show stays on
            // one output line.
            if (text != null && text.gameObject.activeSelf && text.text != "")
            {
                shown.Add(text.text.Replace("\n", " "));
            }
        }
        // Unlike the texts, the end score is listed even when it is empty or inactive.
        if (endScoreText != null)
        {
            shown.Add(endScoreText.text);
        }
        foreach (Slider slider in new[] { chargeSlider, spinSlider })
        {
            if (slider != null && slider.gameObject.activeSelf)
            {
                // The object's name comes first, and UiPart set it to the field name: for example
                // chargeSlider 0.50.
                shown.Add($"{slider.gameObject.name} {slider.value:0.00}");
            }
        }
        foreach (GameObject part in new[] { pauseMenu, keyGuide, strikeVideo?.gameObject })
        {
            if (part != null && part.activeSelf)
            {
                shown.Add(part.name);
            }
        }
        // The entry reads music: none when there is no SoundManager, no AudioSource, or a source
        // that isn't playing.
        AudioSource music = SoundManager.Instance?.GetComponent<AudioSource>();
        shown.Add("music: " + (music != null && music.isPlaying ? music.clip.name : "none"));
        return string.Join(" | ", shown);
    }

    private static void Frame(bool click, params KeyCode[] keysHeld)
    {
        EngineHost.SetInput(keysHeld, click, mouse);
        EngineHost.Frame(FrameSeconds);
    }

    private static void Wait(float seconds, params KeyCode[] keysHeld)
    {
        for (int frame = 0; frame < System.Math.Round(seconds / FrameSeconds); frame++)
        {
            Frame(false, keysHeld);
        }
    }

    // Pins, numbered from 1 in the order that BowlingSetupController made them, tip over; each is told of the ball's hit
    private static void Knock(List<int> numbers)
    {
        // Every index is looked up before any pin tips. A number below 1 or above the pin count
        // throws ArgumentOutOfRangeException, and then no pin moves.
        List<GameObject> pins = Object.FindObjectOfType<BowlingSetupController>().GetCurrentPins();
        List<GameObject> knocked = numbers.Select(n => pins[n - 1]).ToList();
        BallController ball = Object.FindObjectOfType<BallController>();
        foreach (GameObject pin in knocked)
        {
            pin.transform.rotation = Quaternion.Euler(90, 0, 0);
            if (ball != null)
            {
                // SendMessage reaches each of the pin's components that has OnCollisionEnter,
                // passing the ball and the ball's current velocity.
                pin.SendMessage("OnCollisionEnter", new Collision { gameObject = ball.gameObject, relativeVelocity = ball.GetComponent<Rigidbody>().velocity });
            }
        }
    }

    private static void MainMenu()
    {
        scene = "MainMenu";
        MainCamera(Vector3.zero);
        new GameObject("MainMenu").AddComponent<MainMenuController>();
        GameObject sound = new GameObject("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        // AddComponent has already sent Awake, so these clips are set only after the
        // SoundManager's Awake has run.
        soundManager.menuMusicIntro = new AudioClip("menuMusicIntro", 4f);
        soundManager.menuMusicLoop = new AudioClip("menuMusicLoop", 16f);
        soundManager.tracks = new[] { new AudioClip("track1", 120f), new AudioClip("track2", 150f), new AudioClip("track3", 90f) };
        soundManager.soundEffects = new[] { new AudioClip("pinHit1", 0.5f), new AudioClip("pinHit2", 0.5f) };
        soundManager.outroSong = new AudioClip("outroSong", 30f);
        GameObject video = new GameObject("BackgroundVideo");
        video.AddComponent<VideoPlayer>().length = 10f;
        video.AddComponent<VideoController>();
        GameObject erosion = new GameObject("ErosionImage");
        erosion.AddComponent<Image>();
        erosion.AddComponent<ErosionEffect>();
    }

    private static void SampleScene()
    {
        scene = "SampleScene";
        MainCamera(new Vector3(0, 1, -5)).gameObject.AddComponent<CameraController>();
        new GameObject("ScoreManager").AddComponent<ScoreManager>();

        UIController ui = new GameObject("UI").AddComponent<UIController>();
        scoreText = UiPart<Text>(ui, "scoreText");
        canThrowText = UiPart<Text>(ui, "canThrowText");
        frameText = UiPart<Text>(ui, "frameText");
        strikeText = UiPart<Text>(ui, "strikeText");
        chargeSlider = UiPart<Slider>(ui, "chargeSlider");
        spinSlider = UiPart<Slider>(ui, "spinSlider");
        // The end screen is not kept in a static, so Show never lists it.
        Set(ui, "endGameScreen", new GameObject("endGameScreen"));
        Set(ui, "pauseMenuUI", pauseMenu = new GameObject("pause menu"));
        Set(ui, "keyGuide", keyGuide = new GameObject("key guide"));

        GameObject lane = new GameObject("Lane") { layer = LayerMask.NameToLayer("RayReceiver") };
        lane.AddComponent<Collider>();
        lane.AddComponent<Renderer>().material = new Material(Shader.Find("Standard"));
        lane.AddComponent<EndlessRunway>();

        // A prefab. Instantiate later copies its components and sends Awake to each copy.
        GameObject pin = EngineHost.Prefab(new GameObject("Pin") { tag = "Pin" });
        pin.AddComponent<Rigidbody>();
        pin.AddComponent<Collider>();
        pin.AddComponent<PinController>();
        BowlingSetupController setup = new GameObject("BowlingSetup").AddComponent<BowlingSetupController>();
        setup.pinPrefab = pin;
        setup.pinStartPosition = new GameObject("PinStart").transform;
        setup.pinStartPosition.position = new Vector3(0, 0, 20);

        GameObject ball = EngineHost.Prefab(new GameObject("Ball") { tag = "Ball" });
        ball.AddComponent<Rigidbody>().isKinematic = true;
        ball.AddComponent<Collider>().enabled = false;
        ball.AddComponent<BallController>();
        GameObject spawnPoint = new GameObject("SpawnPoint");
        spawnPoint.transform.position = new Vector3(0, 0.5f, -4);

        GameObject video = new GameObject("strike video");
        strikeVideo = video.AddComponent<VideoPlayer>();
        strikeVideo.length = 3f;
        video.SetActive(false);

        // Set fills GameManager's fields by name after AddComponent has already run its Awake. A
        // name that matches no field makes Set throw.
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        Set(gameManager, "ballPrefab", ball);
        Set(gameManager, "spawnPoint", spawnPoint.transform);
        Set(gameManager, "uiController", ui);
        Set(gameManager, "bowlingSetupController", setup);
        Set(gameManager, "strikeVideoPlayer", strikeVideo);
    }

    private static void EndGame()
    {
        scene = "EndGame";
        MainCamera(Vector3.zero);
        EndMenuController endMenu = new GameObject("EndMenu").AddComponent<EndMenuController>();
        Set(endMenu, "scoreText", endScoreText = new GameObject("ScoreText").AddComponent<TMP_Text>());
    }

    private static Camera MainCamera(Vector3 position)
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = position;
        return camera.AddComponent<Camera>();
    }

    // A UI part on its own object, set in the UIController's field of that name
    private static T UiPart<T>(UIController ui, string field) where T : Component, new()
    {
        // The object carries the field's name, which Show prints for sliders.
        T part = new GameObject(field).AddComponent<T>();
        Set(ui, field, part);
        return part;
    }

    // Sets a serialized field, as Unity's scene loading does
    private static void Set(object target, string field, object value)
    {
        // GetField finds public and non-public instance fields of the runtime type. A wrong name
        // gives null and so a NullReferenceException, and a value of the wrong type makes SetValue
        // throw ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}

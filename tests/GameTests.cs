using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the static Unity world, so they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through example/'s scenes and input steps
public class GameTests
{
    private StringWriter log = new StringWriter();

    private static AudioSource Music => SoundManager.Instance.GetComponent<AudioSource>();
    private static Rigidbody Ball => Object.FindObjectOfType<BallController>()?.GetComponent<Rigidbody>();
    private static GameObject[] Pins => Object.FindObjectOfType<BowlingSetupController>().GetCurrentPins().ToArray();

    private void Menu()
    {
        System.Console.SetOut(log);
        Game.Start();
    }

    private void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Game.Step(line);
        }
    }

    private void NewGame()
    {
        Menu();
        Play("click", "mouse 960 500");
    }

    // A throw down the lane that knocks the pins given, then the ball's return
    private void Throw(string pins)
    {
        Play("press Space", "knock " + pins, "rest", "wait 2.5");
    }

    [Fact]
    public void MainMenuPlaysTheIntroThenTheLoop()
    {
        Menu();
        Assert.Equal("menuMusicIntro", Music.clip.name);
        Play("wait 3.9");
        Assert.Equal("menuMusicIntro", Music.clip.name);
        Play("wait 0.2");
        Assert.True(Music.isPlaying && Music.loop);
        Assert.Equal("menuMusicLoop", Music.clip.name);
    }

    [Fact]
    public void ClickStartsTheGameWithSixPinsInRowsOfOneTwoThree()
    {
        NewGame();
        Assert.Equal("SampleScene | Score: 0 | Frame: 1 | Throw Ready | spinSlider 0.50 | key guide", Game.Show().Split(" | music")[0]);
        float[] xs = { 0, -1, 1, -2, 0, 2 };
        float[] zs = { 20, 22, 22, 24, 24, 24 };
        Assert.Equal(xs, Pins.Select(p => p.transform.position.x));
        Assert.Equal(zs, Pins.Select(p => p.transform.position.z));
    }

    [Fact]
    public void CameraTurnsAndMovesWithinItsLimits()
    {
        NewGame();
        Transform camera = Camera.main.transform;
        Play("hold Q 0.1");
        Assert.Equal(358f, camera.rotation.eulerAngles.y, 2);
        Play("hold Q 1");
        Assert.Equal(355f, camera.rotation.eulerAngles.y, 2);
        Play("hold E 1");
        Assert.Equal(5f, camera.rotation.eulerAngles.y, 2);
        Play("hold A 2");
        Assert.Equal(-1.75f, camera.position.x, 4);
        Play("hold D 2");
        Assert.Equal(1.75f, camera.position.x, 4);
        Assert.Equal(-5f, camera.position.z, 4);
    }

    [Fact]
    public void HoldingSpaceChargesAndReleasingLaunchesTowardsTheAim()
    {
        NewGame();
        Play("mouse 1200 500", "hold Space 0.5");
        Assert.Equal(0.36f, Game.chargeSlider.value, 4);
        Assert.False(Game.chargeSlider.gameObject.activeSelf);
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit aim, Mathf.Infinity, 1 << 8);
        Vector3 expected = Quaternion.Euler(15, 0, 0) * (aim.point - new Vector3(0, 0.5f, -4)).normalized * 84f;
        Assert.True(Vector3.Distance(expected, Ball.velocity) < 0.01f);
        Assert.Equal("Wait...", Game.canThrowText.text);
    }

    [Fact]
    public void ChargeStopsAtFullPower()
    {
        NewGame();
        Play("hold Space 3");
        Assert.Equal(100f, Ball.velocity.magnitude, 3);
    }

    [Fact]
    public void AimingAboveTheHorizonLaunchesNothing()
    {
        NewGame();
        Play("mouse 960 800", "press Space");
        Assert.Contains("Not aimed at a valid target.", log.ToString());
        Assert.Equal("Throw Ready", Game.canThrowText.text);
        Assert.Null(Ball);
        Play("mouse 960 500", "press Space");
        Assert.Equal(75f, Ball.velocity.magnitude, 3);
    }

    [Fact]
    public void TheBallAtRestReturnsBelowTheCameraAndTheThrowCountsTwoSecondsLater()
    {
        NewGame();
        Play("press Space", "rest", "wait 0.1");
        Assert.True(Vector3.Distance(new Vector3(0, 0, -5), Ball.transform.position) < 0.001f);
        Assert.Equal("Wait...", Game.canThrowText.text);
        Play("wait 2");
        Assert.Null(Ball);
        Assert.Equal("Throw Ready", Game.canThrowText.text);
    }

    [Fact]
    public void TheFirstThrowClearsKnockedPinsAndTheSecondScoresTheFrame()
    {
        NewGame();
        Throw("1 2");
        Assert.Equal(new[] { false, false, true, true, true, true }, Pins.Select(p => p.activeSelf));
        Assert.Equal("Score: 0", Game.scoreText.text);
        Assert.Equal("Frame: 1", Game.frameText.text);
        Throw("3");
        Assert.Equal("Score: 3", Game.scoreText.text);
        Assert.Equal("Frame: 2", Game.frameText.text);
        Assert.Equal(6, Pins.Count(p => p.activeSelf && !p.GetComponent<PinController>().IsKnockedDown()));
    }

    [Fact]
    public void AStrikeScoresTheBonusAndPlaysTheVideoUntilItEnds()
    {
        NewGame();
        Throw("1 2 3 4 5 6");
        Assert.Equal("Score: 8", Game.scoreText.text);
        Assert.Equal("Strike Bonus:\n+2 score", Game.strikeText.text);
        Assert.False(Game.frameText.gameObject.activeSelf);
        Assert.True(Game.strikeVideo.isPlaying && Game.strikeVideo.gameObject.activeSelf);
        Play("wait 3");
        Assert.False(Game.strikeVideo.gameObject.activeSelf);
        Assert.Equal("Frame: 2", Game.frameText.text);
        Throw("1");
        Throw("2");
        Throw("1 2 3 4 5 6");
        Assert.Equal("EndGame", Game.scene);
        Assert.Equal("Score: 18", Game.endScoreText.text);
    }

    [Fact]
    public void AfterTheThirdFrameTheEndScreenShowsTheScoreAndEscapeQuits()
    {
        NewGame();
        foreach (string pins in new[] { "1", "2", "3", "4", "5", "6" })
        {
            Throw(pins);
        }
        Assert.Equal("EndGame", Game.scene);
        Assert.Equal("Score: 6", Game.endScoreText.text);
        Assert.Equal("outroSong", Music.clip.name);
        Play("press Escape");
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void PlayAgainStartsANewGameWithItsOwnScorePinsAndMusic()
    {
        NewGame();
        foreach (string pins in new[] { "1", "2", "3", "4", "5", "6" })
        {
            Throw(pins);
        }
        Play("click", "wait 0.1");
        Assert.Equal("Score: 0", Game.scoreText.text);
        Assert.Equal("Frame: 1", Game.frameText.text);
        Assert.Equal("track2", Music.clip.name);
        Throw("1 2");
        Throw("3");
        Assert.Equal("Score: 3", Game.scoreText.text);
        Assert.Equal("Frame: 2", Game.frameText.text);
        Throw("1 2 3 4 5 6");
        Assert.Equal("Score: 11", Game.scoreText.text);
    }

    [Fact]
    public void TheGameStopsTheMenuMusicForTheTracksAndNPlaysTheNext()
    {
        NewGame();
        Assert.Contains("Playing track: track1", log.ToString());
        Play("wait 5");
        Assert.Equal("track1", Music.clip.name);
        Play("press N");
        Assert.True(Music.isPlaying);
        Assert.Equal("track2", Music.clip.name);
    }

    [Fact]
    public void TheBallIsLaunchedWithTheSpin()
    {
        NewGame();
        Play("press C", "press C", "press Space");
        Vector3 launched = Ball.velocity;
        Play("wait 0.02");
        Assert.True(Vector3.Distance(launched + new Vector3(2, 0, 0), Ball.velocity) < 0.001f);
        Play("rest", "wait 2.5", "press Z", "press Space");
        launched = Ball.velocity;
        Play("wait 0.02");
        Assert.True(Vector3.Distance(launched + new Vector3(-1, 0, 0), Ball.velocity) < 0.001f);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        NewGame();
        Play("press Escape");
        Assert.True(Game.pauseMenu.activeSelf);
        Assert.False(Game.keyGuide.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Play("press Escape");
        Assert.False(Game.pauseMenu.activeSelf);
        Assert.True(Game.keyGuide.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void PausingWhileChargingThrowsTheBall()
    {
        NewGame();
        Play("hold Space 0.1", "press Escape");
        Assert.NotNull(Ball);
    }

    [Fact]
    public void ZAndCMoveTheSpinWithinItsRangeAndRResetsSpinAndCamera()
    {
        NewGame();
        Play("press Z");
        Assert.Equal(0.5f - 1f / 6, Game.spinSlider.value, 4);
        for (int i = 0; i < 8; i++)
        {
            Play("press C");
        }
        Assert.Equal(1f, Game.spinSlider.value, 4);
        Play("hold D 0.5", "press R");
        Assert.Equal(0.5f, Game.spinSlider.value, 4);
        Assert.Equal(new Vector3(0, 1, -5), Camera.main.transform.position);
    }

    [Fact]
    public void APinHitByTheBallSoundsLouderTheFasterTheHit()
    {
        NewGame();
        Play("press Space", "knock 1", "rest", "knock 2");
        var effects = (System.Collections.Generic.List<AudioSource>)typeof(SoundManager).GetField("activeAudioSources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundManager.Instance);
        Assert.Equal(new[] { 0.5f, 0.05f }, effects.Select(e => e.volume));
        Assert.Contains(effects[0].clip, SoundManager.Instance.soundEffects);
    }

    [Fact]
    public void TheRunwayAndTheErosionImageScrollWithTime()
    {
        Menu();
        Play("wait 1");
        Assert.Equal(new Vector2(Time.time * 0.5f, Time.time * 0.5f), Object.FindObjectOfType<UnityEngine.UI.Image>().material.mainTextureOffset);
        Play("click", "wait 12");
        Assert.Equal(Mathf.Repeat(Time.time * 0.1f, 1f), Object.FindObjectOfType<Renderer>().material.mainTextureOffset.y, 5);
    }

    [Fact]
    public void TheMenuVideoPlaysOnStartAndItsControlsWork()
    {
        Menu();
        VideoController controller = Object.FindObjectOfType<VideoController>();
        UnityEngine.Video.VideoPlayer video = controller.GetComponent<UnityEngine.Video.VideoPlayer>();
        Assert.True(video.isPlaying);
        controller.PauseVideo();
        Assert.False(video.isPlaying);
        Assert.True(video.isPrepared);
        controller.PlayVideo();
        Assert.True(video.isPlaying);
        controller.StopVideo();
        Assert.False(video.isPlaying || video.isPrepared);
    }
}

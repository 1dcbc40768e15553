using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent audio: one source for music, plus a pool of effect sources that only grows.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [SerializeField] private UnityEngine.Audio.AudioMixer mainMixer;

    public AudioClip menuMusicIntro;
    public AudioClip menuMusicLoop;

    public AudioClip[] tracks;
    public AudioClip[] soundEffects;
    public AudioClip outroSong;
    private AudioSource musicSource;
    private List<AudioSource> activeAudioSources;

    private int trackIndex = -1;

    private bool isMenuMusicPlaying = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Initialise the list of active audio sources
            activeAudioSources = new List<AudioSource>();

            // Uses an AudioSource already on the object if there is one; EnsureAudioSource adds
            // one otherwise.
            musicSource = GetComponent<AudioSource>();
            EnsureAudioSource();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Game tracks start here only if menu or outro music has not set the flag.
        if (!isMenuMusicPlaying)
        {
            NextSong();
        }
    }

    private void Update()
    {
        // Handle music manager features
        if (Input.GetKeyDown(KeyCode.N))
        {
            if (!isMenuMusicPlaying)
            {
                NextSong();
            }
        }
    }

    public void PlayRandomEffectWithVolume(float volume)
    {
        if (soundEffects == null || soundEffects.Length == 0)
        {
            Debug.LogWarning("No sound effects available.");
            return;
        }

        // Get an available AudioSource from the pool
        AudioSource sfxSource = GetAvailableAudioSource();

        // Select a random sound effect
        int randomIndex = Random.Range(0, soundEffects.Length);
        sfxSource.clip = soundEffects[randomIndex];
        // Effects play at half the requested volume, so a pin's 0.1–1 becomes 0.05–0.5.
        sfxSource.volume = volume * 0.5f;
        sfxSource.Play();
    }

    private AudioSource GetAvailableAudioSource()
    {
        // Find an inactive AudioSource to play the sound
        foreach (AudioSource source in activeAudioSources)
        {
            // A source that has finished its clip is reused. A new one is added only when all are
            // busy, and none are ever removed.
            if (!source.isPlaying)
            {
                return source;
            }
        }

        // If no available source, create a new one and add to the list
        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        activeAudioSources.Add(newSource);
        return newSource;
    }

    public void PlayMenuMusic()
    {
        // The flag is set before the clip check, so track cycling stays off even when the clips
        // are missing.
        isMenuMusicPlaying = true;

        if (menuMusicIntro == null || menuMusicLoop == null)
        {
            Debug.LogError("Menu music clips not set.");
            return;
        }

        // Start playing the intro music clip
        musicSource.clip = menuMusicIntro;
        musicSource.Play();

        // Schedule the loop clip to play after the intro finishes
        Invoke("PlayMenuMusicLoop", menuMusicIntro.length);
    }

    private void PlayMenuMusicLoop()
    {
        // Play the loop music clip
        musicSource.clip = menuMusicLoop;
        musicSource.loop = true; // Ensure the loop clip loops
        musicSource.Play();
    }

    public void NextSong()
    {
        if (isMenuMusicPlaying)
        {
            Debug.Log("Menu music is playing. Ignoring track cycle command.");
            return;
        }

        // With no tracks, the modulo below would divide by zero.
        if (tracks.Length == 0)
        {
            Debug.LogError("No tracks set in SoundManager.");
            return;
        }

        // Cycle to the next track in the sequence
        trackIndex = (trackIndex + 1) % tracks.Length;

        musicSource.Stop();
        musicSource.clip = tracks[trackIndex];
        musicSource.loop = true;
        musicSource.Play();

        Debug.Log("Playing track: " + musicSource.clip.name);
    }

    // Stops the menu or outro music, and the menu loop still pending, and starts the tracks
    public void PlayGameMusic()
    {
        // Cancels the pending switch to the menu loop so it cannot replace the game track later.
        CancelInvoke("PlayMenuMusicLoop");
        isMenuMusicPlaying = false;
        NextSong();
    }

    public void PlayOutroMusic()
    {
        // The outro sets the menu flag too, so Start and the N key leave it alone until
        // PlayGameMusic clears the flag.
        isMenuMusicPlaying = true;

        musicSource.Stop();
        musicSource.clip = outroSong;
        // The outro plays once.
        musicSource.loop = false;
        musicSource.Play();
    }

    private void EnsureAudioSource()
    {
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }
    }
}

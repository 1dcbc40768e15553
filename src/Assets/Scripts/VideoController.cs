using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Expects a VideoPlayer on the same GameObject; without one, videoPlayer stays null and the public
/// methods throw.
/// </summary>
public class VideoController : MonoBehaviour
{
    VideoPlayer videoPlayer;

    void Start()
    {
        videoPlayer = GetComponent<VideoPlayer>(); // Get the VideoPlayer component
        if (videoPlayer == null)
        {
            Debug.LogError("VideoPlayer component not found.");
            return;
        }

            videoPlayer.Play();
    }

    public void PlayVideo()
    {
        // If the video is already playing, stop it first
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Stop(); // This stops the video and resets it to the beginning
        }

        videoPlayer.Play(); // Start playing the video from the beginning
    }

    /// <summary>
    /// A later PlayVideo resumes from the paused position, because Stop only runs while playing.
    /// </summary>
    public void PauseVideo()
    {
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Pause();
        }
    }

    public void StopVideo()
    {
        videoPlayer.Stop();
    }

}

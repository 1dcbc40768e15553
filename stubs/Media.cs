// Stand-in for Unity's audio, video, materials, UI and TextMeshPro. Nothing is decoded or drawn: clips and videos
// are blank placeholders with a length, and playback only keeps time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        // For the host: a blank placeholder clip
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        private float playedTime;

        public void Play()
        {
            isPlaying = clip != null;
            playedTime = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // Sent each frame: a clip that doesn't loop stops once it has played its length
        private void Update()
        {
            playedTime += Time.deltaTime;
            isPlaying = isPlaying && (loop || playedTime < clip.length);
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;

        public Material(Shader shader)
        {
        }

        // One offset, for "_MainTex"
        public void SetTextureOffset(string name, Vector2 value)
        {
            if (name == "_MainTex")
            {
                mainTextureOffset = value;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        // For the host, in place of a clip: the video's length in seconds
        public float length;
        public Action<VideoPlayer> loopPointReached;
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        private float time;

        public void Play()
        {
            isPlaying = isPrepared = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = isPrepared = false;
            time = 0f;
        }

        // Sent each frame: at the end of its length the video stops and loopPointReached is raised
        private void Update()
        {
            time += isPlaying ? Time.deltaTime : 0f;
            if (isPlaying && time >= length)
            {
                isPlaying = false;
                time = 0f;
                loopPointReached?.Invoke(this);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
    }

    public class Slider : Component
    {
        private float current;

        // Kept in 0..1, as Unity's default slider does
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, 0f, 1f);
        }
    }

    public class Image : Component
    {
        public Material material;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
    }
}

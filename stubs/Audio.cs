// Plain stand-in for the Unity engine's sound: nothing is heard. An AudioSource keeps its clip and
// settings and counts as playing for the clip's length (real time, scaled by pitch) unless it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Host side: a silent clip of the given name and length in seconds.</summary>
        public static AudioClip Create(string name, float lengthSeconds) => new AudioClip { name = name, length = lengthSeconds };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float pos, last, lastPitch;

        // Audio runs on real time, paused game or not.
        void Sync()
        {
            float now = Time.unscaledTime;
            if (playing)
            {
                pos += (now - last) * Mathf.Abs(lastPitch);
                if (!loop && (clip == null || pos >= clip.length)) { playing = false; pos = 0f; }
            }
            last = now;
            lastPitch = pitch;
        }

        public bool isPlaying { get { Sync(); return playing; } }

        public float time
        {
            get
            {
                Sync();
                return loop && clip != null && clip.length > 0f ? pos % clip.length : pos;
            }
        }

        public void Play()
        {
            Sync();
            if (clip == null) return;
            playing = true;
            pos = 0f;
        }

        public void Stop()
        {
            Sync();
            playing = false;
            pos = 0f;
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }
    }
}

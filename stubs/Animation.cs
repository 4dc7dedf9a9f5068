// Plain stand-in for the Unity engine's animation components: nothing is posed or sampled. Animator and
// Animation keep which clip/state plays and how far it has run.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime = 2 }

    public enum WrapMode { Default = 0, Once = 1 }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        public float speed = 1f;

        /// <summary>Host side: the state last started with Play, and the seconds it has run.</summary>
        [field: System.NonSerialized] public string playingState { get; private set; }
        [field: System.NonSerialized] public float playingTime { get; private set; }

        // normalizedTime: a given start restarts the state; the default keeps a state that already plays.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateName == playingState && float.IsNegativeInfinity(normalizedTime)) return;
            playingState = stateName;
            playingTime = 0f;
        }

        void Update()
        {
            if (playingState != null)
                playingTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable by the host, which has no imported clip to read it from.</summary>
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip.length;
    }

    // Plays its default clip when enabled if playAutomatically; states advance in scaled time; a state
    // that does not loop stops (and rewinds) at the clip's end.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [System.NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s) && clip != null && clip.name == name)
                    states[name] = s = new AnimationState { clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode };
                return s;
            }
        }

        public bool isPlaying
        {
            get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; }
        }

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null) return false;
            foreach (AnimationState s in states.Values)
                if (s != st && s.enabled) { s.enabled = false; s.time = 0f; }
            st.enabled = true;
            return true;
        }

        void OnEnable() { if (playAutomatically) Play(); }

        void Update()
        {
            foreach (AnimationState s in states.Values)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                if ((s.wrapMode == WrapMode.Default || s.wrapMode == WrapMode.Once) && s.time >= s.length) { s.enabled = false; s.time = 0f; }
            }
        }
    }
}

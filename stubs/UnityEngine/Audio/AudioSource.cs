// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): silent clips that "play" for their length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency = 44100;

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // channels and stream are ignored here, unlike Unity's clip, whose channels property
            // reports the count it was made with.
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    /// <summary>
    /// Nothing is heard and volume changes nothing; only the play state and its timing are kept,
    /// while Unity mixes the clip to the audio output.
    /// </summary>
    public class AudioSource : Behaviour, IEngineTick
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        private bool m_Playing;
        private float m_Delay;
        private float m_Time;
        private List<(AudioClip clip, float left)> m_OneShots = new List<(AudioClip, float)>();

        public bool isPlaying { get { return m_Playing || m_OneShots.Count > 0; } }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) { return; }
            m_Playing = true;
            m_Delay = 0f;
            m_Time = 0f;
        }

        // The delay is counted in samples at 44100 Hz.
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            Play();
            if (m_Playing) { m_Delay = Mathf.Max(delay, 0f); }
        }

        /// <summary>
        /// volumeScale is ignored here, unlike Unity, which scales the loudness of this shot by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled) { return; }
            m_OneShots.Add((clip, clip.length));
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        // For the host's screen dump: every source that is playing, with the name of each clip it plays.
        public static IEnumerable<(AudioSource source, string clip)> Playing
        {
            get
            {
                List<(AudioSource, string)> result = new List<(AudioSource, string)>();
                foreach (GameObject go in Engine.AllGameObjects)
                {
                    foreach (AudioSource s in go.GetComponents<AudioSource>())
                    {
                        if (!s.isActiveAndEnabled) { continue; }
                        if (s.m_Playing && s.m_Delay <= 0f && s.clip != null) { result.Add((s, s.clip.name)); }
                        foreach ((AudioClip clip, float left) shot in s.m_OneShots) { result.Add((s, shot.clip != null ? shot.clip.name : "")); }
                    }
                }
                return result;
            }
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && clip != null) { Play(); }
        }

        internal override void OnEngineDisable()
        {
            m_Playing = false;
            m_OneShots.Clear();
        }

        // Sounds run in real time, so they go on while the game is paused by timeScale.
        void IEngineTick.EngineTick()
        {
            float dt = Time.unscaledDeltaTime;
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                float left = m_OneShots[i].left - dt;
                if (left <= 0f) { m_OneShots.RemoveAt(i); } else { m_OneShots[i] = (m_OneShots[i].clip, left); }
            }
            if (!m_Playing) { return; }
            if (m_Delay > 0f)
            {
                m_Delay -= dt;
                if (m_Delay > 0f) { return; }
                dt = -m_Delay;
                m_Delay = 0f;
            }
            float length = clip != null ? clip.length : 0f;
            m_Time += dt;
            if (m_Time < length) { return; }
            if (loop && length > 0f) { m_Time %= length; } else { Stop(); }
        }
    }
}

// Stand-in for UnityEngine.AnimationState (Unity engine): one clip of an Animation component and its play position;
// the time runs with Time.time while the state plays.
namespace UnityEngine
{
    public class AnimationState
    {
        private float m_StartedAt;
        private float m_TimeAtStart;
        private bool m_Playing;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public float length { get { return clip != null ? clip.length : 0f; } }

        private bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (wrapMode == WrapMode.Default && clip != null && clip.isLooping); } }

        public float time
        {
            // The whole elapsed time is scaled by the current speed, so changing speed while
            // playing moves the time back or forward, unlike Unity, which advances it each frame.
            get { return m_Playing ? m_TimeAtStart + (Time.time - m_StartedAt) * speed : m_TimeAtStart; }
            set
            {
                m_TimeAtStart = value;
                m_StartedAt = Time.time;
            }
        }

        internal bool playing
        {
            get
            {
                if (!m_Playing) return false;
                if (Loops || wrapMode == WrapMode.ClampForever) return true;
                float t = time;
                return speed >= 0f ? t < length : t > 0f;
            }
        }

        internal void Start(float fromTime)
        {
            m_TimeAtStart = fromTime;
            m_StartedAt = Time.time;
            m_Playing = true;
        }

        internal void Stop()
        {
            m_Playing = false;
            m_TimeAtStart = 0f;
        }
    }
}

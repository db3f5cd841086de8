// Stand-in for the legacy UnityEngine.Animation component (Unity engine): its clips as AnimationStates that play by
// time (isPlaying is true until a non-looping clip's length has passed); nothing is animated.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_Clips = new List<AnimationState>();
        private AnimationClip m_Clip;

        // Instance whose play states m_Clips holds (a copy made by Instantiate makes its own at first use).
        private int m_StatesOwner;

        private List<AnimationState> m_States
        {
            get
            {
                if (m_StatesOwner != GetInstanceID())
                {
                    var own = new List<AnimationState>();
                    foreach (AnimationState s in m_Clips)
                    {
                        own.Add(new AnimationState(s.clip, s.name) { speed = s.speed, weight = s.weight, wrapMode = s.wrapMode });
                    }
                    m_Clips = own;
                    m_StatesOwner = GetInstanceID();
                }
                return m_Clips;
            }
            set
            {
                m_Clips = value;
                m_StatesOwner = GetInstanceID();
            }
        }

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;

        public AnimationState this[string name]
        {
            get { return m_States.Find(s => s.name == name); }
        }

        // As in Unity: playAutomatically plays the default clip when the component is enabled.
        private void OnEnable()
        {
            if (playAutomatically && m_Clip != null) Play();
        }

        public bool isPlaying { get { return m_States.Exists(s => s.playing); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_States = new List<AnimationState>(m_States) { new AnimationState(clip, newName) };
        }

        public void RemoveClip(string clipName) { m_States = m_States.FindAll(s => s.name != clipName); }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in m_States) if (s != target) s.Stop();
            if (target.wrapMode == WrapMode.Default) target.wrapMode = wrapMode;
            target.Start(target.speed < 0f ? target.length : 0f);
            return true;
        }

        /// <summary>
        /// Unity blends over fadeLength; this stub switches at once and ignores fadeLength and
        /// mode.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

        public void Stop()
        {
            foreach (AnimationState s in m_States) s.Stop();
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }
    }
}

// Stand-in for UnityEngine.AudioSource (Unity engine): plays a clip by the clock: the play position follows Time,
// isPlaying stays true until a non-looping clip has played out, and GetOutputData gives the clip's samples at
// the play position (times the volume). No sound device is used.
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Pause and UnPause are absent here, so nothing sets m_Paused to true.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartedAt;
        private float m_TimeAtStart;
        private AudioClip m_OneShot;
        private float m_OneShotAt;
        private float m_OneShotVolume;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }
        public bool spatialize { get; set; }
        public float spatialBlend { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        private float Elapsed { get { return m_Paused ? m_TimeAtStart : m_TimeAtStart + (Time.time - m_StartedAt) * pitch; } }

        public float time
        {
            get
            {
                if (!m_Playing || clip == null || clip.length <= 0f) return m_TimeAtStart;
                float t = Elapsed;
                return loop ? t % clip.length : System.Math.Min(t, clip.length);
            }
            set
            {
                m_TimeAtStart = value;
                m_StartedAt = Time.time;
            }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(time * clip.frequency) : 0; }
            set { time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
        }

        public bool isPlaying
        {
            get
            {
                if (m_OneShot != null && Time.time - m_OneShotAt < m_OneShot.length) return true;
                if (!m_Playing || m_Paused || clip == null) return false;
                return loop || Elapsed < clip.length;
            }
        }

        // As in Unity: an enabled source with playOnAwake starts its clip, a disabled one stops.
        private void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        private void OnDisable() { Stop(); }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_Paused = false;
            m_TimeAtStart = 0f;
            m_StartedAt = Time.time;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// Unity plays one-shots over each other and any clip still playing. Here a new one-shot
        /// replaces the previous one.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            m_OneShot = clip;
            m_OneShotAt = Time.time;
            m_OneShotVolume = volumeScale;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_TimeAtStart = 0f;
            m_OneShot = null;
        }

        /// <summary>The last samples played (up to the play position) of one channel, times the volume.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            System.Array.Clear(samples, 0, samples.Length);
            if (mute || !isActiveAndEnabled) return;
            if (clip != null && isPlaying && m_Playing)
            {
                int end = timeSamples;
                for (int i = 0; i < samples.Length; i++)
                {
                    int s = end - samples.Length + i;
                    if (s >= 0 || loop) samples[i] += clip.MonoSampleAt(s, channel) * volume;
                }
            }
            if (m_OneShot != null && Time.time - m_OneShotAt < m_OneShot.length)
            {
                // Unity applies the source's pitch to one-shots. Here the one-shot position
                // follows Time alone.
                int end = (int)((Time.time - m_OneShotAt) * m_OneShot.frequency);
                for (int i = 0; i < samples.Length; i++)
                {
                    int s = end - samples.Length + i;
                    if (s >= 0) samples[i] += m_OneShot.MonoSampleAt(s, channel) * volume * m_OneShotVolume;
                }
            }
        }
    }
}

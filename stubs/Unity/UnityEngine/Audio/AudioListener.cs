// Stand-in for UnityEngine.AudioListener (Unity engine): the listener; its output is the sum of the playing
// AudioSources' output (no sound device is used).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }

        /// <summary>
        /// Unity needs a power-of-two array length and gives the real mix. Here any length is
        /// accepted, and the sources are just summed, with no spatial, mixer-group or pitch
        /// processing.
        /// </summary>
        public static void GetOutputData(float[] samples, int channel)
        {
            System.Array.Clear(samples, 0, samples.Length);
            if (pause) return;
            var buffer = new float[samples.Length];
            foreach (AudioSource source in FindObjectsOfType<AudioSource>())
            {
                source.GetOutputData(buffer, channel);
                for (int i = 0; i < samples.Length; i++) samples[i] += buffer[i] * volume;
            }
        }
    }
}

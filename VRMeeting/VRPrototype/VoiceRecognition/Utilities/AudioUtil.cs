/*
 * Concatenates clips by reading each one's interleaved samples into a single array and writing
 * that array into a new clip.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    public static class AudioUtil
    {
        /// <summary>
        /// Joins clips of the same channels and frequency one after another.
        /// </summary>
        public static AudioClip Combine(AudioClip[] clips)
        {
            if (clips == null || clips.Length == 0)
            {
                return null;
            }

            int length = 0;
            foreach (AudioClip clip in clips)
            {
                // clip.samples counts frames per channel, so the float count is samples ×
                // channels: two stereo clips of 1000 frames give 4000 floats and a 2000-frame
                // result.
                length += clip.samples * clip.channels;
            }

            float[] data = new float[length];
            int offset = 0;
            foreach (AudioClip clip in clips)
            {
                float[] clipData = new float[clip.samples * clip.channels];
                clip.GetData(clipData, 0);
                clipData.CopyTo(data, offset);
                offset += clipData.Length;
            }

            // Channels and frequency come from the first clip only.
            AudioClip result = AudioClip.Create("Combine", length / clips[0].channels, clips[0].channels, clips[0].frequency, false);
            result.SetData(data, 0);
            return result;
        }
    }
}

/*
 * Copies a clip's interleaved samples into an array and writes them after a 44-byte header of
 * RIFF, fmt and data chunks, overwriting any file at the path.
 */
using System;
using System.IO;
using UnityEngine;

namespace CommonComponent.Utilities
{
    /// <summary>
    /// Writes audio clips to wave files.
    /// </summary>
    public static class AudioFileWriter
    {
        public static void AudioClipToFile(AudioClip clip, string path, WaveFormat format)
        {
            var samples = new float[clip.samples * clip.channels];
            clip.GetData(samples, 0);

            int bytesPerSample = format.bitsPerSample / 8;
            int dataLength = samples.Length * bytesPerSample;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new[] { 'R', 'I', 'F', 'F' });
                // The RIFF size is the file size less 8 bytes: the 36 header bytes after this
                // field plus the data.
                writer.Write(36 + dataLength);
                writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)format.channels);
                writer.Write(format.sampleRate);
                // For byte rate and block align, 44100 Hz with 2 channels and 16 bits gives 176400
                // bytes a second and 4-byte frames.
                writer.Write(format.sampleRate * format.channels * bytesPerSample);
                writer.Write((short)(format.channels * bytesPerSample));
                writer.Write((short)format.bitsPerSample);
                writer.Write(new[] { 'd', 'a', 't', 'a' });
                writer.Write(dataLength);
                foreach (float sample in samples)
                {
                    // Clamps to [-1, 1] and scales by 32767 into a 16-bit value; the cast
                    // truncates, so 1.5 gives 32767 and -0.5 gives -16383.
                    writer.Write((short)(Math.Max(-1f, Math.Min(1f, sample)) * short.MaxValue));
                }
            }
        }
    }
}

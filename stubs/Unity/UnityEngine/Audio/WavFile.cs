// Part of the Unity engine stand-in (no Unity type): reads a RIFF/WAVE file (PCM 8/16/24/32-bit or 32-bit float)
// into mono float samples, for the stand-in Microphone.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class WavFile
    {
        public static float[] ReadMono(byte[] bytes, out int frequency)
        {
            frequency = 0;
            if (bytes == null || bytes.Length < 12 || bytes[0] != 'R' || bytes[1] != 'I' || bytes[2] != 'F' || bytes[3] != 'F'
                || bytes[8] != 'W' || bytes[9] != 'A' || bytes[10] != 'V' || bytes[11] != 'E')
            {
                throw new InvalidDataException("Not a RIFF/WAVE file");
            }
            int format = 0, channels = 0, bits = 0;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(bytes, body);
                    channels = BitConverter.ToInt16(bytes, body + 2);
                    frequency = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToInt16(bytes, body + 14);
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToInt16(bytes, body + 24);
                }
                else if (id == "data")
                {
                    if (channels <= 0 || bits <= 0) throw new InvalidDataException("WAVE data before its format");
                    int length = Math.Min(size, bytes.Length - body);
                    return Decode(bytes, body, length, format, channels, bits);
                }
                pos = body + size + (size & 1);
            }
            throw new InvalidDataException("WAVE file without data");
        }

        private static float[] Decode(byte[] b, int start, int length, int format, int channels, int bits)
        {
            int bytesPerSample = bits / 8;
            int frames = length / (bytesPerSample * channels);
            var mono = new float[frames];
            for (int f = 0; f < frames; f++)
            {
                float sum = 0f;
                for (int c = 0; c < channels; c++)
                {
                    int at = start + (f * channels + c) * bytesPerSample;
                    float v;
                    if (format == 3 && bits == 32) v = BitConverter.ToSingle(b, at);
                    else if (bits == 8) v = (b[at] - 128) / 128f;
                    else if (bits == 16) v = BitConverter.ToInt16(b, at) / 32768f;
                    else if (bits == 24) v = ((b[at] << 8 | b[at + 1] << 16 | b[at + 2] << 24) >> 8) / 8388608f;
                    else if (bits == 32) v = BitConverter.ToInt32(b, at) / 2147483648f;
                    else throw new InvalidDataException("Unsupported WAVE sample size " + bits);
                    sum += v;
                }
                mono[f] = sum / channels;
            }
            return mono;
        }
    }
}

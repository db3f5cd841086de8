// Stand-in for UnityEngine.Microphone (Unity engine). The device is a stand-in: one device, whose sound comes from
// a WAV file named by the UNITY_MIC_WAV environment variable, played once
// from the start of the recording, silence after it (or without a source). Start gives a clip that is written as
// Time advances; GetPosition is the write position in the clip (wrapping when looping).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Microphone, this has no GetDeviceCaps.
    /// </summary>
    public sealed class Microphone
    {
        public const string DeviceName = "Stand-in Microphone";

        private sealed class Recording
        {
            public AudioClip clip;
            public bool loop;
            public float startedAt;
            public long written;
        }

        private static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();
        private static float[] s_Source;
        private static int s_SourceFrequency;
        private static bool s_SourceLoaded;
        private static string s_SourcePath;

        /// <summary>
        /// Unity lists the machine's input devices. Here there is always exactly this one name.
        /// </summary>
        public static string[] devices { get { return new[] { DeviceName }; } }

        private static void LoadSource()
        {
            // Read again when the run names another file.
            string path = Environment.GetEnvironmentVariable("UNITY_MIC_WAV");
            if (s_SourceLoaded && path == s_SourcePath) return;
            s_SourceLoaded = true;
            s_SourcePath = path;
            s_Source = null;
            if (string.IsNullOrEmpty(path)) return;
            try
            {
                s_Source = WavFile.ReadMono(File.ReadAllBytes(path), out s_SourceFrequency);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Microphone: cannot read UNITY_MIC_WAV " + path + ": " + e.Message);
            }
        }

        private static string Key(string deviceName) { return string.IsNullOrEmpty(deviceName) ? DeviceName : deviceName; }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string key = Key(deviceName);
            if (key != DeviceName)
            {
                Debug.LogError("Microphone: no device named " + deviceName);
                return null;
            }
            if (lengthSec <= 0 || frequency <= 0)
            {
                Debug.LogError("Microphone: length and frequency must be greater than 0");
                return null;
            }
            LoadSource();
            var r = new Recording
            {
                clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false),
                loop = loop,
                startedAt = Time.unscaledTime
            };
            r.clip.beforeRead = () => Fill(r);
            lock (s_Recordings) s_Recordings[key] = r;
            return r.clip;
        }

        public static void End(string deviceName)
        {
            Recording r;
            lock (s_Recordings)
            {
                if (!s_Recordings.TryGetValue(Key(deviceName), out r)) return;
                s_Recordings.Remove(Key(deviceName));
            }
            Fill(r);
            r.clip.beforeRead = null;
        }

        /// <summary>The engine restarts (UnityHost.Reset): no recording goes on.</summary>
        internal static void EndAll()
        {
            lock (s_Recordings) s_Recordings.Clear();
        }

        public static bool IsRecording(string deviceName)
        {
            Recording r;
            lock (s_Recordings) if (!s_Recordings.TryGetValue(Key(deviceName), out r)) return false;
            Fill(r);
            return r.loop || r.written < r.clip.samples;
        }

        public static int GetPosition(string deviceName)
        {
            Recording r;
            lock (s_Recordings) if (!s_Recordings.TryGetValue(Key(deviceName), out r)) return 0;
            Fill(r);
            if (!r.loop && r.written >= r.clip.samples) return 0;
            return (int)(r.written % r.clip.samples);
        }

        /// <summary>Writes the samples heard since the last fill into the clip.</summary>
        private static void Fill(Recording r)
        {
            int freq = r.clip.frequency, total = r.clip.samples;
            // Unity records in real time on its own. Here samples appear only when a read,
            // IsRecording, GetPosition or End runs, and they follow Time.unscaledTime.
            long now = (long)((Time.unscaledTime - r.startedAt) * freq);
            if (!r.loop) now = Math.Min(now, total);
            if (now <= r.written) return;
            long from = Math.Max(r.written, now - total);
            var chunk = new float[now - from];
            for (long s = from; s < now; s++)
            {
                float v = 0f;
                if (s_Source != null && s_SourceFrequency > 0)
                {
                    long i = s * s_SourceFrequency / freq;
                    if (i < s_Source.Length) v = s_Source[i];
                }
                chunk[s - from] = v;
            }
            r.written = now;
            r.clip.SetDataFromDevice(chunk, (int)(from % total));
        }
    }
}

/*
 * Samples Photon Voice network health once per second and keeps a recent history of round-trip
 * time and of voice frames lost since the previous sample. Start schedules these samplers with
 * InvokeRepeating and OnDestroy cancels them. Each sample goes to a bounded queue. When
 * dumpImmediately is set it also goes straight to the performance log as a small JSON object;
 * otherwise a periodic dump writes the queues and Photon's frame totals to the Unity log.
 * Subclasses add their own figures through the Start, Stop and DumpCustomStatistics hooks, and two
 * helpers convert current audio output into decibels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using CommonComponent.LogManager;


namespace CommonComponent.VoiceChat.Statistics
{
    public class VoiceChatStatistics : MonoBehaviour
    {
        private const string performanceTag = "[PerfLog][VoiceChat]";
        private const string performanceRttTag = "[Photon_Rtt]";
        private const string performanceLostFrameTag = "[Photon_LostFrame]";
        private const string rttKey = "rtt";
        private const string lostFrameKey = "lostFrame";

        /// <summary>
        /// Called on each lost-frame sample with the new delta, or with -1 while not connected.
        /// </summary>
        public System.Action<int> lostFrameUpdatedCallback;

        [SerializeField]
        protected bool dumpImmediately = true;
        /// <summary>
        /// Period in seconds of DumpVoiceStatisticsPeriodically, used only when dumpImmediately is
        /// false.
        /// </summary>
        [SerializeField]
        protected int dumpInterval = 120;  // sec.
        [SerializeField]
        protected bool rttStatistic = true;
        [SerializeField]
        protected bool lostFrameStatistic = true;

        /// <summary>
        /// Queue cap: at one sample per second, 120 entries hold the last two minutes.
        /// </summary>
        private int queueRttNum = 120;
        private Queue<int> rttData = null; // rtt data
        private float queryRttInterval = 1.0f;  // get rtt per 1.0 sec

        private int queueLostFrameNum = 120;
        private Queue<int> lostFrameQueue = null; // LostFrame data
        /// <summary>
        /// Photon's cumulative FramesLost at the last connected sample, subtracted to get the
        /// losses per interval.
        /// </summary>
        private int previousLostFrame = 0;
        private int deltaLostFrame = 0;
        private float queryLostFrameInterval = 1.0f;  // get lostFrame per 1.0 sec

        /// <summary>
        /// GetAveragedVolume returns this when given no AudioSource. It lies below the -160 dB
        /// floor of real readings.
        /// </summary>
        protected const float errorVolumeDb = -1000f;
        private const int qSamples = 1024;
        private const float refValue = 0.1f;
        private const float threshold = 0.02f;
        /// <summary>
        /// Scratch buffer of qSamples values, shared by both volume helpers and allocated on first
        /// use.
        /// </summary>
        private float[] samples;

        private void Start()
        {
            if (rttStatistic)
            {
                StartRttStatistics();
            }

            if (lostFrameStatistic)
            {
                StartLostFrameStatistics();
            }

            // Runs whatever the flags are, so subclasses can always hook in.
            StartCustomStatistics();

            if (!dumpImmediately)
            {
                StartDumpPeriodically();
            }

            Debug.Log("[VoiceChatStatistics][Start] Start to monitor. " + System.DateTime.Now.ToString());
        }

        private void OnDestroy()
        {
            StopRttStatistics();
            StopLostFrameStatistics();
            StopCustomStatistics();

            if (!dumpImmediately)
            {
                StopDumpPeriodically();
            }
        }

        #region RTT
        private void StartRttStatistics()
        {
            rttData = new Queue<int>();
            // Scheduled by method name, so renaming GetRtt would silently stop sampling; the first
            // call is immediate.
            InvokeRepeating("GetRtt", 0f, queryRttInterval);
        }

        private void StopRttStatistics()
        {
            if (rttData != null)
            {
                rttData.Clear();
            }

            CancelInvoke("GetRtt");
        }

        private int GetRtt()
        {
            // -1 marks a sample taken while Photon was not connected and ready.
            int rtt = -1;
            if (PhotonVoiceNetwork.Instance.Client.IsConnectedAndReady && PhotonVoiceNetwork.Instance.VoiceClient != null)
            {
                rtt = PhotonVoiceNetwork.Instance.Client.LoadBalancingPeer.RoundTripTime;
            }

            // Drops the oldest entry first, so the queue never holds more than queueRttNum
            // entries.
            if (rttData.Count >= queueRttNum)
            {
                rttData.Dequeue();
            }

            rttData.Enqueue(rtt);

            if (dumpImmediately && LogManager.LogManager.instance != null)
            {
                // Emits, for example, [PerfLog][VoiceChat][Photon_Rtt] {"rtt":45}.
                LogManager.LogManager.instance.PerformanceLog(performanceTag + performanceRttTag + " {\"" + rttKey + "\":" + rtt + "}");
            }

            return rtt;
        }

        public float GetAveragedVolume(AudioSource audioSource)
        {
            float vol = errorVolumeDb;
            if (audioSource != null)
            {
                if (samples == null)
                {
                    samples = new float[qSamples];
                }
                audioSource.GetOutputData(samples, 0);
                int i;
                float sum = 0;
                for (i = 0; i < qSamples; i++)
                {
                    sum += samples[i] * samples[i];
                }
                // Root mean square of the first channel's latest 1024 output samples, expressed in
                // dB relative to 0.1: an RMS of 0.1 gives 0 dB and 0.01 gives -20 dB.
                float rmsValue = Mathf.Sqrt(sum / qSamples);
                vol = 20 * Mathf.Log10(rmsValue / refValue);
                // Silence gives an RMS of 0, whose logarithm is negative infinity; the floor turns
                // that into -160 dB.
                if (vol < -160) vol = -160;
            }

            return vol;
        }

        public float GetAveragedAudioListenerVolume()
        {
            float vol = errorVolumeDb;
            if (samples == null)
            {
                samples = new float[qSamples];
            }

            // Same calculation as GetAveragedVolume, applied to everything the AudioListener
            // outputs, so this helper never returns errorVolumeDb.
            AudioListener.GetOutputData(samples, 0);
            int i;
            float sum = 0;
            for (i = 0; i < qSamples; i++)
            {
                sum += samples[i] * samples[i];
            }
            float rmsValue = Mathf.Sqrt(sum / qSamples);
            vol = 20 * Mathf.Log10(rmsValue / refValue);
            if (vol < -160) vol = -160;

            return vol;
        }
        #endregion   // RTT

        #region LostFrame
        private void StartLostFrameStatistics()
        {
            lostFrameQueue = new Queue<int>();
            InvokeRepeating("GetLostFrame", 0f, queryLostFrameInterval);
        }

        private void StopLostFrameStatistics()
        {
            if (lostFrameQueue != null)
            {
                lostFrameQueue.Clear();
            }

            CancelInvoke("GetLostFrame");
        }

        private void GetLostFrame()
        {
            if (PhotonVoiceNetwork.Instance.Client.IsConnectedAndReady && PhotonVoiceNetwork.Instance.VoiceClient != null)
            {
                if (lostFrameQueue.Count >= queueLostFrameNum)
                {
                    lostFrameQueue.Dequeue();
                }
                // FramesLost is cumulative, so the difference gives the losses in the last
                // interval: totals of 50 then 53 record 3. The first connected sample records the
                // whole total, because previousLostFrame starts at 0.
                deltaLostFrame = PhotonVoiceNetwork.Instance.VoiceClient.FramesLost - previousLostFrame;
                lostFrameQueue.Enqueue(deltaLostFrame);
                previousLostFrame = PhotonVoiceNetwork.Instance.VoiceClient.FramesLost;
            }
            else
            {
                if (lostFrameQueue.Count >= queueLostFrameNum)
                {
                    lostFrameQueue.Dequeue();
                }
                // While disconnected, -1 is recorded and previousLostFrame stays unchanged, so the
                // first delta after reconnecting covers the whole gap.
                deltaLostFrame = -1;
                lostFrameQueue.Enqueue(deltaLostFrame);
            }

            if (lostFrameUpdatedCallback != null)
            {
                lostFrameUpdatedCallback(deltaLostFrame);
            }

            if (dumpImmediately && LogManager.LogManager.instance != null)
            {
                LogManager.LogManager.instance.PerformanceLog(performanceTag + performanceLostFrameTag + " {\"" + lostFrameKey + "\":" + deltaLostFrame + "}");
            }
        }

        /// <summary>
        /// Returns the live queue, not a copy; it is null until lost-frame statistics start.
        /// </summary>
        public Queue<int> GetLostFrameData()
        {
            return lostFrameQueue;
        }

        public int GetCurrentLostFrame()
        {
            return deltaLostFrame;
        }
        #endregion   // LostFrame

        private void StartDumpPeriodically()
        {
            // Scheduled by method name, like the samplers, with the first dump running
            // immediately.
            InvokeRepeating("DumpVoiceStatisticsPeriodically", 0f, dumpInterval);
        }

        private void StopDumpPeriodically()
        {
            CancelInvoke("DumpVoiceStatisticsPeriodically");
        }

        public virtual void DumpVoiceStatisticsPeriodically()
        {
            // Builds one multi-line message: each enabled series on its own line, oldest first,
            // then Photon's running frame totals when connected, followed by the subclass's own
            // dump.
            string message = "";
            message += "[VoiceChatStatistics] Voice statistics. Time stamp: " + System.DateTime.Now.ToString() + "\r\n";

            if (rttStatistic)
            {
                message += "RTT per " + queryRttInterval + " second:\r\n";
                if (rttData != null)
                {
                    foreach (int rtt in rttData)
                    {
                        message += " " + rtt;
                    }
                    message += "\r\n";
                }
            }

            if (lostFrameStatistic)
            {
                message += "Lost Frame per " + queryLostFrameInterval + " second:\r\n";
                if (lostFrameQueue != null)
                {
                    foreach (int lostFrame in lostFrameQueue)
                    {
                        message += " " + lostFrame;
                    }
                    message += "\r\n";
                }
                if (PhotonVoiceNetwork.Instance.Client.IsConnectedAndReady && PhotonVoiceNetwork.Instance.VoiceClient != null)
                {
                    message += "Total frames lost: " + PhotonVoiceNetwork.Instance.VoiceClient.FramesLost + "\r\n";
                    message += "Total frames sent: " + PhotonVoiceNetwork.Instance.VoiceClient.FramesSent + "\r\n";
                    message += "Total frames received: " + PhotonVoiceNetwork.Instance.VoiceClient.FramesReceived + "\r\n";
                    message += "Total frames sent bytes: " + PhotonVoiceNetwork.Instance.VoiceClient.FramesSentBytes + "\r\n";
                }
            }

            Debug.Log(message);
            DumpCustomStatistics();
        }

        protected virtual void StartCustomStatistics()
        { }

        protected virtual void StopCustomStatistics()
        { }

        protected virtual void DumpCustomStatistics()
        { }
    }
}

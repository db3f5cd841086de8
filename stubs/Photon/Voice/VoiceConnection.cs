// Stand-in for Photon Voice's Photon.Voice.Unity.VoiceConnection: the voice client (a client of the Photon server
// stand-in), its primary recorder and the speakers linked to remote voices.
using System;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Voice.Unity
{
    public class VoiceConnection : MonoBehaviour
    {
        private readonly LoadBalancingClient client = new LoadBalancingClient();
        private readonly VoiceClient voiceClient = new VoiceClient();

        public event Action<Speaker> SpeakerLinked;

        public Recorder PrimaryRecorder { get; set; }

        public LoadBalancingClient Client
        {
            get { return client; }
        }

        public VoiceClient VoiceClient
        {
            get { return voiceClient; }
        }

        public ClientState ClientState
        {
            get { return client.State; }
        }

        public int PlaybackDelayLow { get; private set; } = 200;
        public int PlaybackDelayHigh { get; private set; } = 400;
        public int PlaybackDelayMax { get; private set; } = 1000;

        public void SetGlobalPlaybackDelaySettings(int low, int high, int max)
        {
            PlaybackDelayLow = low;
            PlaybackDelayHigh = high;
            PlaybackDelayMax = max;
        }

        /// <summary>Links a speaker to a remote voice (what the voice network does when a remote voice arrives).</summary>
        public void LinkSpeaker(Speaker speaker)
        {
            if (SpeakerLinked != null)
            {
                SpeakerLinked(speaker);
            }
        }

        protected virtual void Update()
        {
            client.Service();
        }
    }
}

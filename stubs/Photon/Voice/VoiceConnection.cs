// Stand-in for Photon Voice's Photon.Voice.Unity.VoiceConnection: the voice client (a client of the Photon server
// stand-in), its primary recorder and the speakers linked to remote voices. While the recorder records in a voice
// room, the voice (with the recorder's user data) is announced to every other player of the room (again after each
// restart, and to players who join later), and the recorder's transmitted frames go to the room (its interest group).
// Each client keeps the remote voices it is told of, links each to a speaker once one is found for it (SpeakerLinked),
// plays their frames on it, and removes them (OnRemoteVoiceRemoveAction) when the voice ends or its player leaves.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Voice.Unity
{
    public class VoiceConnection : MonoBehaviour, IOnEventCallback
    {
        private const byte VoiceEventCode = 201;
        private const int VoiceInfoEvent = 0;
        private const int VoiceRemoveEvent = 1;
        private const int VoiceFrameEvent = 2;

        private readonly LoadBalancingClient client = new LoadBalancingClient();
        private readonly VoiceClient voiceClient = new VoiceClient();
        private readonly List<RemoteVoiceLink> remoteVoices = new List<RemoteVoiceLink>();
        private readonly HashSet<int> informedActors = new HashSet<int>();
        private int informedGeneration = -1;
        private Recorder primaryRecorder;

        public event Action<Speaker> SpeakerLinked;

        public VoiceConnection()
        {
            client.AddCallbackTarget(this);
        }

        public Recorder PrimaryRecorder
        {
            get
            {
                return primaryRecorder;
            }
            set
            {
                primaryRecorder = value;
                if (value != null)
                {
                    value.connection = this;
                }
            }
        }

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
            // Only stored here, since no speaker reads these values, whereas Photon Voice applies
            // them as the playback delay of its speakers.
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

        /// <summary>True when the client is in a voice room with another (active) player.</summary>
        internal bool HasListeners
        {
            get { return client.InRoom && client.CurrentRoom.Players.Values.Any(p => !p.IsLocal && !p.IsInactive); }
        }

        /// <summary>Sends a frame the primary recorder transmits to the others of the voice room.</summary>
        internal void SendFrame(float[] frame, int samplingRate, int channels, byte interestGroup)
        {
            object[] content = { VoiceFrameEvent, (float[])frame.Clone(), samplingRate, channels };
            if (client.OpRaiseEvent(VoiceEventCode, content, new RaiseEventOptions { InterestGroup = interestGroup }, SendOptions.SendUnreliable))
            {
                voiceClient.FramesSent++;
                voiceClient.FramesSentBytes += frame.Length * sizeof(short);
            }
        }

        /// <summary>Finds the speaker that plays this remote voice; none here (the PUN voice network finds the
        /// speaker on the sender's voice object).</summary>
        internal virtual Speaker FindSpeaker(RemoteVoiceLink remoteVoice)
        {
            return null;
        }

        public void OnEvent(EventData photonEvent)
        {
            object[] content = photonEvent.CustomData as object[];
            Player sender = null;
            if (photonEvent.Code != VoiceEventCode || content == null || client.CurrentRoom == null
                || !client.CurrentRoom.Players.TryGetValue(photonEvent.Sender, out sender))
            {
                return;
            }
            RemoteVoiceLink remoteVoice = remoteVoices.FirstOrDefault(v => v.Player == sender);
            switch ((int)content[0])
            {
                case VoiceInfoEvent:
                    if (remoteVoice != null)
                    {
                        RemoveRemoteVoice(remoteVoice);
                    }
                    remoteVoice = new RemoteVoiceLink(sender, new VoiceInfo { UserData = content[1] });
                    remoteVoices.Add(remoteVoice);
                    TryLink(remoteVoice);
                    break;
                case VoiceRemoveEvent:
                    if (remoteVoice != null)
                    {
                        RemoveRemoteVoice(remoteVoice);
                    }
                    break;
                case VoiceFrameEvent:
                    voiceClient.FramesReceived++;
                    if (remoteVoice != null && remoteVoice.Speaker != null)
                    {
                        float[] samples = (float[])content[1];
                        remoteVoice.Speaker.PlayFrame((float)samples.Length / (int)content[3] / (int)content[2]);
                    }
                    break;
            }
        }

        protected virtual void Update()
        {
            client.Service();
            AnnounceLocalVoice();
            foreach (RemoteVoiceLink remoteVoice in remoteVoices.ToArray())
            {
                Player player;
                if (!client.InRoom || !client.CurrentRoom.Players.TryGetValue(remoteVoice.Player.ActorNumber, out player) || player.IsInactive)
                {
                    RemoveRemoteVoice(remoteVoice);
                }
                else if (remoteVoice.Speaker == null)
                {
                    TryLink(remoteVoice);
                }
            }
        }

        private void AnnounceLocalVoice()
        {
            bool live = primaryRecorder != null && primaryRecorder.IsRecording && client.InRoom;
            int generation = live ? primaryRecorder.generation : -1;
            if (generation != informedGeneration)
            {
                if (informedActors.Count > 0 && client.InRoom)
                {
                    client.OpRaiseEvent(VoiceEventCode, new object[] { VoiceRemoveEvent }, new RaiseEventOptions { TargetActors = informedActors.ToArray() }, SendOptions.SendReliable);
                }
                informedActors.Clear();
                informedGeneration = generation;
            }
            if (!live)
            {
                return;
            }
            informedActors.RemoveWhere(a => !client.CurrentRoom.Players.ContainsKey(a) || client.CurrentRoom.Players[a].IsInactive);
            int[] newcomers = client.CurrentRoom.Players.Values
                .Where(p => !p.IsLocal && !p.IsInactive && !informedActors.Contains(p.ActorNumber))
                .Select(p => p.ActorNumber).ToArray();
            if (newcomers.Length > 0)
            {
                informedActors.UnionWith(newcomers);
                client.OpRaiseEvent(VoiceEventCode, new object[] { VoiceInfoEvent, primaryRecorder.UserData }, new RaiseEventOptions { TargetActors = newcomers }, SendOptions.SendReliable);
            }
        }

        private void TryLink(RemoteVoiceLink remoteVoice)
        {
            Speaker speaker = FindSpeaker(remoteVoice);
            if (speaker == null)
            {
                return;
            }
            remoteVoice.Speaker = speaker;
            speaker.Actor = remoteVoice.Player;
            LinkSpeaker(speaker);
        }

        private void RemoveRemoteVoice(RemoteVoiceLink remoteVoice)
        {
            remoteVoices.Remove(remoteVoice);
            Speaker speaker = remoteVoice.Speaker;
            if (speaker != null)
            {
                speaker.Unlink();
                if (speaker.OnRemoteVoiceRemoveAction != null)
                {
                    speaker.OnRemoteVoiceRemoveAction(speaker);
                }
            }
        }
    }
}

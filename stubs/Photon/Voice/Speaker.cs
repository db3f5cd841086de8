// Stand-in for Photon Voice's Photon.Voice.Unity.Speaker (plays one remote player's voice): holds the remote
// actor and the playing state the voice network sets; the recording of the decoded voice is only flagged.
using System;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Voice.Unity
{
    public class Speaker : MonoBehaviour
    {
        private string recordingSpeakerPath;

        public Player Actor { get; set; }
        public bool IsPlaying { get; set; }
        public bool PlaybackStarted { get; set; }
        public Action<Speaker> OnRemoteVoiceRemoveAction;

        public void RestartPlayback()
        {
            PlaybackStarted = false;
            PlaybackStarted = true;
        }

        public bool IsRecordingSpeaker()
        {
            return recordingSpeakerPath != null;
        }

        public void StartRecordingSpeaker(string filePath)
        {
            recordingSpeakerPath = filePath;
        }

        public void StopRecordingSpeaker()
        {
            recordingSpeakerPath = null;
        }
    }
}

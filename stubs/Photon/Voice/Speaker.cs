// Stand-in for Photon Voice's Photon.Voice.Unity.Speaker (plays one remote player's voice): the voice connection
// links it to a remote voice (Actor: the sending player of the voice room) and hands it the frames it receives; the
// speaker plays each frame for its duration, so IsPlaying holds while frames come in and ends when they stop. The
// recording of the decoded voice is only flagged.
using System;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Voice.Unity
{
    public class Speaker : MonoBehaviour
    {
        private string recordingSpeakerPath;
        private float playingUntil;

        public Player Actor { get; set; }
        public bool IsPlaying { get; private set; }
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

        /// <summary>Plays a received frame of this many seconds after what is still playing.</summary>
        internal void PlayFrame(float seconds)
        {
            playingUntil = Math.Max(playingUntil, Time.unscaledTime) + seconds;
            PlaybackStarted = true;
            IsPlaying = true;
        }

        /// <summary>The remote voice is gone: nothing more plays.</summary>
        internal void Unlink()
        {
            playingUntil = 0f;
            IsPlaying = false;
            PlaybackStarted = false;
        }

        private void Update()
        {
            if (IsPlaying && Time.unscaledTime >= playingUntil)
            {
                IsPlaying = false;
            }
        }
    }
}

/*
 * Marks a networked speaker object with the kind of audio it plays. The value is set in the
 * Inspector and is read-only from code; PhotonVoiceChat.OnSpeakerCreated registers only VoiceChat
 * speakers and treats objects without this component as voice chat.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Tells what a networked speaker object plays (voice chat or another shared audio stream).
    /// </summary>
    public class MultiplayerSpeakerIdentifier : MonoBehaviour
    {
        public enum SpeakerIdentifier
        {
            VoiceChat,
            Media,
        }

        [SerializeField]
        private SpeakerIdentifier speaker = SpeakerIdentifier.VoiceChat;

        public SpeakerIdentifier Speaker
        {
            get { return speaker; }
        }
    }
}

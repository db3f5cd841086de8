/*
 * Pairs a player id with a Unity AudioSource reference, letting receivers reach the given audio
 * component directly.
 */
using UnityEngine;

namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatOtherPlayerStartedSpeakingEvent
    {
        public readonly string playerId;
        public readonly AudioSource audioSource;

        public VoiceChatOtherPlayerStartedSpeakingEvent(string playerId, AudioSource audioSource)
        {
            this.playerId = playerId;
            this.audioSource = audioSource;
        }
    }
}

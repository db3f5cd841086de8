/*
 * Same payload as the connection-fail message: one read-only VoiceChatDisconnectedCause set once
 * by the constructor.
 */
using CommonComponent;

namespace VRMeeting.Events.VoiceChat 
{
    public class VoiceChatLocalPlayerDisconnectedEvent
    {
        public readonly VoiceChatDisconnectedCause disconnectedCause;

        public VoiceChatLocalPlayerDisconnectedEvent(VoiceChatDisconnectedCause disconnectedCause)
        {
            this.disconnectedCause = disconnectedCause;
        }
    }
}

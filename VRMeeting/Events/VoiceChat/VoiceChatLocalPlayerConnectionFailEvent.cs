/*
 * Carries one VoiceChatDisconnectedCause from CommonComponent, fixed at construction, so receivers
 * can branch on the cause value.
 */
using CommonComponent;

namespace VRMeeting.Events.VoiceChat
{
    public class VoiceChatLocalPlayerConnectionFailEvent
    {
        public readonly VoiceChatDisconnectedCause disconnectedCause;

        public VoiceChatLocalPlayerConnectionFailEvent(VoiceChatDisconnectedCause disconnectedCause) 
        {
            this.disconnectedCause = disconnectedCause;
        }
    }
}

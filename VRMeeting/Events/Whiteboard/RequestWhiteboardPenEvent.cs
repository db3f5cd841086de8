/*
 * Carries only the sender's player id as one read-only string.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class RequestWhiteboardPenEvent 
    {
        public readonly string senderPlayerId;

        public RequestWhiteboardPenEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}

/*
 * Event carrying only the asking player's id, read-only once built; the answer is
 * RespondErasedLineEvent.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>A player asks for the lines erased locally.</summary>
    public class RequestErasedLineEvent
    {
        public readonly string senderPlayerId;

        public RequestErasedLineEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}

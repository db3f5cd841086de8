/*
 * Event carrying only the asking player's id, read-only once built; the cards come back as
 * RespondClockCardEvent.
 */
namespace VRMeeting.Events.Clock
{
    /// <summary>A player asks for the others' clock cards.</summary>
    public class RequestClockCardEvent
    {
        public readonly string senderPlayerId;

        public RequestClockCardEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}

/*
 * Event carrying only the asking player's id, read-only once built, to tell who asked.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>A player asks for the others' 3D drawing pens.</summary>
    public class RequestDrawingPenEvent
    {
        public readonly string senderPlayerId;

        public RequestDrawingPenEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}

/*
 * Event carrying the deleted line's id as one read-only string, matching that line's lineId.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>The local player's 3D drawing line was deleted from the room.</summary>
    public class MyDeleteCompletedEvent
    {
        public readonly string lineId;

        public MyDeleteCompletedEvent(string lineId)
        {
            this.lineId = lineId;
        }
    }
}

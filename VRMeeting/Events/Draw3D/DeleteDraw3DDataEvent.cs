/*
 * Event carrying only the id of the deleted line, read-only once built.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>Another player deleted a 3D line.</summary>
    public class DeleteDraw3DDataEvent
    {
        public readonly string lineId;

        public DeleteDraw3DDataEvent(string lineId)
        {
            this.lineId = lineId;
        }
    }
}

/*
 * Event carrying the failure's log text as one read-only string set at construction.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>Getting or saving the room's 3D drawings failed.</summary>
    public class Draw3DErrorEvent
    {
        public readonly string errorLog;

        public Draw3DErrorEvent(string errorLog)
        {
            this.errorLog = errorLog;
        }
    }
}

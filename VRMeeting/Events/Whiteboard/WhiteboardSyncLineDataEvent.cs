/*
 * Carries line data as one string plus an isSyncData flag; no board id travels with it.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardSyncLineDataEvent
    {
        public readonly string lineData;
        public readonly bool isSyncData;

        public WhiteboardSyncLineDataEvent(string lineData, bool isSyncData)
        {
            this.lineData = lineData;
            this.isSyncData = isSyncData;
        }
    }
}

/*
 * Carries two arrays, long assigned ids and string line ids, stored as passed; the arrays
 * themselves remain mutable.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardAssignLineIdEvent
    {
        public readonly long[] assignedIds;
        public readonly string[] lineIds;

        public WhiteboardAssignLineIdEvent(long[] assignedIds, string[] lineIds)
        {
            this.assignedIds = assignedIds;
            this.lineIds = lineIds;
        }
    }
}

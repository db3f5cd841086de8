/*
 * Carries one long board id, read-only once the constructor sets it.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class WhiteboardUploadSnapshotEvent
    {
        public readonly long boardId;

        public WhiteboardUploadSnapshotEvent(long boardId)
        {
            this.boardId = boardId;
        }
    }
}

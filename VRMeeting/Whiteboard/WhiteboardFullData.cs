/*
 * Serializable pair of a board id and its line records; lineData defaults to an empty array rather
 * than null.
 */
namespace VRMeeting.Whiteboard
{
    // A whiteboard with all its lines, as the meeting web service returns it (opened, lines added or removed).
    [System.Serializable]
    public class WhiteboardFullData
    {
        public long id;
        public WhiteboardLineData[] lineData = new WhiteboardLineData[0];
    }
}

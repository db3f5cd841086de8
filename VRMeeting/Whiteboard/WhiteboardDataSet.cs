/*
 * Parsed from the list reply with JsonUtility; callers null-check the array.
 */
namespace VRMeeting.Whiteboard
{
    // The user's whiteboards as the meeting web service lists them.
    [System.Serializable]
    public class WhiteboardDataSet
    {
        public SingleWhiteboardData[] whiteboards;
    }
}

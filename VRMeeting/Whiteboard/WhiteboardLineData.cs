/*
 * Serializable record pairing a stored line's numeric id with its serialized data string.
 */
namespace VRMeeting.Whiteboard
{
    // One line of a whiteboard as the meeting web service keeps it: its id there and the line's JSON.
    [System.Serializable]
    public class WhiteboardLineData
    {
        public long id;
        public string data;
    }
}

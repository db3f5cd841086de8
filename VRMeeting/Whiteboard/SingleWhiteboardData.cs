/*
 * Only IsOpened is left out of serialization; the other four public fields carry the values the
 * service sends.
 */
namespace VRMeeting.Whiteboard
{
    // One whiteboard as the meeting web service returns it (created, updated, snapshot uploaded).
    [System.Serializable]
    public class SingleWhiteboardData
    {
        public long id;
        public WhiteboardCustomData CustomData;
        public string snapshotUrl;
        public string s3Key;

        // Whether the whiteboard has an open window in this client; not part of the service's data.
        [System.NonSerialized]
        public bool IsOpened;
    }
}

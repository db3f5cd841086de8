/*
 * The content-window counterpart of the annotation drag-start message: a window guid, a long start
 * time stamp and the Hand used. Each is set once by the constructor.
 */
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: start of dragging a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartDragContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public long startDragTimeStamp;
        public Hand handId;

        public VRMeetingMultiplayerStartDragContentWindowMessage(string senderPlayerId, int serialNum, string guid, long startDragTimeStamp, Hand handId) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.startDragTimeStamp = startDragTimeStamp;
            this.handId = handId;
        }
    }
}

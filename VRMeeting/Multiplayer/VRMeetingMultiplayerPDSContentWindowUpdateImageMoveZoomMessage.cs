/*
 * Sends the move and zoom of the image inside the content window named by guid as four floats.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: move and zoom of a content window's image.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public float x;
        public float y;
        /// <summary>
        /// The two scales are kept separately, so they can differ, for example scaleX 2 and scaleY
        /// 1. No value is checked, so a zero or negative scale passes through unchanged.
        /// </summary>
        public float scaleX;
        public float scaleY;

        public VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage(string senderPlayerId, int serialNum, string guid, float x, float y, float scaleX, float scaleY) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.x = x;
            this.y = y;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
        }
    }
}

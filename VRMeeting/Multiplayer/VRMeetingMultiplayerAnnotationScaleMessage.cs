/*
 * Sends an annotation's new extent as two corner points, picked out by the annotation's guid.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: scale of an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerAnnotationScaleMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        /// <summary>
        /// Receivers can get the size as corner differences: corners (0.1, 0.9) and (0.5, 0.3) span
        /// 0.4 by 0.6.
        /// </summary>
        public float upperLeftCornerX;
        public float upperLeftCornerY;
        public float bottomRightCornerX;
        public float bottomRightCornerY;

        public VRMeetingMultiplayerAnnotationScaleMessage(string senderPlayerId, int serialNum, string annotationGuid, float upperLeftCornerX, float upperLeftCornerY, float bottomRightCornerX, float bottomRightCornerY) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.upperLeftCornerX = upperLeftCornerX;
            this.upperLeftCornerY = upperLeftCornerY;
            this.bottomRightCornerX = bottomRightCornerX;
            this.bottomRightCornerY = bottomRightCornerY;
        }
    }
}

/*
 * Serializable message whose only payload is a guid string naming the published content window.
 * The constructor sets it alongside the base sender id and serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: a content window was published.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPublishNewContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;

        public VRMeetingMultiplayerPublishNewContentWindowMessage(string senderPlayerId, int serialNum, string guid) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
        }
    }
}

/*
 * Names the model by its long id and the requester being refused, and adds a free-text reason. The
 * base keeps the sender id and serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: reject a request to control a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayer3DModelRejectRequestControlMessage : VRMeetingMultiplayerBaseMessage
    {
        public long modelId;
        public string requesterId;
        public string reason;

        public VRMeetingMultiplayer3DModelRejectRequestControlMessage(string senderPlayerId, int serialNum, long modelId, string requesterId, string reason) : base(senderPlayerId, serialNum)
        {
            this.modelId = modelId;
            this.requesterId = requesterId;
            this.reason = reason;
        }
    }
}

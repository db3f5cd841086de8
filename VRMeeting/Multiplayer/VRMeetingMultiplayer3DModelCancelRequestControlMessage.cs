/*
 * Names the model by its long id and the user whose pending request is cancelled. The base keeps
 * the sender id and serial number, which may name a different user.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: cancel a request to control a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayer3DModelCancelRequestControlMessage : VRMeetingMultiplayerBaseMessage
    {
        public long modelId;
        public string requesterId;

        public VRMeetingMultiplayer3DModelCancelRequestControlMessage(string senderPlayerId, int serialNum, long modelId, string requesterId) : base(senderPlayerId, serialNum)
        {
            this.modelId = modelId;
            this.requesterId = requesterId;
        }
    }
}

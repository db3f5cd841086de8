/*
 * Names the model by its long id and the user asking for control. The base adds the sender id and
 * serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: request to control a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayer3DModelRequestControlMessage : VRMeetingMultiplayerBaseMessage
    {
        public long modelId;
        public string requesterId;

        public VRMeetingMultiplayer3DModelRequestControlMessage(string senderPlayerId, int serialNum, long modelId, string requesterId) : base(senderPlayerId, serialNum)
        {
            this.modelId = modelId;
            this.requesterId = requesterId;
        }
    }
}

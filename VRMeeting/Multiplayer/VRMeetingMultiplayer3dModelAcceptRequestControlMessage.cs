/*
 * Names the model by its long id and the requester whose request is granted. The base keeps the
 * sender id and serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: accept a request to control a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayer3dModelAcceptRequestControlMessage : VRMeetingMultiplayerBaseMessage
    {
        public long modelId;
        public string requesterId;

        public VRMeetingMultiplayer3dModelAcceptRequestControlMessage(string senderPlayerId, int serialNum, long modelId, string requesterId) : base(senderPlayerId, serialNum)
        {
            this.modelId = modelId;
            this.requesterId = requesterId;
        }
    }
}

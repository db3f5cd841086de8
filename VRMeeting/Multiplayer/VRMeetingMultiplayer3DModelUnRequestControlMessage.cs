/*
 * Names the model by its long id and the user giving up control. The base keeps the sender id and
 * serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: withdraw the control of a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayer3DModelUnRequestControlMessage : VRMeetingMultiplayerBaseMessage
    {
        public long modelId;
        public string unRequesterId;

        public VRMeetingMultiplayer3DModelUnRequestControlMessage(string senderPlayerId, int serialNum, long modelId, string unRequesterId) : base(senderPlayerId, serialNum)
        {
            this.modelId = modelId;
            this.unRequesterId = unRequesterId;
        }
    }
}

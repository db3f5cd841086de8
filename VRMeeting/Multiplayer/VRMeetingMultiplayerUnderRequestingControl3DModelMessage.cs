/*
 * Serializable message carrying a model id as a long. The constructor sets it once alongside the
 * base sender id and serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: a 3D model is being requested.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerUnderRequestingControl3DModelMessage : VRMeetingMultiplayerBaseMessage
    {
        public long modelId;

        public VRMeetingMultiplayerUnderRequestingControl3DModelMessage(string senderPlayerId, int serialNum, long modelId) : base(senderPlayerId, serialNum)
        {
            this.modelId = modelId;
        }
    }
}

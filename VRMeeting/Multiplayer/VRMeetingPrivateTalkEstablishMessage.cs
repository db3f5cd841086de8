/*
 * Carries the sender id and serial number, which go to the base constructor, plus the byte id of
 * the voice group on which the private talk was set up.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: private talk established on a voice group.
    /// </summary>
    [System.Serializable]
    public class VRMeetingPrivateTalkEstablishMessage : VRMeetingMultiplayerBaseMessage
    {
        public byte voGroupId;

        public VRMeetingPrivateTalkEstablishMessage(string senderPlayerId, int serialNum, byte voGroupId) : base(senderPlayerId, serialNum)
        {
            this.voGroupId = voGroupId;
        }
    }
}

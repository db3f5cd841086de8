/*
 * Carries one string, HostCode, copied as given. The capitalised field name is part of the
 * serialized form, so renaming it affects both sending and receiving code.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host assigns a co-host.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlAssignCoHostMessage : VRMeetingMultiplayerBaseMessage
    {
        public string HostCode;

        public VRMeetingMultiplayerHostControlAssignCoHostMessage(string senderPlayerId, int serialNum, string HostCode) : base(senderPlayerId, serialNum)
        {
            this.HostCode = HostCode;
        }
    }
}

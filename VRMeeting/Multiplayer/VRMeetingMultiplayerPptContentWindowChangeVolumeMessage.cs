/*
 * Sets the volume of the presentation content window named by guid. volume is an int stored as
 * given, the same type the screen movie volume message uses.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: volume of a presentation content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPptContentWindowChangeVolumeMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public int volume;

        public VRMeetingMultiplayerPptContentWindowChangeVolumeMessage(string senderPlayerId, int serialNum, string guid, int volume) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.volume = volume;
        }
    }
}

/*
 * Payload of two ints, currentVolume and maxVolume, both copied from the constructor. No range is
 * checked here, so nothing stops currentVolume from exceeding maxVolume.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: the sender's current and maximum volume.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerCurrentVolumeMessage : VRMeetingMultiplayerBaseMessage
    {
        public int currentVolume;
        public int maxVolume;

        public VRMeetingMultiplayerCurrentVolumeMessage(string senderPlayerId, int serialNum, int currentVolume, int maxVolume) : base(senderPlayerId, serialNum)
        {
            this.currentVolume = currentVolume;
            this.maxVolume = maxVolume;
        }
    }
}

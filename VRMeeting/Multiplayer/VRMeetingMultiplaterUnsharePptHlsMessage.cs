/*
 * Carries nothing beyond the base sender id and serial number, so receiving it is the whole
 * signal.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: stop sharing the HLS slides.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplaterUnsharePptHlsMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplaterUnsharePptHlsMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}

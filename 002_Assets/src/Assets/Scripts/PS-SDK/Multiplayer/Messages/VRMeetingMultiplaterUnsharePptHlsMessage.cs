namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: stop sharing the HLS slides.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplaterUnsharePptHlsMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;

        public VRMeetingMultiplaterUnsharePptHlsMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}

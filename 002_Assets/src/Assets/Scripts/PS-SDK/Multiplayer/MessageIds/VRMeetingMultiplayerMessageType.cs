namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1200).
    /// </summary>
    public enum VRMeetingMultiplayerMessageType
    {
        VRMMT_CHECK_HIGHFVIE_SPEED = 1200,
        VRMMT_SHARE_WEBVIEW = 1201,
        VRMMT_UNSHARE_WEBVIEW = 1202
    }
}

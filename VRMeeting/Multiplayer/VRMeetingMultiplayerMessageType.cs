/*
 * Names the room message ids 1200 to 1205. The other message id enum starts at 1260, so any value
 * added here must stay clear of that range.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1200).
    /// </summary>
    public enum VRMeetingMultiplayerMessageType
    {
        VRMMT_CHECK_HIGHFVIE_SPEED = 1200,
        VRMMT_SHARE_WEBVIEW = 1201,
        VRMMT_UNSHARE_WEBVIEW = 1202,
        VRMMT_CAST_PDS_SCREEN_WITH_SCREEN_INDEX = 1203,
        VRMMT_UNCAST_PDS_SCREEN_WITH_SCREEN_INDEX = 1204,
        VRMMT_WHITEBOARD_ASSIGN_LINE_ID = 1205
    }
}

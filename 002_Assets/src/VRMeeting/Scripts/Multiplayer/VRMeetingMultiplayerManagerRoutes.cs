namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the web view sharing and high five speed messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddWebViewMessageRoutes()
        {
            messageRoutes[(int)VRMeetingMultiplayerMessageType.VRMMT_SHARE_WEBVIEW] = OnReceiveShareWebViewMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessageType.VRMMT_UNSHARE_WEBVIEW] = OnReceiveUnShareWebViewMessage;
        }
    }
}

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the high five, handshake, emoji, private talk, subregion and whiteboard messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddAvatarInteractionMessageRoutes()
        {
            messageRoutes[1066] = OnReceiveTriggerHighFiveMessage;
            messageRoutes[1069] = OnReceiveUpdateEmojiStatusMessage;
            messageRoutes[1071] = OnReceiveAvatarHandshakeMessage;
            messageRoutes[1072] = OnReceiveAvatarSyncHandshakeMessage;
            messageRoutes[1073] = OnReceivePrivateTalkInviteMessage;
            messageRoutes[1074] = OnReceivePrivateTalkResponseMessage;
            messageRoutes[1075] = OnReceivePrivateTalkEstablishMessage;
            messageRoutes[1076] = OnReceivePrivateTalkStatusMessage;
            messageRoutes[1078] = OnReceiveEnableScreenCaptureMessage;
            messageRoutes[1089] = OnReceiveEnterSubregionMessage;
            messageRoutes[1128] = OnReceiveWhiteboardPenMessage;
            messageRoutes[1129] = OnReceiveWhiteboardPenRequestMessage;
            messageRoutes[1130] = OnReceiveWhiteboardLineDataMessage;
            messageRoutes[1131] = OnReceiveWhiteboardDeleteLineMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessageType.VRMMT_CHECK_HIGHFVIE_SPEED] = OnReceiveCheckHighFiveSpeedMessage;
        }
    }
}

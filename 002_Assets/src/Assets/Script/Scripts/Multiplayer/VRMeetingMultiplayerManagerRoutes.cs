namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the host control, meeting minutes, desktop viewer and PDF sharing messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddHostControlMessageRoutes()
        {
            messageRoutes[1061] = OnReceiveHostControlLockLaserRoomMessage;
            messageRoutes[1062] = OnReceiveHostControlLockTeamNoteRoomMessage;
            messageRoutes[1063] = OnReceiveHostControlLock3dDrawRoomMessage;
            messageRoutes[1067] = OnReceiveHostControlLockSnapshotRoomMessage;
            messageRoutes[1080] = OnReceiveHostControlLockToSeatSingleUserMessage;
            messageRoutes[1081] = OnReceiveHostControlGroupTeleportSingleUserMessage;
            messageRoutes[1082] = OnReceiveStartRecordingMeetingMinutesMessage;
            messageRoutes[1083] = OnReceiveStopRecordingMeetingMinutesMessage;
            messageRoutes[1084] = OnReceiveShareDesktopViewerMessage;
            messageRoutes[1085] = OnReceiveUnShareDesktopViewerMessage;
            messageRoutes[1086] = OnReceiveHostControlLockEmojiRoomMessage;
            messageRoutes[1087] = OnReceiveHostControlAssignCoHostMessage;
            messageRoutes[1088] = OnReceiveHostControlUnAssignCoHostMessage;
            messageRoutes[1090] = OnReceiveHostControlLockToSpecificSeatSingleUserMessage;
            messageRoutes[1120] = OnReceiveHostControlClearRoomDataMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_SHARE] = OnReceiveHostControlLockShareSingleUserMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TO_SEAT] = OnReceiveHostControlLockToSeatSingleUserMessage;
        }
    }
}

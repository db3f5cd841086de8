namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the seat, safe zone, laser pen, screen capture and slides messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddSeatAndSlidesMessageRoutes()
        {
            messageRoutes[1002] = OnReceivePlayPptSlideImageMessage;
            messageRoutes[1011] = OnReceivePlayPptSlideRtspMessage;
            messageRoutes[1012] = OnReceiveChangePptSlideRtspMessage;
            messageRoutes[1017] = OnReceiveTriggerLaserPenMessage;
            messageRoutes[1019] = OnReceiveTriggerScreenCaptureMessage;
            messageRoutes[1029] = OnReceivePlayPptSlideHlsMessage;
            messageRoutes[1030] = OnReceiveChangePptSlideHlsMessage;
            messageRoutes[1045] = OnReceiveOccupySeatMessage;
            messageRoutes[1046] = OnReceiveReleaseSeatMessage;
            messageRoutes[1047] = OnReceiveTriggerGrabAnnotationMessage;
            messageRoutes[1092] = OnReceiveChangeLaserPenColorMessage;
            messageRoutes[1113] = OnReceivePlayPptSlideHlsWithScreenIndexMessage;
            messageRoutes[1114] = OnReceiveChangePptSlideHlsWithScreenIndexMessage;
            messageRoutes[1138] = OnReceiveSafeZoneMessage;
            messageRoutes[1142] = OnReceiveRequestSafeZoneMessage;
        }
    }
}

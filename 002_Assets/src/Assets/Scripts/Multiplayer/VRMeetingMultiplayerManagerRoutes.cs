namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the PDS and 3D model request-control messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddRequestControlMessageRoutes()
        {
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_ACCEPT_REQUEST_CONTROL] = OnReceive3DModelAcceptRequestControlMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_ASK_TO_REFRESH_DATA] = OnReceiveSendAskToRefresh3DModelDataMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_CANCEL_REQUEST_CONTROL] = OnReceive3DModelCancelRequestControlMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_REJECT_REQUEST_CONTROL] = OnReceive3DModelRejectRequestControlMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_Request_CONTROL] = OnReceive3DModelRequestControlContentWindowMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_UNREQUEST_CONTROL] = OnReceive3DModelUnrequestControlMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_ACCEPT_REQUEST_CONTROL_CONTENT_WINDOW] = OnReceivePDSAcceptRequestControlContentWindowMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_ASK_TO_REFRESH_PUBLISHED_CONTENT_WINDOW_DATA] = OnReceiveSendPDSAskToRefreshPublishedContentWindowDataMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_REJECT_REQUEST_CONTROL_CONTENT_WINDOW] = OnReceivePDSRejectRequestControlContentWindowMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_UNDER_REQUESTING_CONTROL_CONTENT_WINDOW] = OnReceivePDSUnderRequestingControlContentWindowMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TELEPORT] = OnReceiveHostControlLockTeleportSingleUserMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_MUTE] = OnReceiveHostControlMuteSingleUserMessage;
            messageRoutes[(int)MultiplayerNetworkTransmissionProtocols.VRMEETING_UNDER_REQUESTING_3DMODEL_CONTROL_CONTENT_WINDOW] = OnReceiveUnderRequestingControl3DModelMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PDS_CANCEL_REQUEST_CONTROL_CONTENT_WINDOW] = OnReceivePDSCancelRequestControlContentWindowMessage;
        }
    }
}

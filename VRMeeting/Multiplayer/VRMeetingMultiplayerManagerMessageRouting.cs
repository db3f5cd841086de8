/*
 * Sends each incoming room message to a handler chosen by its integer id, and hands out serial
 * numbers for the messages this player sends. The id-to-handler table is built on the first
 * received message and reused after that, so each later message costs one dictionary lookup. Some
 * ids are plain integer literals and others are members of several enums cast to int, and all of
 * them share one key space. The same partial class stamps outgoing messages with
 * GetSendMessageSerialNum. One routed id, MSG_VRMODEL_PLAY_MODEL, is the id the 3D-model play
 * broadcasts use, so those messages arrive at OnReceivePlay3DModelMessage on the receiving side.
 */
using System;
using System.Collections.Generic;
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the VRMeeting multiplayer manager: every reliable room message is routed by its id to the
    /// OnReceive handler that reads it. Also numbers the messages this player sends and keeps the room session data.
    /// </summary>
    public partial class VRMeetingMultiplayerManager : CommonComponent.Multiplayer.MultiplayerManager
    {
        /// <summary>
        /// Message id and the handler that reads it.
        /// </summary>
        private Dictionary<int, Action<MessageInfo>> CreateMessageRoutes()
        {
            // The collection initializer calls Dictionary.Add for every entry, so an id that
            // appears twice throws ArgumentException. Because this method only runs lazily from
            // OnReceiveMessage, that exception would show up when the first message arrives, not
            // at startup. When you add an entry, check its numeric value against both the literal
            // ids and every enum-cast id already listed, since members of different enums can
            // share a value. Each value is a method group bound to this instance and converted to
            // Action<MessageInfo>.
            return new Dictionary<int, Action<MessageInfo>>
            {
                { 1002, OnReceivePlayPptSlideImageMessage },
                { 1011, OnReceivePlayPptSlideRtspMessage },
                { 1012, OnReceiveChangePptSlideRtspMessage },
                { 1017, OnReceiveTriggerLaserPenMessage },
                { 1019, OnReceiveTriggerScreenCaptureMessage },
                { 1029, OnReceivePlayPptSlideHlsMessage },
                { 1030, OnReceiveChangePptSlideHlsMessage },
                { 1031, OnReceiveUnSharePptHlsMessage },
                { 1038, OnReceiveSharePdfMessage },
                { 1045, OnReceiveOccupySeatMessage },
                { 1046, OnReceiveReleaseSeatMessage },
                { 1047, OnReceiveTriggerGrabAnnotationMessage },
                { 1061, OnReceiveHostControlLockLaserRoomMessage },
                { 1062, OnReceiveHostControlLockTeamNoteRoomMessage },
                { 1063, OnReceiveHostControlLock3dDrawRoomMessage },
                { 1066, OnReceiveTriggerHighFiveMessage },
                { 1067, OnReceiveHostControlLockSnapshotRoomMessage },
                { 1069, OnReceiveUpdateEmojiStatusMessage },
                { 1071, OnReceiveAvatarHandshakeMessage },
                { 1072, OnReceiveAvatarSyncHandshakeMessage },
                { 1073, OnReceivePrivateTalkInviteMessage },
                { 1074, OnReceivePrivateTalkResponseMessage },
                { 1075, OnReceivePrivateTalkEstablishMessage },
                { 1076, OnReceivePrivateTalkStatusMessage },
                { 1078, OnReceiveEnableScreenCaptureMessage },
                { 1080, OnReceiveHostControlLockToSeatSingleUserMessage },
                { 1081, OnReceiveHostControlGroupTeleportSingleUserMessage },
                { 1082, OnReceiveStartRecordingMeetingMinutesMessage },
                { 1083, OnReceiveStopRecordingMeetingMinutesMessage },
                { 1084, OnReceiveShareDesktopViewerMessage },
                { 1085, OnReceiveUnShareDesktopViewerMessage },
                { 1086, OnReceiveHostControlLockEmojiRoomMessage },
                { 1087, OnReceiveHostControlAssignCoHostMessage },
                { 1088, OnReceiveHostControlUnAssignCoHostMessage },
                { 1089, OnReceiveEnterSubregionMessage },
                { 1090, OnReceiveHostControlLockToSpecificSeatSingleUserMessage },
                { 1092, OnReceiveChangeLaserPenColorMessage },
                { 1113, OnReceivePlayPptSlideHlsWithScreenIndexMessage },
                { 1114, OnReceiveChangePptSlideHlsWithScreenIndexMessage },
                { 1120, OnReceiveHostControlClearRoomDataMessage },
                { 1128, OnReceiveWhiteboardPenMessage },
                { 1129, OnReceiveWhiteboardPenRequestMessage },
                { 1130, OnReceiveWhiteboardLineDataMessage },
                { 1131, OnReceiveWhiteboardDeleteLineMessage },
                { 1132, OnReceiveWhiteboardClearCanvasMessage },
                { 1138, OnReceiveSafeZoneMessage },
                { 1142, OnReceiveRequestSafeZoneMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.CloseFileMovie, OnReceiveCloseMovieMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.CloseMovieFileHls, OnReceiveCloseMovieHlsMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.CloseMovieFileHlsWithScreenIndex, OnReceiveCloseMovieHlsWithScreenIndexMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.ClosePicFile, OnReceiveClosePicMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.ClosePicFileWithScreenIndex, OnReceiveClosePicWithScreenIndexMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.ClosePpt, OnReceiveClosePptMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.ClosePptHlsWithScreenIndex, OnReceiveUnSharePptHlsWithScreenIndexMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.MovieHlsPlayPauseWithScrenIndex, OnReceiveMovieHlsPlayPauseWithScreenIndexMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.MovieHlsVolumeWithScreenIndex, OnReceiveMovieHlsVolumeWithScreenIndexMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileHls, OnReceivePlayMovieFileHlsMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileHlsWithScreenIndex, OnReceivePlayMovieFileHlsWithScreenIndexMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileRtsp, OnReceivePlayMovieFileRtspMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.PlayPictureFile, OnReceivePlayPicFileMessage },
                { (int)CommonComponent.Multiplayer.API.MessageType.ReplayMovieFileHls, OnReceiveReplayMovieFileHlsMessage },
                { (int)EMULTIPLAYER_MESSAGE_TYPE.MSG_VRMODEL_PLAY_MODEL, OnReceivePlay3DModelMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_ACCEPT_REQUEST_CONTROL, OnReceive3DModelAcceptRequestControlMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_ASK_TO_REFRESH_DATA, OnReceiveSendAskToRefresh3DModelDataMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_CANCEL_REQUEST_CONTROL, OnReceive3DModelCancelRequestControlMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_REJECT_REQUEST_CONTROL, OnReceive3DModelRejectRequestControlMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_Request_CONTROL, OnReceive3DModelRequestControlContentWindowMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_UNREQUEST_CONTROL, OnReceive3DModelUnrequestControlMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_ACCEPT_REQUEST_CONTROL_CONTENT_WINDOW, OnReceivePDSAcceptRequestControlContentWindowMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_ASK_TO_REFRESH_PUBLISHED_CONTENT_WINDOW_DATA, OnReceiveSendPDSAskToRefreshPublishedContentWindowDataMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_REJECT_REQUEST_CONTROL_CONTENT_WINDOW, OnReceivePDSRejectRequestControlContentWindowMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_UNDER_REQUESTING_CONTROL_CONTENT_WINDOW, OnReceivePDSUnderRequestingControlContentWindowMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_SHARE, OnReceiveHostControlLockShareSingleUserMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TELEPORT, OnReceiveHostControlLockTeleportSingleUserMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TO_SEAT, OnReceiveHostControlLockToSeatSingleUserMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_MUTE, OnReceiveHostControlMuteSingleUserMessage },
                { (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_UNDER_REQUESTING_3DMODEL_CONTROL_CONTENT_WINDOW, OnReceiveUnderRequestingControl3DModelMessage },
                { (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_REQUEST, OnReceiveClockCardRequestMessage },
                { (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_RESPOND, OnReceiveClockCardRespondMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_CLEAR_DATA, OnReceiveDraw3DClearMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_DELETE_DATA, OnReceiveDraw3DDeleteMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_LINE_DATA, OnReceiveDraw3DLineMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_LOCAL_ERASED_REQUEST, OnReceiveDraw3DLocalErasedRequestMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_LOCAL_ERASED_RESPOND, OnReceiveDraw3DLocalErasedRespondMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN, OnReceiveDraw3DPenMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN_REQUEST, OnReceiveDraw3DPenRequestMessage },
                { (int)VRMEETING_MESSAGE_TYPE.DRAW3D_SET_DATA, OnReceiveDraw3DSetMessage },
                { (int)VRMEETING_MESSAGE_TYPE.SCALED_VIEWER_CHANGE, OnReceiveScaledViewerChangeMessage },
                { (int)VRMEETING_MESSAGE_TYPE.SHARE_PDF_WITH_SCREEN_INDEX, OnReceiveSharePdfWithScreenIndexMessage },
                { (int)VRMEETING_MESSAGE_TYPE.UN_SHARE_PDF, OnReceiveUnSharePdfMessage },
                { (int)VRMEETING_MESSAGE_TYPE.UN_SHARE_PDF_WITH_SCREEN_INDEX, OnReceiveUnSharePdfWithScreenIndexMessage },
                { (int)VRMEETING_MESSAGE_TYPE.WORLD_MAP_CLOCK_CARD_RESPOND, OnReceiveWorldMapClockCardRespondMessage },
                { (int)VRMeetingMessageTypes.ANNOTATION, OnReceiveAnnotationMessage },
                { (int)VRMeetingMessageTypes.ANNOTATION_SCALE, OnReceiveScalingAnnotationMessage },
                { (int)VRMeetingMessageTypes.ANNOTATION_TRANSFORM, OnReceiveDraggingAnnotationMessage },
                { (int)VRMeetingMessageTypes.CLOSE_3D_MODEL, OnReceiveClose3DModelMessage },
                { (int)VRMeetingMessageTypes.CURRENT_STATUS_REQUEST, OnReceiveCurrentStatusRequestMessage },
                { (int)VRMeetingMessageTypes.DELETE_ANNOTATION, OnReceiveDeleteAnnotationMessage },
                { (int)VRMeetingMessageTypes.END_DRAG_ANNOTATION, OnReceiveEndDragAnnotationMessage },
                { (int)VRMeetingMessageTypes.END_SCALE_ANNOTATION, OnReceiveEndScaleAnnotationMessage },
                { (int)VRMeetingMessageTypes.PLAY_PIC_WITH_SCREEN_INDEX, OnReceivePlayPicFileWithScreenIndexMessage },
                { (int)VRMeetingMessageTypes.PUBLIC_NOTE, OnReceivePublicNoteMessage },
                { (int)VRMeetingMessageTypes.START_DRAG_ANNOTATION, OnReceiveStartDragAnnotationMessage },
                { (int)VRMeetingMessageTypes.START_SCALE_ANNOTATION, OnReceiveStartScaleAnnotationMessage },
                { (int)VRMeetingMessageTypes.START_UPLOAD_ANNOTATION_TXT, OnReceiveStartUploadingAnnotationAsTxtFileMessage },
                { (int)VRMeetingMultiplayerMessageType.VRMMT_CHECK_HIGHFVIE_SPEED, OnReceiveCheckHighFiveSpeedMessage },
                { (int)VRMeetingMultiplayerMessageType.VRMMT_SHARE_WEBVIEW, OnReceiveShareWebViewMessage },
                { (int)VRMeetingMultiplayerMessageType.VRMMT_UNSHARE_WEBVIEW, OnReceiveUnShareWebViewMessage },
                { (int)VRMeetingMultiplayerMessages.DELETE_CONTENT_WINDOW, OnReceiveDeleteContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.DRAGGING_CONTENT_WINDOW, OnReceiveDraggingContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.END_DRAGGING_CONTENT_WINDOW, OnReceiveEndDragContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.END_EDITING_ANNOTATION, OnReceiveEndEditingAnnotationMessage },
                { (int)VRMeetingMultiplayerMessages.END_UPLOADING_ANNOTATION_AS_TXT_FILE, OnReceiveEndUploadingAnnotationAsTxtFileMessage },
                { (int)VRMeetingMultiplayerMessages.PDF_CONTENT_WINDOW_CHANGE_PAGE, OnReceivePdfContentWindowChangePageMessage },
                { (int)VRMeetingMultiplayerMessages.PDS_CANCEL_REQUEST_CONTROL_CONTENT_WINDOW, OnReceivePDSCancelRequestControlContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.PDS_CONTENT_WINDOW_UPDATE_IMAGE_MOVE_ZOOM, OnReceivePDSContentWindowUpdateImageMoveZoomMessage },
                { (int)VRMeetingMultiplayerMessages.PDS_REQUEST_CONTROL_CONTENT_WINDOW, OnReceivePDSRequestControlContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.PDS_UNREQUEST_CONTROL_CONTENT_WINDOW, OnReceivePDSUnrequestControlContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.PPT_CONTENT_WINDOW_CHANGE_PAGE, OnReceivePptContentWindowChangePageMessage },
                { (int)VRMeetingMultiplayerMessages.PPT_CONTENT_WINDOW_CHANGE_VOLUME, OnReceivePptContentWindowChangeVolumeMessage },
                { (int)VRMeetingMultiplayerMessages.PUBLISH_NEW_CONTENT_WINDOW, OnReceivePublisheNewContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.SCALE_CONTENT_WINDOW, OnReceiveScaleContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.START_DRAGGING_CONTENT_WINDOW, OnReceiveStartDragContentWindowMessage },
                { (int)VRMeetingMultiplayerMessages.START_EDITING_ANNOTATION, OnReceiveStartEditingAnnotationMessage },
                { (int)VRMeetingMultiplayerMessageType.VRMMT_CAST_PDS_SCREEN_WITH_SCREEN_INDEX, OnReceiveCastPDSScreenWithScreenIndexMessage },
                { (int)VRMeetingMultiplayerMessageType.VRMMT_UNCAST_PDS_SCREEN_WITH_SCREEN_INDEX, OnReceiveUnCastPDSScreenWithScreenIndexMessage },
                { (int)VRMeetingMultiplayerMessageType.VRMMT_WHITEBOARD_ASSIGN_LINE_ID, OnReceiveWhiteboardAssignLineIdMessage },
                { (int)VRMeetingMessageTypes.CURRENT_STATUS_RESPONSE, OnReceiveCurrentStatusResponseMessage },
                { (int)VRMeetingMessageTypes.ACK, OnReceiveAckMessage },
                { (int)VRMeetingMessageTypes.ALIVE, OnReceiveAliveMessage }
            };
        }

        private int maxCapacity = 0;
        private bool isRoomOpen = true;
        private List<string> acceptedUserIds = new List<string>();
        /// <summary>
        /// Counts the serial numbers already handed out. It starts at 0, so the first
        /// GetSendMessageSerialNum call returns 1. In the code here, only GetSendMessageSerialNum
        /// changes it.
        /// </summary>
        private int sendMessageSerialNum = 0;
        /// <summary>
        /// Stays null until the first message is received. OnReceiveMessage then fills it once from
        /// CreateMessageRoutes and never rebuilds it, so the table is fixed for the lifetime of
        /// this manager.
        /// </summary>
        private Dictionary<int, Action<MessageInfo>> messageRoutes;

        /// <summary>
        /// The serial number of the next message this player sends (1, 2, 3, ...).
        /// </summary>
        public int GetSendMessageSerialNum()
        {
            // Pre-increment, then return, so every call gets a new number. If three numbers have
            // been taken, the counter is 3 and the next call returns 4. A number is used up as
            // soon as a message object is built, so a message that is built but never sent leaves
            // a gap in the sequence.
            sendMessageSerialNum++;
            return sendMessageSerialNum;
        }

        /// <summary>
        /// Overrides the base class's receive hook. It looks up the message id in the route table
        /// and calls the matching handler on the same call stack. The method has no try/catch, so
        /// an exception thrown inside a handler propagates to whoever called OnReceiveMessage.
        /// </summary>
        protected override void OnReceiveMessage(MessageInfo messageInfo)
        {
            // The table is built lazily here, not in a constructor or field initializer. Its
            // entries are method groups bound to this instance, and the first received message is
            // the point where they are created.
            if (messageRoutes == null)
            {
                messageRoutes = CreateMessageRoutes();
            }

            Action<MessageInfo> handle;
            // Ids with no entry fall through with no log and no error, so a message type missing
            // from CreateMessageRoutes is silently dropped.
            if (messageRoutes.TryGetValue(messageInfo.messageId, out handle))
            {
                // Each handler gets the whole MessageInfo and reads its own payload from it.
                // Routing looks only at messageId.
                handle(messageInfo);
            }
        }
    }
}

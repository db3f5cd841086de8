namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the PDF share, scaled viewer, Draw3D and clock card messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddPdfAndDraw3DMessageRoutes()
        {
            messageRoutes[1038] = OnReceiveSharePdfMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_REQUEST] = OnReceiveClockCardRequestMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_RESPOND] = OnReceiveClockCardRespondMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_CLEAR_DATA] = OnReceiveDraw3DClearMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_DELETE_DATA] = OnReceiveDraw3DDeleteMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_LINE_DATA] = OnReceiveDraw3DLineMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_LOCAL_ERASED_REQUEST] = OnReceiveDraw3DLocalErasedRequestMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_LOCAL_ERASED_RESPOND] = OnReceiveDraw3DLocalErasedRespondMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN] = OnReceiveDraw3DPenMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN_REQUEST] = OnReceiveDraw3DPenRequestMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.DRAW3D_SET_DATA] = OnReceiveDraw3DSetMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.SCALED_VIEWER_CHANGE] = OnReceiveScaledViewerChangeMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.SHARE_PDF_WITH_SCREEN_INDEX] = OnReceiveSharePdfWithScreenIndexMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.UN_SHARE_PDF] = OnReceiveUnSharePdfMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.UN_SHARE_PDF_WITH_SCREEN_INDEX] = OnReceiveUnSharePdfWithScreenIndexMessage;
            messageRoutes[(int)VRMEETING_MESSAGE_TYPE.WORLD_MAP_CLOCK_CARD_RESPOND] = OnReceiveWorldMapClockCardRespondMessage;
        }
    }
}

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the annotation editing and content window messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddContentWindowMessageRoutes()
        {
            messageRoutes[(int)VRMeetingMultiplayerMessages.DELETE_CONTENT_WINDOW] = OnReceiveDeleteContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.DRAGGING_CONTENT_WINDOW] = OnReceiveDraggingContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.END_DRAGGING_CONTENT_WINDOW] = OnReceiveEndDragContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.END_EDITING_ANNOTATION] = OnReceiveEndEditingAnnotationMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.END_UPLOADING_ANNOTATION_AS_TXT_FILE] = OnReceiveEndUploadingAnnotationAsTxtFileMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PDF_CONTENT_WINDOW_CHANGE_PAGE] = OnReceivePdfContentWindowChangePageMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PDS_CONTENT_WINDOW_UPDATE_IMAGE_MOVE_ZOOM] = OnReceivePDSContentWindowUpdateImageMoveZoomMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PDS_REQUEST_CONTROL_CONTENT_WINDOW] = OnReceivePDSRequestControlContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PDS_UNREQUEST_CONTROL_CONTENT_WINDOW] = OnReceivePDSUnrequestControlContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PPT_CONTENT_WINDOW_CHANGE_PAGE] = OnReceivePptContentWindowChangePageMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PPT_CONTENT_WINDOW_CHANGE_VOLUME] = OnReceivePptContentWindowChangeVolumeMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.PUBLISH_NEW_CONTENT_WINDOW] = OnReceivePublisheNewContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.SCALE_CONTENT_WINDOW] = OnReceiveScaleContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.START_DRAGGING_CONTENT_WINDOW] = OnReceiveStartDragContentWindowMessage;
            messageRoutes[(int)VRMeetingMultiplayerMessages.START_EDITING_ANNOTATION] = OnReceiveStartEditingAnnotationMessage;
        }
    }
}

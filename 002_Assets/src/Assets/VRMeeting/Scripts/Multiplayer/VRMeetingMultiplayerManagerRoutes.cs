namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the annotation, picture with screen index and 3D model messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddAnnotationAnd3DModelMessageRoutes()
        {
            messageRoutes[(int)MessageType.PlayPictureFile] = OnReceivePlayPicFileMessage;
            messageRoutes[(int)EMULTIPLAYER_MESSAGE_TYPE.MSG_VRMODEL_PLAY_MODEL] = OnReceivePlay3DModelMessage;
            messageRoutes[(int)VRMeetingMessageTypes.ANNOTATION] = OnReceiveAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.ANNOTATION_SCALE] = OnReceiveScalingAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.ANNOTATION_TRANSFORM] = OnReceiveDraggingAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.CLOSE_3D_MODEL] = OnReceiveClose3DModelMessage;
            messageRoutes[(int)VRMeetingMessageTypes.CURRENT_STATUS_REQUEST] = OnReceiveCurrentStatusRequestMessage;
            messageRoutes[(int)VRMeetingMessageTypes.DELETE_ANNOTATION] = OnReceiveDeleteAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.END_DRAG_ANNOTATION] = OnReceiveEndDragAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.END_SCALE_ANNOTATION] = OnReceiveEndScaleAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.PLAY_PIC_WITH_SCREEN_INDEX] = OnReceivePlayPicFileWithScreenIndexMessage;
            messageRoutes[(int)VRMeetingMessageTypes.PUBLIC_NOTE] = OnReceivePublicNoteMessage;
            messageRoutes[(int)VRMeetingMessageTypes.START_DRAG_ANNOTATION] = OnReceiveStartDragAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.START_SCALE_ANNOTATION] = OnReceiveStartScaleAnnotationMessage;
            messageRoutes[(int)VRMeetingMessageTypes.START_UPLOAD_ANNOTATION_TXT] = OnReceiveStartUploadingAnnotationAsTxtFileMessage;
        }
    }
}

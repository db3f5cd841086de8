/*
 * Gives the ids 1260 to 1275 to room messages about content windows, annotations, pages, volume
 * and control requests. The names are listed alphabetically, and each id is one above the previous
 * one.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1260).
    /// </summary>
    public enum VRMeetingMultiplayerMessages
    {
        /// <summary>
        /// Every value is set explicitly, so a new name can go in its alphabetical place without
        /// shifting the others. It still needs an id not yet used, such as 1276.
        /// </summary>
        DELETE_CONTENT_WINDOW = 1260,
        DRAGGING_CONTENT_WINDOW = 1261,
        END_DRAGGING_CONTENT_WINDOW = 1262,
        END_EDITING_ANNOTATION = 1263,
        END_UPLOADING_ANNOTATION_AS_TXT_FILE = 1264,
        PDF_CONTENT_WINDOW_CHANGE_PAGE = 1265,
        PDS_CANCEL_REQUEST_CONTROL_CONTENT_WINDOW = 1266,
        PDS_CONTENT_WINDOW_UPDATE_IMAGE_MOVE_ZOOM = 1267,
        PDS_REQUEST_CONTROL_CONTENT_WINDOW = 1268,
        PDS_UNREQUEST_CONTROL_CONTENT_WINDOW = 1269,
        PPT_CONTENT_WINDOW_CHANGE_PAGE = 1270,
        PPT_CONTENT_WINDOW_CHANGE_VOLUME = 1271,
        PUBLISH_NEW_CONTENT_WINDOW = 1272,
        SCALE_CONTENT_WINDOW = 1273,
        START_DRAGGING_CONTENT_WINDOW = 1274,
        START_EDITING_ANNOTATION = 1275
    }
}

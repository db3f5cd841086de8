/*
 * Ids run from 1280 to 1295 in declaration order. Status request (1284) and status response (1293)
 * are not adjacent, so a new id must not reuse any value in this range.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1280).
    /// </summary>
    public enum VRMeetingMessageTypes
    {
        ANNOTATION = 1280,
        ANNOTATION_SCALE = 1281,
        ANNOTATION_TRANSFORM = 1282,
        CLOSE_3D_MODEL = 1283,
        CURRENT_STATUS_REQUEST = 1284,
        DELETE_ANNOTATION = 1285,
        END_DRAG_ANNOTATION = 1286,
        END_SCALE_ANNOTATION = 1287,
        PLAY_PIC_WITH_SCREEN_INDEX = 1288,
        PUBLIC_NOTE = 1289,
        START_DRAG_ANNOTATION = 1290,
        START_SCALE_ANNOTATION = 1291,
        START_UPLOAD_ANNOTATION_TXT = 1292,
        CURRENT_STATUS_RESPONSE = 1293,
        ACK = 1294,
        ALIVE = 1295
    }
}

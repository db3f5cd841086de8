/*
 * Room message ids numbered one after another from 1240 to 1255. Peers match messages by these
 * values, so renumbering or reordering members changes what every client reads.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1240).
    /// </summary>
    public enum VRMEETING_MESSAGE_TYPE
    {
        CLOCK_CARD_REMOVE = 1240,
        CLOCK_CARD_REQUEST = 1241,
        CLOCK_CARD_RESPOND = 1242,
        DRAW3D_CLEAR_DATA = 1243,
        DRAW3D_DELETE_DATA = 1244,
        DRAW3D_LINE_DATA = 1245,
        DRAW3D_LOCAL_ERASED_REQUEST = 1246,
        DRAW3D_LOCAL_ERASED_RESPOND = 1247,
        DRAW3D_PEN = 1248,
        DRAW3D_PEN_REQUEST = 1249,
        DRAW3D_SET_DATA = 1250,
        SCALED_VIEWER_CHANGE = 1251,
        SHARE_PDF_WITH_SCREEN_INDEX = 1252,
        UN_SHARE_PDF = 1253,
        UN_SHARE_PDF_WITH_SCREEN_INDEX = 1254,
        WORLD_MAP_CLOCK_CARD_RESPOND = 1255
    }
}

/*
 * Declares the one message id for playing a shared 3D model, numbered 1210.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1210).
    /// </summary>
    public enum EMULTIPLAYER_MESSAGE_TYPE
    {
        MSG_VRMODEL_PLAY_MODEL = 1210
    }
}

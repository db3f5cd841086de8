/*
 * Fixed integer ids for the speech-to-text test messages, numbered consecutively from 1300 to
 * 1308.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Ids of the speech-to-text test messages of the room (after the room's own message ids).
    /// </summary>
    public enum VRMeetingMultiplayerSpeechToTextMessageId
    {
        /// <summary>
        /// Each value is written out explicitly, so reordering or inserting names never changes an
        /// existing id. Sender and receiver must agree on these numbers.
        /// </summary>
        VRMeetingMultiplayerMessageStartPersonalNoteRecord = 1300,
        VRMeetingMultiplayerMessageStopPersonalNoteRecord = 1301,
        VRMeetingMultiplayerMessageStartPlayEchoTestingMusic = 1302,
        VRMeetingMultiplayerMessageStopPlayEchoTestingMusic = 1303,
        VRMeetingMultiplayerMessageVolumeUp = 1304,
        VRMeetingMultiplayerMessageVolumeDown = 1305,
        VRMeetingMultiplayerMessageGetVolume = 1306,
        VRMeetingMultiplayerMessageCurrentVolume = 1307,
        VRMeetingMultiplayerMessageSetSpeechToTextSaveFileName = 1308
    }
}

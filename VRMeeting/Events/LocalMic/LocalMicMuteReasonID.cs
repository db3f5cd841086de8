/*
 * Holds one mute-reason bit, 4, which overlaps none of LocalMicMuteRequester's values 1, 2 and 32,
 * so all of them can share one mask.
 */
namespace VRMeeting.Events.LocalMic
{
    /// <summary>
    /// Mute requests of the app itself (bit flags beside LocalMicMuteRequester): the mic stays muted while any holds it.
    /// </summary>
    public static class LocalMicMuteReasonID
    {
        public const int AudioSettingVoiceQuality = 4;
    }
}

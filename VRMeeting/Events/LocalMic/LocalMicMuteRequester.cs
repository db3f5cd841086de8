/*
 * Requester bits combine with OR: Self and HostControl together give 33, and clearing HostControl
 * (33 & ~32) leaves 1, so the mic stays muted by Self.
 */
namespace VRMeeting.Events.LocalMic
{
    /// <summary>
    /// Who asks to mute the local microphone (bit flags: the mic stays muted while any requester holds it).
    /// </summary>
    public static class LocalMicMuteRequester
    {
        public const int Self = 1;
        public const int ConferenceCall = 2;
        public const int HostControl = 32;
    }
}

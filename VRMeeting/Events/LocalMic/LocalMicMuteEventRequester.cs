namespace VRMeeting.Events.LocalMic
{
    public partial class LocalMicMuteEvent
    {
        /// <summary>
        /// Who asks the local microphone to mute or unmute (the requester bits LocalMicDevice keeps).
        /// </summary>
        public enum Requester
        {
            /// <summary>The 2D viewer's own mute button: the user himself, as LocalMicMuteRequester.Self.</summary>
            Ui = LocalMicMuteRequester.Self,
        }
    }
}

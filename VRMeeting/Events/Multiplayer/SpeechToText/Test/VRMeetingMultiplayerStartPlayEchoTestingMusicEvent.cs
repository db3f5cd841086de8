/*
 * Holds only the sender id in its own readonly field rather than in a base event; the type itself
 * carries the start request.
 */
namespace VRMeeting.Events.Multiplayer.SpeechToText.Test
{
    /// <summary>
    /// A player asked to start playing the echo test music.
    /// </summary>
    public class VRMeetingMultiplayerStartPlayEchoTestingMusicEvent
    {
        public readonly string senderPlayerId;

        public VRMeetingMultiplayerStartPlayEchoTestingMusicEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}

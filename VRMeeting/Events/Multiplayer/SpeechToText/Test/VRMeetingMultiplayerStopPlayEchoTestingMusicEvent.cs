/*
 * Stores the sender id itself and nothing more, so only this type tells listeners that echo music
 * should stop.
 */
namespace VRMeeting.Events.Multiplayer.SpeechToText.Test
{
    /// <summary>
    /// A player asked to stop playing the echo test music.
    /// </summary>
    public class VRMeetingMultiplayerStopPlayEchoTestingMusicEvent
    {
        public readonly string senderPlayerId;

        public VRMeetingMultiplayerStopPlayEchoTestingMusicEvent(string senderPlayerId)
        {
            this.senderPlayerId = senderPlayerId;
        }
    }
}

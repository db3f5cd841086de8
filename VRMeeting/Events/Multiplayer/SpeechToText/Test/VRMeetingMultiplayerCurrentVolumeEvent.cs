/*
 * Carries a sender id and two int volumes, all fixed at construction.
 */
namespace VRMeeting.Events.Multiplayer.SpeechToText.Test
{
    /// <summary>
    /// A player told its current and maximum volume.
    /// </summary>
    public class VRMeetingMultiplayerCurrentVolumeEvent
    {
        public readonly string senderPlayerId;
        public readonly int currentVolume;
        /// <summary>
        /// Both volumes are int, so a ratio needs float division and a zero check: 3 / 4 gives 0,
        /// while 3f / 4 gives 0.75.
        /// </summary>
        public readonly int maxVolume;

        public VRMeetingMultiplayerCurrentVolumeEvent(string senderPlayerId, int currentVolume, int maxVolume)
        {
            this.senderPlayerId = senderPlayerId;
            this.currentVolume = currentVolume;
            this.maxVolume = maxVolume;
        }
    }
}

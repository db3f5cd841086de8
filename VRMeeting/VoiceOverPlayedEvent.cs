/*
 * Carries the name given to PlayVoice, even when it was empty or no clip was found.
 */
namespace VRMeeting
{
    /// <summary>
    /// A voice-over finished playing.
    /// </summary>
    public class VoiceOverPlayedEvent
    {
        public readonly string voiceName;

        public VoiceOverPlayedEvent(string voiceName)
        {
            this.voiceName = voiceName;
        }
    }
}

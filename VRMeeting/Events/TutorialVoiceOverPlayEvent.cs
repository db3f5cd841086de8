/*
 * Carries one read-only voice name, stored from the constructor argument unchanged.
 */
namespace VRMeeting.Events 
{
    public class TutorialVoiceOverPlayEvent
    {
        public readonly string voiceName;

        public TutorialVoiceOverPlayEvent(string _voiceName)
        {
            voiceName = _voiceName;
        }
    }
}

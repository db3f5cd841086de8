/*
 * Empty message type with a parameterless constructor and no stored data.
 */
namespace VRMeeting.Events
{
    public class TutorialVoiceOverStopEvent
    {
        public TutorialVoiceOverStopEvent()
        {
        }
    }
}

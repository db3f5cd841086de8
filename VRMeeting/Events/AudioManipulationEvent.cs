/*
 * Holds no data: an instance carries only its type, with no values.
 */
namespace VRMeeting.Events
{
    public class AudioManipulationEvent
    {
        public AudioManipulationEvent()
        {
        }
    }
}

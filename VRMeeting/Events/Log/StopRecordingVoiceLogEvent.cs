/*
 * Holds no data; the type alone asks for voice log recording to stop.
 */
namespace VRMeeting.Events.Log
{
    public class StopRecordingVoiceLogEvent
    {
        public StopRecordingVoiceLogEvent()
        {
        }
    }
}

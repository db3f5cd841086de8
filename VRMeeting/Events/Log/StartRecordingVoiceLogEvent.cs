/*
 * Holds no data; the type alone asks for voice log recording to start.
 */
namespace VRMeeting.Events.Log
{
    public class StartRecordingVoiceLogEvent
    {
        public StartRecordingVoiceLogEvent()
        {
        }
    }
}

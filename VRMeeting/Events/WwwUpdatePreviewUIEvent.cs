/*
 * Empty message type; no fields are declared or set.
 */
namespace VRMeeting.Events
{
    public class WwwUpdatePreviewUIEvent
    {
        public WwwUpdatePreviewUIEvent()
        {
        }
    }
}

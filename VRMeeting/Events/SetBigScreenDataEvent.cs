/*
 * Holds one BigScreenData value in a read-only field set by the constructor.
 */
using VRMeeting.Session;

namespace VRMeeting.Events
{
    public class SetBigScreenDataEvent
    {
        public readonly BigScreenData data;

        public SetBigScreenDataEvent(BigScreenData data)
        {
            this.data = data;
        }
    }
}

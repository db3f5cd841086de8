/*
 * Same shape as the plain big-screen data message: one read-only BigScreenData field.
 */
using VRMeeting.Session;

namespace VRMeeting.Events
{
    public class SetExtraBigScreenDataEvent
    {
        public readonly BigScreenData data;

        public SetExtraBigScreenDataEvent(BigScreenData data)
        {
            this.data = data;
        }
    }
}

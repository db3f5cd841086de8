/*
 * Holds the big screen device asking to be registered; the type is written in full because a bare
 * PDSBigScreen here would mean this namespace.
 */
namespace VRMeeting.Events.PDSBigScreen
{
    public class RequestRegisterBigScreenEvent
    {
        public readonly VRMeeting.PDSBigScreen.PDSBigScreenDevice requesterBigScreenDevice;

        public RequestRegisterBigScreenEvent(VRMeeting.PDSBigScreen.PDSBigScreenDevice requesterBigScreenDevice)
        {
            this.requesterBigScreenDevice = requesterBigScreenDevice;
        }
    }
}

/*
 * Holds the active big screen device; the type is written in full because a bare PDSBigScreen here
 * would mean this events namespace.
 */
namespace VRMeeting.Events.PDSBigScreen
{
    public class RegisterBigScreenDeviceEvent
    {
        public readonly VRMeeting.PDSBigScreen.PDSBigScreenDevice activeBigScreenDevice;

        public RegisterBigScreenDeviceEvent(VRMeeting.PDSBigScreen.PDSBigScreenDevice activeBigScreenDevice)
        {
            this.activeBigScreenDevice = activeBigScreenDevice;
        }
    }
}

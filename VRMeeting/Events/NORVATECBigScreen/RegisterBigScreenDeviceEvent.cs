/*
 * Announces a big screen device to register, carrying the device that is now active.
 */
namespace VRMeeting.Events.NORVATECBigScreen
{
    /// <summary>
    /// The payload is a single readonly device reference fixed at construction.
    /// </summary>
    public class RegisterBigScreenDeviceEvent
    {
        public readonly VRMeeting.NORVATECBigScreen.NORVATECBigScreenDevice activeBigScreenDevice;

        public RegisterBigScreenDeviceEvent(VRMeeting.NORVATECBigScreen.NORVATECBigScreenDevice activeBigScreenDevice)
        {
            this.activeBigScreenDevice = activeBigScreenDevice;
        }
    }
}

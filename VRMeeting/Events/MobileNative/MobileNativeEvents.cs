/*
 * Two messages for mobile audio, each with one readonly flag: whether a Bluetooth headset is on,
 * and whether a headset was plugged out rather than in.
 */
namespace VRMeeting.Events.MobileNative
{
    public class MobileBluetoothHeadsetEvent
    {
        public readonly bool isOn;

        public MobileBluetoothHeadsetEvent(bool isOn)
        {
            this.isOn = isOn;
        }
    }

    public class MobileHeadsetPlugInOutEvent
    {
        public readonly bool isPlugOut;

        public MobileHeadsetPlugInOutEvent(bool isPlugOut)
        {
            this.isPlugOut = isPlugOut;
        }
    }
}

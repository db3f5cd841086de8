/*
 * Unlike the other events here, isActive is a public writable field with no constructor, and it
 * defaults to false.
 */
namespace VRMeeting.Events.MobileNative
{
    /// <summary>A bluetooth headset became the active audio device (or stopped being it).</summary>
    public class BluetoothHeadsetActiveEvent
    {
        public bool isActive;
    }
}

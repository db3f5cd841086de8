/*
 * Carries one integer monitor id, read-only, with no range check on the value.
 */
namespace VRMeeting.Events.VirtualDesktop
{
    public class CloseVirtualDesktopContentWindowEvent
    {
        public readonly int monitorId;

        public CloseVirtualDesktopContentWindowEvent(int monitorId)
        {
            this.monitorId = monitorId;
        }
    }
}

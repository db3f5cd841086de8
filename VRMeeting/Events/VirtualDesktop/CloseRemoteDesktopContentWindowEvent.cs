/*
 * No fields; the type alone serves as the whole message.
 */
namespace VRMeeting.Events.VirtualDesktop
{
    public class CloseRemoteDesktopContentWindowEvent
    {
        public CloseRemoteDesktopContentWindowEvent()
        {
        }
    }
}

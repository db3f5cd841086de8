/*
 * Carries one flag, true when sharing is locked and false when it is free, fixed at construction.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// Whether sharing is locked for me (by the host, for me or for the whole room), for the menus to show.
    /// </summary>
    public class HostControlUpdateUiShareStatusEvent
    {
        public readonly bool isLocked;

        public HostControlUpdateUiShareStatusEvent(bool inIsLocked)
        {
            isLocked = inIsLocked;
        }
    }
}

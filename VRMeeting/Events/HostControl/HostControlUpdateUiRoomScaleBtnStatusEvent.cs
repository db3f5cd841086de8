/*
 * Hands listeners the HostControlStatusData given to the constructor through one field; readonly
 * stops that field from being swapped for another instance.
 */
using VRMeeting.HostControl;

namespace VRMeeting.Events.HostControl
{
    // The room-wide locks changed: the host control menus refresh their room buttons.
    public class HostControlUpdateUiRoomScaleBtnStatusEvent
    {
        public readonly HostControlStatusData statusData;

        public HostControlUpdateUiRoomScaleBtnStatusEvent(HostControlStatusData inStatusData)
        {
            statusData = inStatusData;
        }
    }
}

/*
 * Fieldless message whose type alone signals closing the right wedge.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.SyncMenu.Panel;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSCloseRightWedgeEvent
    {
        public PDSCloseRightWedgeEvent() { }
    }
}

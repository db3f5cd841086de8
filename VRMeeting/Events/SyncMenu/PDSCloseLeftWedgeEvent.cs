/*
 * Fieldless message whose type alone signals closing the left wedge.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.SyncMenu.Panel;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSCloseLeftWedgeEvent
    {
        public PDSCloseLeftWedgeEvent() { }
    }
}

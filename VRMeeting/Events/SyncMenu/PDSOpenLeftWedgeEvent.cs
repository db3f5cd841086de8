/*
 * Fieldless message whose type alone signals opening the left wedge.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSOpenLeftWedgeEvent
    {
        public PDSOpenLeftWedgeEvent() { }
    }
}

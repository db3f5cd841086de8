/*
 * Fieldless message whose type alone signals opening the right wedge.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSOpenRightWedgeEvent
    {
        public PDSOpenRightWedgeEvent() { }
    }
}

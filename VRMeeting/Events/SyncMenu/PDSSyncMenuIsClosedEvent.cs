/*
 * Fieldless message whose type alone reports that the sync menu closed.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSSyncMenuIsClosedEvent
    {
        public PDSSyncMenuIsClosedEvent() { }
    }
}

/*
 * Fieldless message whose type alone signals closing the sync menu.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSCloseSyncMenuEvent
    {
        public PDSCloseSyncMenuEvent() { }
    }

}

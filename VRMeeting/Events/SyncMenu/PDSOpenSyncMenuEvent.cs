/*
 * Read-only payload naming the CommonComponent.Hand on which the sync menu is requested to open.
 */
using UnityEngine;
using VRMeeting.SyncMenu.Panel;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSOpenSyncMenuEvent
    {
        public readonly CommonComponent.Hand handId;
        
        public PDSOpenSyncMenuEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}

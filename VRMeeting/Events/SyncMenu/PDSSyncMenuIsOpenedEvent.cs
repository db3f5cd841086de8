/*
 * Read-only payload reporting that the sync menu opened and on which CommonComponent.Hand.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSSyncMenuIsOpenedEvent
    {
        public readonly CommonComponent.Hand handId;
        
        public PDSSyncMenuIsOpenedEvent(CommonComponent.Hand handId)
        {
            this.handId = handId;
        }
    }
}

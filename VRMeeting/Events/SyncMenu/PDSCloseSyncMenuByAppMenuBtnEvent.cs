/*
 * Fieldless message; its distinct type separates this close path from the plain sync menu close.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSCloseSyncMenuByAppMenuBtnEvent 
    {
        public PDSCloseSyncMenuByAppMenuBtnEvent()
        {
            
        }
    }
}

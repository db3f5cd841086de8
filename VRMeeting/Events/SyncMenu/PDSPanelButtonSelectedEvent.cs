/*
 * Read-only payload carrying the selected panel button controller itself, not an id, so listeners
 * can act on that object directly.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSPanelButtonSelectedEvent
    {
        public readonly VRMeeting.SyncMenu.Panel.PDSIPanelButtonMenuController selectedPanelButton;

        public PDSPanelButtonSelectedEvent(VRMeeting.SyncMenu.Panel.PDSIPanelButtonMenuController selectedPanelButton)
        {
            this.selectedPanelButton = selectedPanelButton;
        }
    }
}

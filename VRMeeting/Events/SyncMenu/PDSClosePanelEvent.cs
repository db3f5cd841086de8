/*
 * Read-only payload naming which panel to close through a nested PanelType enum.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSClosePanelEvent
    {
        /// <summary>
        /// Enum order sets the underlying ints, FileBrowser being 0; reordering members changes
        /// them.
        /// </summary>
        public enum PanelType
        {
            FileBrowser,
            WebBrowser,
            DesktopViewer,
            Notes,
            HostControlPanel,
            Whiteboard
        }

        public readonly PanelType panelType;

        public PDSClosePanelEvent(PanelType panelType)
        {
            this.panelType = panelType;
        }
    }
}

/*
 * Read-only telemetry payload naming, through a nested PanelType enum, which panel was opened from
 * the sync menu; this enum is separate from PDSClosePanelEvent's.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryOpenPanelFromSyncMenuEvent
    {
        public enum PanelType {
            File,
            Web,
            VirtualDesktop,
            Whiteboard,
            RoomInfo
        }

        public readonly PanelType panelType;

        public TelemetryOpenPanelFromSyncMenuEvent(PanelType panelType)
        {
            this.panelType = panelType;
        }
    }
}

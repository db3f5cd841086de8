/*
 * Read-only telemetry payload naming which tool was opened from the sync menu, as a nested
 * ToolName enum value.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryOpenToolFromSyncMenuEvent
    {
        public enum ToolName {
            Camera,
            Note,
            Emoji,
            DrawingPen,
            LaserPen
        }

        public readonly ToolName toolName;

        public TelemetryOpenToolFromSyncMenuEvent(ToolName toolName)
        {
            this.toolName = toolName;
        }
    }
}

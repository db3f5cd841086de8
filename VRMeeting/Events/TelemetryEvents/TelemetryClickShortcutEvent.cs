/*
 * Read-only telemetry payload with the shortcut name, teleport spot name and scene name; argument
 * order matches field order.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryClickShortcutEvent
    {
        public readonly string shortcutName;
        public readonly string teleportSpotName;
        public readonly string sceneName;
        public TelemetryClickShortcutEvent(string shortcutName, string teleportSpotName, string sceneName)
        {
            this.shortcutName = shortcutName;
            this.teleportSpotName = teleportSpotName;
            this.sceneName = sceneName;
        }
    }
}

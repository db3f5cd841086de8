/*
 * Read-only telemetry payload with three strings: the button clicked, the teleport spot name and
 * the scene name, in that constructor order.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryClickEnvironmantButtonEvent
    {
        public readonly string buttonName;
        public readonly string teleportSpotName;
        public readonly string sceneName;
        public TelemetryClickEnvironmantButtonEvent(string buttonName, string teleportSpotName, string sceneName)
        {
            this.buttonName = buttonName;
            this.teleportSpotName = teleportSpotName;
            this.sceneName = sceneName;
        }
    }
}

/*
 * Read-only telemetry payload naming the teleport spot and the scene, both as plain strings.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryTeleportToSpotEvent 
    {
        public readonly string spotName;
        public readonly string sceneName;

        public TelemetryTeleportToSpotEvent(string spotName, string sceneName)
        {
            this.spotName = spotName;
            this.sceneName = sceneName;
        }
    }
}

/*
 * Read-only telemetry payload with one bool marking whether the user is new.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryUserTypeEvent
    {
        public readonly bool isNewUser;
        public TelemetryUserTypeEvent(bool isNewUser)
        {
            this.isNewUser = isNewUser;
        }
    }
}

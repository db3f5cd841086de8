/*
 * Read-only telemetry payload carrying the string id of the subregion being entered.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryEnterSubregionEvent 
    {
        public readonly string regionId;
        public TelemetryEnterSubregionEvent(string regionId)
        {
            this.regionId = regionId;
        }
    }
}

/*
 * Read-only telemetry payload counting 3D models in two ints, one for the local user and one for
 * other users, with no total computed.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryCurrent3DModelNumberEvent
    {
        public readonly int localUserModelNumber;
        public readonly int OtherUserModelNumber;

        public TelemetryCurrent3DModelNumberEvent(int localUserModelNumber, int OtherUserModelNumber)
        {
            this.localUserModelNumber = localUserModelNumber;
            this.OtherUserModelNumber = OtherUserModelNumber;
        }
    }
}

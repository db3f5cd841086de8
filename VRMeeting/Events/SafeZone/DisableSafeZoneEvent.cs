/*
 * Fieldless message object; its type alone carries the disable-safe-zone signal.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class DisableSafeZoneEvent
    {
        public DisableSafeZoneEvent() { }
    }
}

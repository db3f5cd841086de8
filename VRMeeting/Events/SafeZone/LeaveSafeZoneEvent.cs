/*
 * Read-only payload carrying only the id of the user leaving the safe zone.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class LeaveSafeZoneEvent
    {
        public readonly string userId;
        public LeaveSafeZoneEvent(string userId)
        {
            this.userId = userId;
        }
    }
}

/*
 * Read-only payload pairing a user id with a string key for a safe-zone notification; neither is
 * checked for null.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class SafeZoneNotificationEvent
    {
        public readonly string userId;
        public readonly string strKey;
        public SafeZoneNotificationEvent(string userId, string strKey)
        {
            this.userId = userId;
            this.strKey = strKey;
        }
    }
}

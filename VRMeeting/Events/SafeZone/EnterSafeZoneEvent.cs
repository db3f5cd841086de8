/*
 * Read-only payload naming a user entering the safe zone, with a flag about hiding their name
 * card.
 */
using UnityEngine;

namespace VRMeeting.Events.SafeZone
{
    public class EnterSafeZoneEvent
    {
        public readonly string userId;
        public readonly bool isHideNameCard;
        public EnterSafeZoneEvent(string userId, bool isHideNameCard)
        {
            this.userId = userId;
            this.isHideNameCard = isHideNameCard;
        }
    }
}

/*
 * Read-only payload with user id, seat index and a seat direction vector; unlike LockToSeatEvent,
 * it carries no seat position.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RequestTeleportEnterSeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;
        public readonly Vector3 seatDirection;

        public RequestTeleportEnterSeatEvent(string requestUserId, int seatIndex, Vector3 seatDirection)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
            this.seatDirection = seatDirection;
        }
    }
}

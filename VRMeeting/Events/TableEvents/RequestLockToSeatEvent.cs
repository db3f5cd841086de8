/*
 * Read-only payload with a user id and seat index only; LockToSeatEvent adds position and
 * direction to these two fields.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RequestLockToSeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;

        public RequestLockToSeatEvent(string requestUserId, int seatIndex)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
        }
    }
}

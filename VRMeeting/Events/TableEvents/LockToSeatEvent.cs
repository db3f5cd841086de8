/*
 * Read-only payload locking a requesting user to a seat, giving the seat's index plus its position
 * and facing direction.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class LockToSeatEvent
    {
        public readonly string requestUserId;
        /// <summary>
        /// The index is an unchecked int, so negative or out-of-range values pass through
        /// unchanged.
        /// </summary>
        public readonly int seatIndex;
        public readonly Vector3 seatPosition;
        public readonly Vector3 seatDirection;

        public LockToSeatEvent(string requestUserId, int seatIndex, Vector3 seatPosition, Vector3 seatDirection)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
            this.seatPosition = seatPosition;
            this.seatDirection = seatDirection;
        }
    }
}

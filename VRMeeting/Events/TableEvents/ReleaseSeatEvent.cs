/*
 * Read-only payload naming the requesting user and the int index of the seat being released.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class ReleaseSeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;

        public ReleaseSeatEvent(string requestUserId, int seatIndex)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
        }
    }
}

/*
 * Read-only payload with the requesting user id and the int index of the seat being exited, and no
 * vectors.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RequestTeleportExitSeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;

        public RequestTeleportExitSeatEvent(string requestUserId, int seatIndex)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
        }
    }
}

/*
 * Read-only payload giving a user id and seat index; unlike the lock event, it carries no position
 * or direction.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RemoteOccupySeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;

        public RemoteOccupySeatEvent(string requestUserId, int seatIndex)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
        }
    }
}

/*
 * Read-only payload giving a user id and the index of the released seat, matching ReleaseSeatEvent
 * field for field.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RemoteReleaseSeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;

        public RemoteReleaseSeatEvent(string requestUserId, int seatIndex)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
        }
    }
}

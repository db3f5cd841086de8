/*
 * Read-only payload with the requesting user id, the same shape as the local close event.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RemoteCloseTableEvent
    {
        public readonly string requestUserId;

        public RemoteCloseTableEvent(string requestUserId)
        {
            this.requestUserId = requestUserId;
        }
    }
}

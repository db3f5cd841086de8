/*
 * Read-only payload carrying only the id of the user making the close-table request.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class RequestCloseTableEvent
    {
        public readonly string requestUserId;

        public RequestCloseTableEvent(string requestUserId)
        {
            this.requestUserId = requestUserId;
        }
    }
}

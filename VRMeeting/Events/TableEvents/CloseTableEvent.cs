/*
 * Read-only payload carrying only the id of the user who asked to close the table.
 */
using UnityEngine;

namespace VRMeeting.Events.TableEvents
{
    public class CloseTableEvent
    {
        public readonly string requestUserId;

        public CloseTableEvent(string requestUserId)
        {
            this.requestUserId = requestUserId;
        }
    }
}

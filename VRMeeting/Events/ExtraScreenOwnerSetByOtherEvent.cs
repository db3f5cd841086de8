/*
 * Immutable payload pairing a string id with an int screenId, both set once by the constructor.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class ExtraScreenOwnerSetByOtherEvent
    {
        public readonly string id;
        public readonly int screenId;

        public ExtraScreenOwnerSetByOtherEvent(string id, int screenId)
        {
            this.id = id;
            this.screenId = screenId;
        }
    }
}

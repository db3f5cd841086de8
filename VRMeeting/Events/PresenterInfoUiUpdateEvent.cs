/*
 * Immutable pair of an id and a display name, both set once in the constructor and read-only
 * afterwards.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class PresenterInfoUiUpdateEvent
    {
        public readonly string id;
        public readonly string name;

        public PresenterInfoUiUpdateEvent(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }
}

/*
 * Immutable payload holding only the user id the event concerns, set once at construction.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class PrivateTalkStartEvent
    {
        public readonly string userId;

        public PrivateTalkStartEvent(string userId)
        {
            this.userId = userId;
        }
    }
}

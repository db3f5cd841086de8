/*
 * Immutable payload holding only the user id the event concerns, set once at construction.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class PrivateTalkStopEvent
    {
        public readonly string userId;

        public PrivateTalkStopEvent(string userId)
        {
            this.userId = userId;
        }
    }
}

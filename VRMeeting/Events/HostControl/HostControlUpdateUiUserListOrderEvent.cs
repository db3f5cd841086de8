/*
 * Carries the caller's own list of user id strings; readonly stops the field from being replaced,
 * but the list's contents can still change after the event is raised.
 */
using System.Collections.Generic;

namespace VRMeeting.Events.HostControl
{
    // Users who just joined the room: the host control menu moves them to the top of its user list.
    public class HostControlUpdateUiUserListOrderEvent
    {
        public readonly List<string> newJoinRoomUsers;

        public HostControlUpdateUiUserListOrderEvent(List<string> inNewJoinRoomUsers)
        {
            newJoinRoomUsers = inNewJoinRoomUsers;
        }
    }
}

/*
 * Carries no data; receiving this type is the whole message.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class LeaveMeetingRoomEvent
    {
        public LeaveMeetingRoomEvent()
        {

        }
    }
}

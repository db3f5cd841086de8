/*
 * A serializable record keyed by userId, whose four flags match the fields of
 * HostControlIndividualUserData.
 */
using System;

namespace VRMeeting
{
    // The individual locks the host set on one participant
    [Serializable]
    public class HostControlIndividualUserStatusData
    {
        public string userId;
        public bool mute;
        public bool lockTeleport;
        public bool lockShare;
        public bool lockToSeat;
    }
}

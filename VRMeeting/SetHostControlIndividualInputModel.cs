/*
 * One isLock value applies to every id in slaveUserIds. No field names the kind of lock, so the
 * lock that is set depends on the call this body is sent with.
 */
using System;

namespace VRMeeting
{
    // Sets one lock (mute, teleport, share or seat) of the given participants; only with the room's host code
    [Serializable]
    public class SetHostControlIndividualInputModel
    {
        public string[] slaveUserIds;
        public string hostCode;
        public bool isLock;
        public string token;
        public string version;
    }
}

/*
 * Serializable request payload with the target participant ids, the session token and a version
 * string.
 */
using System;

namespace VRMeeting
{
    // Asks for the individual locks of the given participants (all the room's when empty)
    [Serializable]
    public class GetHostControleIndividualInputModel
    {
        public string[] slaveUserIds;
        public string token;
        public string version;
    }
}

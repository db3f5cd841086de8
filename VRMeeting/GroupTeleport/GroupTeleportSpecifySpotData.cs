/*
 * Holds the map that HostControlDevice checks against each user's profile Name, not the user id.
 */
using System.Collections.Generic;

namespace VRMeeting.GroupTeleport
{
    // Spots given by the host's file for a group teleport: user name -> spot index in the target region.
    public class GroupTeleportSpecifySpotData
    {
        /// <summary>
        /// Values are spot indexes into the target region's spots array; out-of-range indexes are
        /// dropped by the caller.
        /// </summary>
        public Dictionary<string, int> Spots = new Dictionary<string, int>();
    }
}

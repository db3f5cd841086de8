/*
 * Holds the per-user status array from the service and finds one user's entry by id with a linear
 * scan. HasUserId only tests whether that same lookup found an entry, so both methods share the
 * same matching rules.
 */
using System;

namespace VRMeeting
{
    // The individual locks of the participants of a room, as the meeting web service answers them
    [Serializable]
    public class HostControlAllIndUserStatusData
    {
        /// <summary>
        /// Starts empty rather than null, so a fresh object finds nothing. Deserialization can
        /// still leave it null, which the lookup checks for.
        /// </summary>
        public HostControlIndividualUserStatusData[] usersStatus = new HostControlIndividualUserStatusData[0];

        public bool HasUserId(string inUserId)
        {
            return null != GetStatusDataByUserId(inUserId);
        }

        public HostControlIndividualUserStatusData GetStatusDataByUserId(string inUserId)
        {
            if (null == usersStatus)
            {
                return null;
            }
            foreach (HostControlIndividualUserStatusData status in usersStatus)
            {
                // Null entries are skipped and the first match wins if an id repeats. Strings
                // compare by value, so a null id matches an entry whose userId is also null.
                if (null != status && status.userId == inUserId)
                {
                    return status;
                }
            }
            return null;
        }
    }
}

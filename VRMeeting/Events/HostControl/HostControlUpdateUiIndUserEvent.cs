/*
 * Hands listeners one dictionary of HostControlIndividualUserData keyed by string.
 */
using System.Collections.Generic;
using VRMeeting.HostControl;

namespace VRMeeting.Events.HostControl
{
    // The host's locks on single users changed: the host control menus refresh their user rows.
    public class HostControlUpdateUiIndUserEvent
    {
        /// <summary>
        /// The caller's dictionary itself is stored, not a copy: readonly stops the field from
        /// being reassigned, but entries changed later are visible to every listener.
        /// </summary>
        public readonly Dictionary<string, HostControlIndividualUserData> individualUsersData;

        public HostControlUpdateUiIndUserEvent(Dictionary<string, HostControlIndividualUserData> inIndividualUsersData)
        {
            individualUsersData = inIndividualUsersData;
        }
    }
}

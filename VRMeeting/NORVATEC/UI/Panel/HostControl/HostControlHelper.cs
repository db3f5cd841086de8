/*
 * Classifies a user for the host-control panel by enterprise paid type alone, or by enterprise
 * paid type combined with the host flag.
 */
using CommonComponent;
using VRMeeting.Users;

namespace VRMeeting.NORVATEC.UI.Panel.HostControl
{

    /// <summary>
    /// Host control in the NORVATEC UI panel
    /// </summary>
    public class HostControlHelper
    {
        public static bool IsEnterpriseUser(User user)
        {
            return user.UserPaidType == ESyncPaidType.Enterprise;
        }

        public static bool IsEnterpriseHost(User user)
        {
            return user.IsHost && user.UserPaidType == ESyncPaidType.Enterprise;
        }
    }
}

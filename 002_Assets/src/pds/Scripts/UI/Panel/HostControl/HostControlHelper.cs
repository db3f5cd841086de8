using CommonComponent;
using VRMeeting.Users;

namespace VRMeeting.PDS.UI.Panel.HostControl
{

    /// <summary>
    /// Host control in the PDS UI panel: who is an enterprise user and who an enterprise host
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

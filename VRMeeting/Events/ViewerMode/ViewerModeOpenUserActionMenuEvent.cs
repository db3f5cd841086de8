/*
 * Carries a user id, a user name and a Unity Material for that user's snapshot, all read-only
 * after construction.
 */
using UnityEngine;

namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeOpenUserActionMenuEvent
    {
        public readonly string userId;
        public readonly string userName;
        public readonly Material userSnapshotMat;

        public ViewerModeOpenUserActionMenuEvent(string userId, string userName, Material mat)
        {
            this.userId = userId;
            this.userName = userName;
            // The constructor's mat parameter lands in userSnapshotMat.
            this.userSnapshotMat = mat;
        }
    }
}

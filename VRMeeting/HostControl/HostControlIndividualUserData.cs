/*
 * Four per-user flags with no logic of their own; each flag is true while the host holds that lock
 * on the user.
 */
namespace VRMeeting.HostControl
{
    // The host's locks on one user, cached by the host control device and shown on the single-user menu.
    [System.Serializable]
    public class HostControlIndividualUserData
    {
        public bool IsMute;
        public bool IsLockTeleport;
        public bool IsLockShare;
        public bool IsLockToSeat;
    }
}

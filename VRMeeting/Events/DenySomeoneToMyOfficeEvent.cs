/*
 * Event carrying the denied knocking user as a User reference, fixed at construction for listeners
 * to act on.
 */
using VRMeeting.Users;

namespace VRMeeting.Events
{
    /// <summary>
    /// The office owner turned down a user who knocked.
    /// </summary>
    public class DenySomeoneToMyOfficeEvent
    {
        public readonly User user;

        public DenySomeoneToMyOfficeEvent(User user)
        {
            this.user = user;
        }
    }
}

/*
 * Names the user who stopped knocking on the owner's office.
 */
using VRMeeting.Users;

namespace VRMeeting.Events
{
    /// <summary>
    /// A user who knocked on the owner's office gave up knocking.
    /// </summary>
    public class SomeoneCancelToMyOfficeEvent
    {
        /// <summary>
        /// The whole user object, not just an id.
        /// </summary>
        public readonly User user;

        public SomeoneCancelToMyOfficeEvent(User user)
        {
            this.user = user;
        }
    }
}

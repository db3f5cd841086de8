/*
 * Stateless marker message; the constructor does nothing and sets no values.
 */
namespace VRMeeting.Events.UerLoginEvent
{
    public class UserExternalViveportLoginEvent
    {
        public UserExternalViveportLoginEvent()
        {
        }
    }
}

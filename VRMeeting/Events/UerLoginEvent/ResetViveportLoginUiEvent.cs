/*
 * Contains no fields; receivers can only react to its type.
 */
namespace VRMeeting.Events.UerLoginEvent
{
    public class ResetViveportLoginUiEvent
    {
        public ResetViveportLoginUiEvent()
        {
        }
    }
}

/*
 * Holds no data; creating one just yields a distinct typed signal.
 */
namespace VRMeeting.Events.UerLoginEvent
{
    public class RefreshTokenFailedDialogConfirmedEvent
    {
        public RefreshTokenFailedDialogConfirmedEvent()
        {
        }
    }
}

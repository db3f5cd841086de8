namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user is signed in (the sign-in states are done).
    /// </summary>
    public class LoginSocialCompleteEvent
    {
    }
}

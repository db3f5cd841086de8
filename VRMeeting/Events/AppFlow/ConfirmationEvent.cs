namespace VRMeeting.Events.AppFlow
{
    // The user confirmed something (a login button): the confirmation sound is played.
    public class ConfirmationEvent
    {
    }
}

namespace VRMeeting.Events.AppEvents
{
    /// <summary>Raised by the app root once the managers of the first scene are enabled.</summary>
    public class AppManagersEnabledEvent
    {
    }
}

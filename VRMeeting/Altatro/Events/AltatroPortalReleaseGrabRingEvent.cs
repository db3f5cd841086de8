namespace VRMeeting.Altatro.Events
{
    /// <summary>The user let the portal's ring go before it closed.</summary>
    public class AltatroPortalReleaseGrabRingEvent
    {
    }
}

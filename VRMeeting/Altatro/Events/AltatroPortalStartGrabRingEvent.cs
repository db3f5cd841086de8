namespace VRMeeting.Altatro.Events
{
    /// <summary>The user grabbed the portal's ring (to close the portal by pulling it in).</summary>
    public class AltatroPortalStartGrabRingEvent
    {
    }
}

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user mirrored the big screen.
    /// </summary>
    public class EnableMirrorBigScreenEvent
    {
    }
}

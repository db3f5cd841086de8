namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user confirmed (or closed) the release note of this version.
    /// </summary>
    public class OnReleaseNoteConfirmedButtonClickedEvent
    {
    }
}

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The upload-log menu went away: the room login menu comes back.
    /// </summary>
    public class UploadLogMenuDisableEvent
    {
    }
}

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A PDF finished loading.
    /// </summary>
    public class PdfStatusCompleteEvent
    {
    }
}

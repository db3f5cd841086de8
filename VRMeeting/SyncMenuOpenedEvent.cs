namespace VRMeeting
{
    /// <summary>
    /// The sync menu finished opening.
    /// </summary>
    public class SyncMenuOpenedEvent
    {
    }
}

namespace VRMeeting.Events.CloudStorage
{
    /// <summary>
    /// The user confirmed the dialog telling that the cloud storage can't be reached.
    /// </summary>
    public class CloudStorageAccessFalseConfirmedEvent
    {
    }
}

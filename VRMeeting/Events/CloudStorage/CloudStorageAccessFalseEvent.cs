namespace VRMeeting.Events.CloudStorage
{
    /// <summary>
    /// The cloud storage refused access.
    /// </summary>
    public class CloudStorageAccessFalseEvent
    {
    }
}

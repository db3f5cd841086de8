/*
 * Event carrying whether the failed avatar was the user's own and the error text, both fixed at
 * construction and read-only afterwards.
 */
namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>An avatar could not be made from its data (the default avatar is made instead).</summary>
    public class LoadAvatarFailedEvent
    {
        public readonly bool isLocal;
        public readonly string errorMessage;

        public LoadAvatarFailedEvent(bool isLocal, string errorMessage)
        {
            this.isLocal = isLocal;
            this.errorMessage = errorMessage;
        }
    }
}

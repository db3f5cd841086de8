/*
 * Only two values; there is no state for a touch in progress.
 */
namespace VRMeeting.AvatarCollider
{
    /// <summary>
    /// Start or end of a touch between two avatars.
    /// </summary>
    public enum TouchState
    {
        TouchStart,
        TouchEnd
    }
}

/*
 * A tag value telling whether a surface accepts teleports.
 */
namespace VRMeeting.Teleport
{
    /// <summary>
    /// Whether an object's surface may be teleported onto (NONE: not a teleport area).
    /// </summary>
    public enum TeleportingTag
    {
        NONE,
        Valid,
    }
}

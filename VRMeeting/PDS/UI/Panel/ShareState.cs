/*
 * Only the names carry meaning here; nothing in this enum sets values or behavior.
 */
namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The state of the room setting's table share button: nothing to share, a table layout previewed (can be
    /// shared), the layout shared to everyone, or sharing not allowed.
    /// </summary>
    public enum ShareState
    {
        Normal,
        Preview,
        Shared,
        Disabled,
    }
}

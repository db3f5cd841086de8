/*
 * Two states; Clicked comes first, so it is the default value.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// What happened to a genie button: pressed to open its tool, or pressed again to cancel it.
    /// </summary>
    public enum BtnState
    {
        Clicked,
        Canceled,
    }
}

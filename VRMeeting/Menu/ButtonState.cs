/*
 * Four button states, names only, with no logic attached.
 */
namespace VRMeeting.Menu
{
    /// <summary>
    /// Look of a VR button.
    /// </summary>
    public enum ButtonState
    {
        Normal,
        Hovered,
        Pressed,
        Disabled,
    }
}

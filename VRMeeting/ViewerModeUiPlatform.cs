/*
 * Pc aliases PC at value 1; the default value is NotDefine, 0.
 */
namespace VRMeeting
{
    /// <summary>
    /// The kind of screen the viewer-mode (2D) UI is laid out for.
    /// </summary>
    public enum ViewerModeUiPlatform
    {
        NotDefine,
        PC,
        MobilePhone,
        Ipad,
        Pc = PC,
    }
}

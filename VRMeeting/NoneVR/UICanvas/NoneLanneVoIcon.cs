/*
 * Holds the 2D avatar icon types; the room controller passes Simple2D, cast to int, to the user
 * profile list.
 */
namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The 2D icons the viewer shows for a user's avatar.
    /// </summary>
    public static class NoneLanneVoIcon
    {
        public enum Avatar2DType
        {
            /// <summary>The simple flat icon (not a rendered avatar).</summary>
            Simple2D,
        }
    }
}

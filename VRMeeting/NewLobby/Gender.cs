/*
 * All is 2, a value of this enum only and not one of the SDK's two indices.
 */
namespace VRMeeting.NewLobby
{
    // Whose avatar an icon of the avatar menus fits (the avatar SDK's gender index: 0 female, 1 male), or both.
    public enum Gender
    {
        Female = 0,
        Male = 1,
        All = 2,
    }
}

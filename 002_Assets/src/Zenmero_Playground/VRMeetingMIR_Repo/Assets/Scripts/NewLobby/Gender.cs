namespace VRMeeting.NewLobby
{
    // Whose avatar an icon of the avatar menus fits (the avatar SDK's gender index: 0 male, 1 female), or both.
    public enum Gender
    {
        Male = 0,
        Female = 1,
        All = 2,
    }
}

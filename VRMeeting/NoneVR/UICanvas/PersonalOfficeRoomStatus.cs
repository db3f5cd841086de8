/*
 * Names the owner statuses the page can show; Unknown stays until a real status arrives.
 */
namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The personal office owner's status as the 2D viewer shows it before asking to enter.
    /// </summary>
    public enum PersonalOfficeRoomStatus
    {
        Unknown,
        Available,
        Busy,
        DoNotDisturb,
        Offline,
    }
}

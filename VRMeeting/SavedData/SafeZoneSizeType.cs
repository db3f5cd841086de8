/*
 * Setting stores this choice as an int; Personal, 0, is default.
 */
namespace VRMeeting.SavedData
{
    /// <summary>
    /// Size of the safe zone around the user.
    /// </summary>
    public enum SafeZoneSizeType
    {
        Personal,
        Social,
    }
}

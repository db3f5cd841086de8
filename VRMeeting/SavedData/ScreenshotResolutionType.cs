/*
 * Setting stores it as an int; the capture tool maps each to pixels.
 */
namespace VRMeeting.SavedData
{
    /// <summary>
    /// Resolution of the screenshots the user takes.
    /// </summary>
    public enum ScreenshotResolutionType
    {
        _1080P,
        _2K,
        _4K,
    }
}

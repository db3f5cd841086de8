/*
 * Victory is the only gesture listed, with the underlying value 0.
 */
namespace VRMeeting.HandTracking
{
    /// <summary>
    /// Hand gestures the hand tracking recognizes.
    /// </summary>
    public enum GestureType
    {
        Victory,
    }
}

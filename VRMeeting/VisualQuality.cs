/*
 * LOW aliases Low at 0; the values are explicit, so reordering the members does not change them.
 */
namespace VRMeeting
{
    /// <summary>
    /// Visual quality levels of the app (the engine's quality levels, lowest first).
    /// </summary>
    public enum VisualQuality
    {
        Low = 0,
        Mid = 1,
        High = 2,
        LOW = Low,
    }
}

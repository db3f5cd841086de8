/*
 * Delegate that a caller supplies to report, as a bool, whether lip tracking is available.
 */
namespace LanneVo
{
    public delegate bool CheckLipTrackingAvailableCallback();
}

/*
 * Delegate that a caller supplies to report, as a bool, whether eye tracking is available.
 */
namespace LanneVo
{
    public delegate bool CheckEyeTrackingAvailableCallback();
}

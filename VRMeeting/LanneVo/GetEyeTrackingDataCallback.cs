/*
 * Delegate that writes two eye tracking values, of caller-chosen types, back through its ref
 * parameters.
 */
namespace LanneVo
{
    public delegate void GetEyeTrackingDataCallback<T, U>(ref T arg1, ref U arg2);
}

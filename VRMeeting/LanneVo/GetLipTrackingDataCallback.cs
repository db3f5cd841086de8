/*
 * Delegate that writes one lip tracking value, of a caller-chosen type, back through its ref
 * parameter.
 */
namespace LanneVo
{
    public delegate void GetLipTrackingDataCallback<T>(ref T arg);
}

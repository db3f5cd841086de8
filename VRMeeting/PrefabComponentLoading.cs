/*
 * Names the two places a prefab set can be loaded from.
 */
namespace VRMeeting
{
    /// <summary>Where a prefab set is loaded from.</summary>
    public enum PrefabComponentLoading
    {
        Resource,
        FromAddressableAssets,
    }
}

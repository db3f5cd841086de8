/*
 * Lists the three platforms a prefab set can be built for.
 */
namespace VRMeeting
{
    /// <summary>The platform a VRMeetingPrefabLoader's prefab sets are made for.</summary>
    public enum VRMeetingPrefabPlatformSet
    {
        PC,
        Android,
        IOS,
    }
}

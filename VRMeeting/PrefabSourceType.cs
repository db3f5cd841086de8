/*
 * Lists the four prefab sets, one for each stage of the app.
 */
namespace VRMeeting
{
    /// <summary>The prefab sets VRMeetingPrefabLoader loads: one for each stage of the app.</summary>
    public enum PrefabSourceType
    {
        InitPrefab,
        CommonPrefab,
        LobbyPrefab,
        InMeetingPrefab,
    }
}

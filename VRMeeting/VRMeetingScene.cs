/*
 * Names the scenes VRMeetingSceneManager.GetNameOfScene can give a name for.
 */
namespace VRMeeting
{
    /// <summary>The scenes of VRMeetingSceneConfig.</summary>
    public enum VRMeetingScene
    {
        InitScene,
        UserLoginScene,
        LogoScene,
        LobbyScene,
        RoomScene,
    }
}

/*
 * Makes the scene-loading base state load the logo scene and then move to LogoState.
 */
using UnityEngine;
using CommonComponent;
using LanneVo;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingLoadLogoSceneState : ILoadSceneState
    {
        protected override VRMeetingScene TargetScene { get { return VRMeetingScene.LogoScene; } }

        protected override VRMeetingStateEnum NextState { get { return VRMeetingStateEnum.LogoState; } }
    }
}

#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the new lobby's avatar states need the avatar managers.
using CommonComponent;
using UnityEngine;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class NewLobbyAvatarSelectionTests
    {
        [Fact]
        public void WithoutAnAvatarTheUserPicksTheWomansHeadAndCasualClothes_ConfirmKeepsThem()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.CheckAndWaitViveportState, 2000), "boot stuck");
                // Signed in: the avatar service takes the user's token.
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "avatar-token";
                app.GoTo(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState, VRMeetingStateEnum.NewLobbyAvatarSelectionState);
                var creator = Object.FindObjectOfType<NewLobbyAvatarCreatorMenuController>();
                AvatarIconController[] heads = creator.transform.Find("HeadSelectionMenu/Content").GetComponentsInChildren<AvatarIconController>();
                AvatarIconController[] outfits = creator.transform.Find("OutfitSelectionMenu/Content").GetComponentsInChildren<AvatarIconController>(true);
                Assert.Equal(2, heads.Length);

                // The woman's head: her outfits are offered, the man's are not.
                heads[1].OnClick();
                Assert.False(outfits[3].gameObject.activeSelf);
                Assert.True(outfits[7].gameObject.activeSelf);
                outfits[7].OnClick();
                creator.OnConfirmBtnClick();
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyLandingState, 600), "stuck in " + app.State);
                UserAvatarInfo me = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo;
                Assert.Equal(1, me.AvatarIndex);
                Assert.Equal("upperbody_female_id_7", me.CurrentUsedAvatarData.upperBodyStyle);
                Assert.False(string.IsNullOrEmpty(me.AvatarId));

                // The landing's avatar button: the user's avatar comes back from the avatar service; the kept head and clothes are selected.
                EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.AvatarCreatorBtn));
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyAvatarSelectionState, 600), "stuck in " + app.State);
                Assert.True(app.Reached(VRMeetingStateEnum.NewLobbyForceUpdateAvatarState));
                Assert.True(heads[1].transform.Find("SelectedFrame").gameObject.activeSelf);
                Assert.True(outfits[7].transform.Find("SelectedFrame").gameObject.activeSelf);
                Assert.Equal("upperbody_female_id_7", me.CurrentUsedAvatarData.upperBodyStyle);
            }
        }

        [Fact]
        public void InFrontOfTheMirrorTheOwnAvatarsRightHandFollowsTheGrip()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.CheckAndWaitViveportState, 2000), "boot stuck");
                app.GoTo(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState, VRMeetingStateEnum.NewLobbyAvatarSelectionState);
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.StartsWith("[VRMeetingAvatar::InitAvatarCoroutine] InitAvatarCoroutine finished")), 600), "avatar set-up stopped");
                Animator hands = VRMeetingAvatarManager.instance.SelfAvatar.avatarController.GetComponent<Animator>();

                // The grip of the right controller (the middle mouse button here) held, then let go.
                Input.SetMouseButton(2, true);
                UnityHost.Run(2);
                Assert.True(hands.GetBool("RightGrip"));
                Assert.False(hands.GetBool("LeftGrip"));
                Input.SetMouseButton(2, false);
                UnityHost.Run(2);
                Assert.False(hands.GetBool("RightGrip"));
            }
        }
    }
}
#endif

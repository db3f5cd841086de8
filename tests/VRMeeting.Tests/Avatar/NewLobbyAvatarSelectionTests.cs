#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the new lobby's avatar states need the avatar managers.
using CommonComponent;
using System.Linq;
using UnityEngine;
using VRMeeting.NewLobby;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class NewLobbyAvatarSelectionTests
    {
        [Fact]
        public void WithoutAnAvatarTheUserPicksTheWomansHeadAGreyBlazerAndSneakers_ConfirmKeepsThem()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                app.SettleInSignIn();
                // Signed in: the avatar service takes the user's token.
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "avatar-token";
                app.GoTo(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState, VRMeetingStateEnum.NewLobbyAvatarSelectionState);
                var creator = Object.FindObjectOfType<NewLobbyAvatarCreatorMenuController>();
                AvatarIconController[] heads = creator.transform.Find("HeadSelectionMenu/Content").GetComponentsInChildren<AvatarIconController>();
                AvatarIconController[] outfits = creator.transform.Find("DressesSelectionMenu/OutfitSelectionMenu/Content").GetComponentsInChildren<AvatarIconController>(true);
                AvatarIconController[] feet = creator.transform.Find("DressesSelectionMenu/FeetSelectionMenu/Content").GetComponentsInChildren<AvatarIconController>(true);
                Assert.Equal(2, heads.Length);

                // The woman's head: her outfits are offered, the man's are not.
                heads[1].GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                // Her head alone looks selected (not the default icon beside them), and no preset head has an edit mark.
                Assert.Equal(new[] { heads[1] }, creator.transform.Find("HeadSelectionMenu").GetComponentsInChildren<AvatarIconController>()
                    .Where(h => h.transform.Find("SelectedFrame").gameObject.activeSelf));
                Assert.All(heads, h => Assert.False(h.transform.Find("EditMark").gameObject.activeSelf));
                // The preset heads show their pictures, no blank custom snapshot over them.
                Assert.All(heads, h => Assert.False(h.transform.Find("CustomIcon").gameObject.activeSelf));
                Assert.False(outfits[7].gameObject.activeSelf);
                Assert.True(outfits[15].gameObject.activeSelf);
                // Her blazer with tie in grey (the pants go grey with it), and sneakers.
                outfits[14].GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                feet[1].GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                int before = TelemetryCollector.Collector.Received().Count;
                VRMeeting.Tests.Login.SignInTests.Press(creator, "confirmBtn");
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyLandingState, 600), "stuck in " + app.State);
                // The kept avatar is reported to the telemetry.
                Assert.Single(TelemetryCollector.Collector.Received().Skip(before), r => r.Kind == "bi" && r.Fields["ev"] == "Avatar customized");
                UserAvatarInfo me = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo;
                Assert.Equal(1, me.AvatarIndex);
                Assert.Equal(("upperbody_female_id_4", "lowerbody_female_id_2", "feet_female_id_1"),
                    (me.CurrentUsedAvatarData.upperBodyStyle, me.CurrentUsedAvatarData.lowerBodyStyle, me.CurrentUsedAvatarData.feetStyle));
                Assert.False(string.IsNullOrEmpty(me.AvatarId));
                string annsAvatar = me.AvatarId;

                // Bob's program keeps the man's avatar as his active one on the avatar service (with his own token).
                var bobs = new GameObject("BobsAvatarData").AddComponent<LanneVo.AvatarData.AvatarDataManager>();
                GameObject service = VRMeetingAvatarCreatorManager.instance.gameObject;
                bobs.Init(service.GetComponent<LanneVo.Networking.ViveServerAvatarService>(), service.GetComponent<LanneVo.Networking.ViveDownloadService>());
                bobs.CurrentAvatarData = VRMeetingAvatarCreatorManager.instance.GeneratePresetAvatarData(0);
                bool bobsKept = false;
                bobs.UploadCurrentAvatarData("bob-token", () => bobs.UploadCurrentAvatarAsActivated("bob-token", () => bobsKept = true, null), null);
                Assert.True(UnityHost.RunUntil(() => bobsKept, 600));

                // The landing's avatar button: the user's avatar comes back from the avatar service; the kept head and clothes are selected.
                VRMeeting.Tests.Login.SignInTests.Press(Object.FindObjectOfType<NewLobbyLandingController>(), "AvatarCreatorBtn");
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyAvatarSelectionState, 600), "stuck in " + app.State);
                Assert.True(app.Reached(VRMeetingStateEnum.NewLobbyForceUpdateAvatarState));
                Assert.Equal(annsAvatar, me.AvatarId);
                Assert.True(heads[1].transform.Find("SelectedFrame").gameObject.activeSelf);
                Assert.True(outfits[14].transform.Find("SelectedFrame").gameObject.activeSelf);
                Assert.True(feet[1].transform.Find("SelectedFrame").gameObject.activeSelf);
                Assert.Equal("upperbody_female_id_4", me.CurrentUsedAvatarData.upperBodyStyle);
            }
        }

        [Fact]
        public void PickingTheCasualOutfitPutsItsTopOnTheOwnAvatar()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                app.SettleInSignIn();
                // The preset's shirt and the man's casual top in the local avatar assets (the clothes models are not in this build).
                Resources.Register("AvatarPrefabs/avatar_deco_id_path", new TextAsset("{\"upperbody_male_id_0\":\"AvatarPrefabs/Shirt/\",\"lowerbody_male_id_1\":\"\",\"feet_male_id_0\":\"\",\"upperbody_male_id_7\":\"AvatarPrefabs/Casual/\"}"));
                AvatarRoomTests.RegisterBodyPart("Shirt", "Upper.");
                AvatarRoomTests.RegisterBodyPart("Casual", "Upper.");

                app.GoTo(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState, VRMeetingStateEnum.NewLobbyAvatarSelectionState);
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.StartsWith("[VRMeetingAvatar::InitAvatarCoroutine] InitAvatarCoroutine finished")), 600), "avatar set-up stopped");
                var creator = Object.FindObjectOfType<NewLobbyAvatarCreatorMenuController>();
                AvatarIconController[] outfits = creator.transform.Find("DressesSelectionMenu/OutfitSelectionMenu/Content").GetComponentsInChildren<AvatarIconController>(true);
                LanneVo.AvatarCreator.AvatarBase body = VRMeetingAvatarManager.instance.SelfAvatar.avatarObj.GetComponent<LanneVo.AvatarCreator.AvatarBase>();
                // The avatar is made wearing the preset's shirt; the casual top takes its place.
                Assert.NotNull(body.GetAvatarPartsModelRoot(LanneVo.AvatarCreator.AvatarPartsType.UpperBody).Find("Shirt_LOD1"));

                outfits[7].GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.Equal("upperbody_male_id_7", VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.upperBodyStyle);
                UnityHost.Run(1);
                Transform top = body.GetAvatarPartsModelRoot(LanneVo.AvatarCreator.AvatarPartsType.UpperBody);
                Assert.True(top != null && top.parent == body.ModelRoot, "the top is not worn");
                Assert.NotNull(top.Find("Casual_LOD1"));
                Assert.Null(top.Find("Shirt_LOD1"));
                // The shirt is taken off, not left on under the top.
                Assert.DoesNotContain(body.GetComponentsInChildren<SkinnedMeshRenderer>(true), r => r.name == "Shirt_LOD1");
            }
        }

        [Fact]
        public void InFrontOfTheMirrorTheOwnAvatarsRightHandFollowsTheGripAndItTalksWhileTheUserSpeaks()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                app.SettleInSignIn();
                app.GoTo(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState, VRMeetingStateEnum.NewLobbyAvatarSelectionState);
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.StartsWith("[VRMeetingAvatar::InitAvatarCoroutine] InitAvatarCoroutine finished")), 600), "avatar set-up stopped");
                Animator hands = VRMeetingAvatarManager.instance.SelfAvatar.avatarController.GetComponent<Animator>();

                // The user steps sideways: the mirror slides with him, in front of his head.
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                head.position += Vector3.right * 0.5f;
                UnityHost.Run(2);
                Assert.Equal(head.position.x, Object.FindObjectOfType<VRMeetingMirror>().transform.position.x, 3);

                // The grip of the right controller (the middle mouse button here) held, then let go.
                Input.SetMouseButton(2, true);
                UnityHost.Run(2);
                Assert.True(hands.GetBool("RightGrip"));
                Assert.False(hands.GetBool("LeftGrip"));
                Input.SetMouseButton(2, false);
                UnityHost.Run(2);
                Assert.False(hands.GetBool("RightGrip"));

                // The user speaks (the microphone hears speech from 2.0 s to 4.6 s): the own avatar talks with its body too.
                var talking = VRMeetingAvatarManager.instance.SelfAvatar.avatarController.GetComponent<LanneVo.LanneVoPoseModifier>().TalkingAnimationController;
                System.Environment.SetEnvironmentVariable("UNITY_MIC_WAV", System.IO.Path.Combine(Voice.MicrophoneRecordingTests.Here(), "..", "Voice", "speech_then_silence.wav"));
                UnityHost.RealTime = true;
                try
                {
                    CommonComponent.MicrophoneRecording.MicrophoneRecordingManager.StopRecording();
                    VRMeetingVoiceChatManager.instance.StartDetectLocalPlayerSpeak();
                    Assert.True(UnityHost.RunUntil(() => talking.TalkingPose != LanneVo.TalkingPose.None, 400), "no talking pose");
                    Assert.True(UnityHost.RunUntil(() => talking.TalkingPose == LanneVo.TalkingPose.None, 400), "still talking");
                }
                finally
                {
                    VRMeetingVoiceChatManager.instance.StopDetectLocalPlayerSpeak();
                    CommonComponent.MicrophoneRecording.MicrophoneRecordingManager.StopRecording();
                    System.Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
                    UnityHost.RealTime = false;
                }
            }
        }
    }
}
#endif

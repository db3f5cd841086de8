#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the online room canvas comes in with the room states (see there).
using System;
using agora_rtm;
using CommonComponent;
using CommonComponent.Multiplayer;
using LanneVo.AvatarCreator;
using LanneVo.AvatarData;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.NoneVR;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarSnapshotTests
    {
        /// <summary>Bob, wearing his own (not preset) avatar, knocks on Ann's office: her request menu downloads his
        /// avatar's head icon from the avatar service (the snapshot manager's path for custom avatars) and shows it.</summary>
        [Fact]
        public void AKnockFromAGuestWithHisOwnAvatarShowsHisHeadIconDownloadedFromTheAvatarService()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            try
            {
                Viewer.RequestToJoinTests.AnnInHerOfficeInTheViewer(app);

                // Bob's avatar and its head icon in the avatar service, as his avatar creator uploads them.
                var avatars = VRMeetingAvatarCreatorManager.instance.GetComponent<AvatarDataManager>();
                avatars.CurrentAvatarData = new LanneVoData(AvatarType.Stylized, new LanneVoIndexWithModelData(-1, new LanneVoModelData { gender = 1 }));
                bool uploaded = false;
                avatars.UploadCurrentAvatarData("bob-token", () => uploaded = true, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => uploaded, 600));
                LanneVoData bobs = avatars.CurrentAvatarData;
                var icon = new Texture2D(128, 96);
                bool iconSent = false;
                avatars.UploadAvatarHeadIcon("bob-token", "headicon.png", bobs, icon, d => iconSent = true, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => iconSent, 600));

                // Ann's own token for the avatar service.
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-token";
                // Bob knocks with no preset index and his avatar's id.
                using (var bob = new RtmClient("local-rtm-app-id", new RtmClientEventHandler()))
                {
                    bob.Login("rtm-token-bob", "bob");
                    RtmCallManager calls = bob.GetRtmCallManager(new RtmCallEventHandler());
                    LocalInvitation knock = calls.CreateLocalCallInvitation("ann");
                    knock.SetContent("bob,Bob,bob-guid,-1," + bobs.Id.Value);
                    calls.SendLocalInvitation(knock);

                    ViewerRequestToJoinMenuController menu = null;
                    Assert.True(UnityHost.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<ViewerRequestToJoinMenuController>()) != null, 300), "no request menu");
                    Material shown = menu.GetComponentInChildren<UnityEngine.UI.Image>(true).material;
                    Assert.True(UnityHost.RunUntil(() => shown.GetTexture("_TiledTex") != null, 600), "no head shown");
                    Texture head = shown.GetTexture("_TiledTex");
                    Assert.Equal(("tex_avatar_headicon_" + bobs.Id.Value, 128, 96), (head.name, head.width, head.height));
                }
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
            }
            PhotonServerStandIn.Reset();
        }
    }
}
#endif

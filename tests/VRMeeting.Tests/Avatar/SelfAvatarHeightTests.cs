#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs (AVATAR_ROOM, see the tests csproj).
using UnityEngine;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>The started program's own avatar, made as the wait login state makes it after the user gave her height.</summary>
    public class SelfAvatarHeightTests
    {
        [Fact]
        public void TheOwnAvatarIsScaledToTheUsersHeightAndFinishesItsSetUp()
        {
            using (var app = new AppRun(new string[0]))
            {
                VRMeetingPrefabManager.instance.LoadCommonPrefab();
                Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.IsCommonPrefabLoaded, 100));
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
                avatars.SetStandHeight(1.87f);
                avatars.CreateSelfAvatar(0, Vector3.zero, Quaternion.identity);

                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.StartsWith("[VRMeetingAvatar::InitAvatarCoroutine] InitAvatarCoroutine finished")), 600), "avatar set-up stopped");
                // The body's eyes are 1.7 m high at scale 1: the calibration table scales it to her 1.87 m.
                Assert.Equal(1.87f, avatars.SelfAvatar.avatarController.AvatarData.Height, 3);
                Assert.Equal(1.1f, avatars.SelfAvatar.avatarController.transform.localScale.y, 3);
            }
        }
    }
}
#endif

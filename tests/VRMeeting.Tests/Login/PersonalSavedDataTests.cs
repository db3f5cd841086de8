/*
 * Saves personal progress through one saved-data handler, then loads it with a second, fresh
 * handler on its own GameObject, which stands for another device. The web service is the only link
 * between the two handlers. So the second handler counts as a first-time user until its load has
 * completed. The LoginWorld field is made for each test and disposed after it.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.SavedData;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class PersonalSavedDataTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void ProgressSavedOnOneDeviceMakesTheUserKnownOnAnother()
        {
            VRMeetingDataManager data = VRMeetingDataManager.instance;
            data.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
            data.UsersData.Me.Profile.ViveportId = "ann-id";
            data.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage = true;
            bool? saved = null;
            data.PersonalSavedData.SaveDataToServer(ok => saved = ok);
            Assert.True(UnityHost.RunUntil(() => saved != null, 1800) && saved.Value);

            var otherDevice = new GameObject("Other").AddComponent<PersonalSavedDataHandler>();
            bool? loaded = null;
            otherDevice.LoadDataCallback = ok => loaded = ok;
            // This is checked before any load: the new handler has no data of its own yet.
            Assert.True(otherDevice.IsFirstTimeUserAmongAllDevices());
            otherDevice.LoadDataFromServer();
            Assert.True(UnityHost.RunUntil(() => loaded != null, 1800) && loaded.Value);
            Assert.False(otherDevice.IsFirstTimeUserAmongAllDevices());
        }
    }
}

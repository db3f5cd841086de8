using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.SavedData;
using VRMeeting.SyncMenu.CentralFunction;
using VRMeeting.Tests.Login;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class GeneralSettingsTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void AGeneralSettingsToggleFromTheSyncMenuIsSavedWithTheUsersDataOnTheServer()
        {
            VRMeetingDataManager data = VRMeetingDataManager.instance;
            data.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
            data.UsersData.Me.Profile.ViveportId = "ann-id";
            data.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            // Created as VRMeetingOnlineRoomState creates it in the room.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
            UnityHost.Run(1);
            EventBus.TriggerEvent(new Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
            UnityHost.Run(30);
            UnityEngine.Object.FindObjectOfType<PDSSettingsFunction>().CreateSettingsMenu();
            UnityHost.Run(30);
            UnityEngine.Object.FindObjectOfType<PDSGlobalSettingsMenuController>().OnGeneralSettingPressed();
            PDSGeneralSettingsMenuController general = UnityEngine.Object.FindObjectOfType<PDSGeneralSettingsMenuController>();
            Assert.True(general.gameObject.activeInHierarchy);

            bool asked = PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting();
            general.OnAlwaysAskWhenLeaveMeetingPressed();
            Assert.Equal(!asked, PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting());

            // Another device of Ann's loads the setting from the server.
            var otherDevice = new GameObject("Other").AddComponent<PersonalSavedDataHandler>();
            bool? loaded = null;
            otherDevice.LoadDataCallback = ok => loaded = ok;
            otherDevice.LoadDataFromServer();
            Assert.True(UnityHost.RunUntil(() =>
            {
                if (loaded == null) { return false; }
                if (loaded.Value && otherDevice.CurrentData.setting.alwaysAskWhenLeaveMeeting == !asked) { return true; }
                loaded = null;
                otherDevice.LoadDataFromServer();
                return false;
            }, 1800));
        }
    }
}

/*
 * Builds the lobby name editor by hand on a new GameObject, types a name past the length limit
 * through its keyboard and confirms it. The cut name must become the profile name and the user
 * name of every device entry in the personal saved data. A second PersonalSavedDataHandler that
 * loads from the server must get the same name. The user is added directly to UsersData, without a
 * sign-in.
 */
using System;
using UnityEngine;
using VRMeeting.NewLobby;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class NameEditorTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void NameTypedInTheLobbyEditorIsSavedForEveryDevice()
        {
            UsersDataHandler users = VRMeetingDataManager.instance.UsersData;
            users.AddUser("guid-2", "Ann", UserStatus.Available, UserRelationship.Myself);
            users.Me.Profile.ViveportId = "ann-2";
            var menu = new GameObject("NameEditor");
            menu.AddComponent<NewLobbyNameEditorMenuView>();
            var editor = menu.AddComponent<NewLobbyNameEditorMenuController>();
            bool closed = false;
            // The editor closing marks the end of the save; the wait below depends on it.
            editor.AddMenuClosedListener(() => closed = true);
            // SetupKeyboard is what puts the KeyboardHelper found below among the menu's children.
            editor.SetupKeyboard();

            KeyboardHelper keyboard = menu.GetComponentInChildren<KeyboardHelper>(true);
            // Over the 16-letter limit, cut inside the emoji: the cut name is saved and the editor closes.
            keyboard.InputString("Bob Lee, Harbor\U0001F600");
            keyboard.Enter();
            editor.OnCheckBtnClick();

            Assert.True(UnityHost.RunUntil(() => closed, 1800));
            // StartsWith is used, not Equal, because the cut inside the emoji may leave part of it
            // at the end.
            Assert.StartsWith("Bob Lee, Harbor", users.Me.Profile.Name);
            foreach (VRMeeting.SavedData.Data data in VRMeetingDataManager.instance.PersonalSavedData.TotalData.data.Values)
            {
                Assert.Equal(users.Me.Profile.Name, data.personalData.userName);
            }
            // Another device of hers loads the name from the server.
            var otherDevice = new GameObject("Other").AddComponent<VRMeeting.SavedData.PersonalSavedDataHandler>();
            bool? loaded = null;
            otherDevice.LoadDataCallback = ok => loaded = ok;
            otherDevice.LoadDataFromServer();
            // The callback reports success; null means the server has not answered yet.
            Assert.True(UnityHost.RunUntil(() => loaded != null, 1800) && loaded.Value);
            Assert.All(otherDevice.TotalData.data.Values, data => Assert.StartsWith("Bob Lee, Harbor", data.personalData.userName));
        }
    }
}

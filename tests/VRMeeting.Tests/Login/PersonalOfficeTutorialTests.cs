#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the online room state comes in with the room states (see there).
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class PersonalOfficeTutorialTests
    {
        /// <summary>Ann enters her own office in VR for the first time: the office tutorial offers itself, she starts it,
        /// goes on from the first step once its voice-over has played, opens the sync menu as the next step asks, opens
        /// both its wedges and closes one as the sync menu step asks, then skips the rest; her saved data marks the tutorial
        /// passed and the sync menu is free again.</summary>
        [Fact]
        public void OwnerStartsTheOfficeTutorialGoesThroughItsFirstStepsAndSkipsTheRest()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            try
            {
                // An account id of its own each time: the process's web service keeps her saved data (the tutorial passed).
                string ann = "ann-" + System.Guid.NewGuid().ToString("N");
                SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", ann);
                SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("office-ann", "", MultiplayerServer.OfficialServer);
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "office-ann-token", creator = ann, isPersonalOffice = true, maxNumberCanJoin = 4 });
                VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
                app.EnterMeetingRoom();

                CommonConfirmMessageMenuController start = null;
                Assert.True(UnityHost.RunUntil(() => (start = app.OpenDialog) != null && Texts(start).Contains("personal office welcome"), 900), "no tutorial dialog");
                SignInTests.Press(start, "confirmButton");
                Assert.True(PersonalOfficeSurvivalGuideDevice.IsLockSyncMenu());
                InteractButton next = NextButton("TutorialPersonalOffice");
                Assert.True(UnityHost.RunUntil(() => next.IsEnable, 300), "first step's next stays off");
                next.OnPressDown(Hand.RIGHT, null);

                next = NextButton("TutorialSyncButton");
                Assert.False(next.IsEnable);
                // The app menu button (the right mouse button): the sync menu opens once the double click period has passed.
                Shell.SyncMenuTests.ClickAppMenuButton();
                Assert.True(UnityHost.RunUntil(() => next.IsEnable, 300), "opening the sync menu does not let the step go on");
                next.OnPressDown(Hand.RIGHT, null);

                NextButton("TutorialSyncMenu");
                Transform syncMenu = Object.FindObjectOfType<VRMeeting.SyncMenu.PDSSyncMenuView>().transform;
                Shell.SyncMenuTests.PointAndPress(syncMenu.Find("leftWedgeButton"));
                Shell.SyncMenuTests.PointAndPress(syncMenu.Find("rightWedgeButton"));
                Shell.SyncMenuTests.PointAndPress(syncMenu.Find("leftWedgeButton"));
                next = NextButton("TutorialCloseSyncMenu");

                next.transform.parent.parent.Find("BtLeft/SkipBt").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                SignInTests.Press(app.OpenDialog, "confirmButton");
                Assert.True(VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed);
                Assert.False(PersonalOfficeSurvivalGuideDevice.IsLockSyncMenu());
                // Kept on the server: her other devices do not offer it again.
                var otherDevice = new GameObject("Other").AddComponent<VRMeeting.SavedData.PersonalSavedDataHandler>();
                bool loaded = false;
                otherDevice.LoadDataCallback = ok => loaded = ok;
                otherDevice.LoadDataFromServer();
                Assert.True(UnityHost.RunUntil(() => loaded, 300) && otherDevice.TotalData.SurvivalGuideTutorialPassed);
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
                PhotonServerStandIn.Reset();
            }
        }

        private static string Texts(Component dialog)
        {
            return string.Join("|", System.Array.ConvertAll(dialog.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text));
        }

        private static InteractButton NextButton(string step)
        {
            Transform panel = Object.FindObjectOfType<PersonalOfficeSurvivalGuideDevice>().transform.Find(step);
            Assert.True(panel.gameObject.activeSelf, step + " not shown");
            return panel.Find("Dailog/bg/BtRoot/BtRight/NextBt").GetComponent<InteractButton>();
        }
    }
}
#endif

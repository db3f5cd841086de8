/*
 * Drives VRMeetingDialogManager's queue: dialogs are opened with a priority, the one on screen is
 * read through Shown, and presses on its buttons advance the queue. The tests cover ordering by
 * priority (a higher one pushing the shown dialog back, or winning when both open in the same
 * frame), placement (fixed in front of the player or following the camera rig), and the
 * error-handling manager turning web request and room events into dialogs shown one at a time.
 * UnityHost.Run(2) after each open or press gives the manager frames to swap dialogs before the
 * assertion.
 */
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Events.WebRequest;
using VRMeeting.Menu;
using Xunit;
using static VRMeeting.Dialog.VRMeetingDialogManager;

namespace VRMeeting.Tests.Start
{
    public class DialogTests
    {
        /// <summary>
        /// Assert.Single makes every read also check that no queued dialog is drawn beside the
        /// shown one.
        /// </summary>
        private static string Shown(string field)
        {
            CommonConfirmMessageMenuController[] open = Object.FindObjectsOfType<CommonConfirmMessageMenuController>();
            Assert.Single(open);
            return open[0].transform.Find(field).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void Dialogs_HigherPriorityPushesTheShownOneBackIntoTheQueue_ErrorHandlingShowsWebRequestErrorsInTurn()
        {
            using (var app = new AppRun(new string[0]))
            {
                var answers = new List<string>();
                VRMeetingDialogManager dialogs = VRMeetingDialogManager.instance;
                dialogs.OpenDialog("info1", DialogPriority.Info, DialogType.ConfirmCancel, "", "info one", () => answers.Add("info1"));
                UnityHost.Run(2);
                // Traced: info1 is shown first; warning outranks it and pushes it back into the
                // queue; info2 waits behind it. So the order on screen is warning, info one, info
                // two, and since only confirm presses run the callback, answers ends as warning,
                // info2.
                dialogs.OpenDialog("warning", DialogPriority.Warning, DialogType.ConfirmCancel, "", "warning", () => answers.Add("warning"));
                dialogs.OpenDialog("info2", DialogPriority.Info, DialogType.Confirm, "", "info two", () => answers.Add("info2"));
                UnityHost.Run(2);
                Assert.Equal("warning", Shown("messageText"));

                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                UnityHost.Run(2);
                Assert.Equal("info one", Shown("messageText"));
                // Cancel is pressed on info one, so its callback never runs and "info1" stays out
                // of answers.
                app.OpenDialog.transform.Find("cancelButton").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                UnityHost.Run(2);
                Assert.Equal("info two", Shown("messageText"));
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                UnityHost.Run(2);
                Assert.Null(app.OpenDialog);
                Assert.Equal(new[] { "warning", "info2" }, answers);

                // The SSO check started the error handling: failed web requests are reported one after the other.
                // (its bulletin board and version requests go to the web service stand-in over HTTP: wait for their answers)
                app.SettleInSignIn();
                // Both errors are raised in the same frame and still appear one after the other:
                // the timeout first, checked by its title, then the generic error, checked by its
                // message.
                EventBus.TriggerEvent(new WebRequestTimeoutErrorEvent());
                EventBus.TriggerEvent(new WebRequestGenericErrorEvent());
                UnityHost.Run(2);
                Assert.Equal("Web request timeout", Shown("titleText"));
                // The backdrop stays up while an error dialog is shown and is hidden once the
                // queue is empty.
                Assert.True(BackdropUiManager.instance.transform.Find("Backdrop").gameObject.activeSelf);
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                UnityHost.Run(2);
                Assert.Equal("Web request generic error", Shown("messageText"));
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                UnityHost.Run(2);
                Assert.Null(app.OpenDialog);
                Assert.False(BackdropUiManager.instance.transform.Find("Backdrop").gameObject.activeSelf);
            }
        }

        [Fact]
        public void Dialogs_AHigherPriorityDialogOpenedInTheSameFrameAsALowerOneIsShownAlone()
        {
            using (var app = new AppRun(new string[0]))
            {
                app.SettleInSignIn();
                var answers = new List<string>();
                VRMeetingDialogManager dialogs = VRMeetingDialogManager.instance;
                dialogs.OpenDialog("info", DialogPriority.Info, DialogType.Confirm, "", "info", () => answers.Add("info"));
                // Error opened in the same frame as info still replaces it before anything is
                // drawn; info only runs its callback when it is confirmed later, which is why
                // answers holds only "error".
                dialogs.OpenDialog("error", DialogPriority.Error, DialogType.ConfirmCancel, "", "error", () => answers.Add("error"));
                UnityHost.Run(2);
                Assert.Equal("error", Shown("messageText"));

                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                UnityHost.Run(2);
                Assert.Equal("info", Shown("messageText"));
                Assert.Equal(new[] { "error" }, answers);
            }
        }

        [Fact]
        public void Dialogs_OneOpenedInFrontOfThePlayerStaysThere_OneFollowingTheUserMovesWithTheCameraRig()
        {
            using (var app = new AppRun(new string[0]))
            {
                app.SettleInSignIn();
                // Vector3.Equals compares components exactly, so the dialog must sit at exactly
                // this point 2.5 in front of the player.
                Vector3 front = UI.VRMeetingFrontMenuManager.instance.GetCurrentInFrontOfPlayerPosition(2.5f);
                VRMeetingDialogManager.instance.OpenDialog("front", DialogPriority.Info, DialogType.Confirm, "", "front", () => { });
                UnityHost.Run(2);
                Assert.Equal(front, app.OpenDialog.transform.position);
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                UnityHost.Run(2);

                // With false as the last argument the dialog keeps its offset from CameraRigRoot
                // instead of staying put.
                VRMeetingDialogManager.instance.OpenDialog("follow", DialogPriority.Info, DialogType.Confirm, "", "follow", () => { }, null, false);
                UnityHost.Run(2);
                Vector3 offset = app.OpenDialog.transform.position - VRSystem.instance.CameraRigRoot.transform.position;
                // The dialog sits 1.7 above the rig's root, to two decimal places.
                Assert.Equal(1.7f, offset.y, 2);
                // The user teleports: the dialog moves along.
                VRSystem.instance.CameraRigRoot.transform.position += new Vector3(3f, 0f, 4f);
                UnityHost.Run(1);
                Assert.Equal(offset, app.OpenDialog.transform.position - VRSystem.instance.CameraRigRoot.transform.position);
            }
        }

        [Fact]
        public void ErrorHandling_ADialogQueuedBehindTheTimeoutDialogIsShownOnceTheRoomIsRejoined()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                app.SettleInSignIn();
                // Turns on the in-room error handling that the two room events below are fed to.
                VRMeetingErrorHandlingManager.instance.StartInRoomErrorHandling();
                EventBus.TriggerEvent(new Events.Multiplayer.PlayerStartReJoiningRoomEvent(1, false));
                EventBus.TriggerEvent(new Events.CloudStorage.CloudStorageAccessFalseEvent());
                // The cloud storage failure raised during the rejoin is held back: Shown's
                // single-dialog check sees only the timeout.
                UnityHost.Run(2);
                // Messages are compared through the localization lookup, so the test does not
                // depend on the active language.
                Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_Network_Timeout"), Shown("messageText"));

                EventBus.TriggerEvent(new Events.Multiplayer.PlayerReJoinedRoomEvent());
                UnityHost.Run(2);
                Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_CloudStorageAccessFalse"), Shown("messageText"));
            }
        }
    }
}

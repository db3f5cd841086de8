/*
 * Exercises asking for and handing over control of a published window between Ann and Bob. Bob's
 * side is played by messages sent through room.Bob, while Ann's side is driven by pressing buttons
 * on her window, its status bar, the request panel and the waiting panel. Each step is checked by
 * the multiplayer events the room records, the panels' active state, the co-owner ids on Ann's
 * window data and what the service keeps, read through PublishTests.RoomWindows. One test
 * redirects the web request manager to a refusing loopback server to check that a failed accept
 * keeps the request open.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI;
using VRMeeting.Events.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Start;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class RequestControlTests
    {
        // Ann publishes a picture window; Bob presses the request-control button of his copy of it: his client asks the owner,
        // and her window shows his request's panel.
        private static PDSRequestWindowControlUiController BobAsksForControlOfAnnsPublishedPicture(WindowsRoom room, out PDSContentWindowPicMenuController window, out string guid)
        {
            room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
            // C# forbids using out parameters inside a lambda, so the window is also held in the
            // local picture for the wait below.
            PDSContentWindowPicMenuController picture = window = room.OpenPictureWindow("cat.png");
            Login.SignInTests.Press(window.StatusBar, "publishBtn");
            guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;
            // The arguments are the window's guid, its owner "ann" and the requester "bob".
            room.Bob.SendPDSRequestControlContentWindowMessage(guid, "ann", "bob");
            PDSRequestWindowControlUiController panel = null;
            // The panel is captured inside the condition and looked up among the window's
            // children.
            Assert.True(UnityHost.RunUntil(() => (panel = picture.GetComponentInChildren<PDSRequestWindowControlUiController>()) != null, 300));
            return panel;
        }

        [Fact]
        public void BobAsksForControlOfAnnsWindow_SheSeesHisNameAndAvatarIcon_DeclinesHeCancelsSheAcceptsAndRemovesHim()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerRejectRequestControlContentWindowEvent>();
                room.Record<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>();
                PDSRequestWindowControlUiController panel = BobAsksForControlOfAnnsPublishedPicture(room, out PDSContentWindowPicMenuController window, out string guid);
                Assert.Equal("bob", panel.transform.Find("RequesterName").GetComponent<TextMeshPro>().text);
                // Bob's head snapshot (his preset avatar's, from the snapshot manager) is on the panel's avatar icon.
                Transform icon = panel.transform.Find("AvatarIcon");
                Assert.True(icon.gameObject.activeSelf);
                // The icon's material must carry Bob's head snapshot texture in its _TiledTex
                // property.
                Assert.Equal("PresetAvatar0Head", icon.GetComponent<SpriteRenderer>().material.GetTexture("_TiledTex").name);

                // Cancelling on Ann's panel is sent to Bob as a rejection naming him.
                Login.SignInTests.Press(panel, "cancelBtn");
                Assert.Equal("bob", room.WaitFor<VRMeetingMultiplayerRejectRequestControlContentWindowEvent>(e => e.guid == guid).requesterId);
                Assert.False(panel.gameObject.activeSelf);
                // After the rejection Bob must not have been added as a co-owner.
                Assert.False(window.MyPublishedContentWindowData.HasCoOwnerId("bob"));

                // Bob asks again and cancels his request before she answers: her panel goes.
                room.Bob.SendPDSRequestControlContentWindowMessage(guid, "ann", "bob");
                // The same panel object shows again, so the reference kept from the first request
                // stays usable.
                Assert.True(UnityHost.RunUntil(() => panel.gameObject.activeSelf, 300));
                // A request while hers shows one is answered that she is being asked already.
                room.Record<VRMeetingMultiplayerUnderRequestingControlContentWindowEvent>();
                room.Bob.SendPDSRequestControlContentWindowMessage(guid, "ann", "bob");
                room.WaitFor<VRMeetingMultiplayerUnderRequestingControlContentWindowEvent>(e => e.guid == guid);
                room.Bob.SendPDSCancelRequestControlContentWindowMessage(guid, "ann", "bob");
                Assert.True(UnityHost.RunUntil(() => !panel.gameObject.activeSelf, 300));

                room.Bob.SendPDSRequestControlContentWindowMessage(guid, "ann", "bob");
                Assert.True(UnityHost.RunUntil(() => panel.gameObject.activeSelf, 300));
                room.Record<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent>();
                panel.transform.Find("acceptBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                // The others (not only Bob, who is told) are asked to fetch the window again, so theirs shows it has a co-owner.
                Assert.True(UnityHost.RunUntil(() => room.Events.OfType<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent>().Any(), 300));
                Assert.Equal("bob", room.WaitFor<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>(e => e.guid == guid).requesterId);
                Assert.True(window.MyPublishedContentWindowData.HasCoOwnerId("bob"));
                // coOwnerIds is a string, and the service must keep exactly "bob" in it.
                Assert.Equal("bob", PublishTests.RoomWindows().Single().coOwnerIds);
                Assert.False(panel.gameObject.activeSelf);

                // She takes the control back with the co-owner icon's remove button on her window's bar.
                Login.SignInTests.Press(window.StatusBar, "coOwnerIcon");
                Assert.True(UnityHost.RunUntil(() => !window.MyPublishedContentWindowData.HasCoOwnerId("bob"), 300));
                // The others are asked to fetch the window again, which the service keeps without him.
                room.WaitFor<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent>();
                // The ?? turns a missing value into an empty string, so Assert.Empty checks its
                // length either way.
                Assert.Empty(PublishTests.RoomWindows().Single().coOwnerIds ?? "");

                // Given the control again, Bob gives it back with his bar's button: he is no longer her window's co-owner.
                room.Bob.SendPDSRequestControlContentWindowMessage(guid, "ann", "bob");
                Assert.True(UnityHost.RunUntil(() => panel.gameObject.activeSelf, 300));
                Login.SignInTests.Press(panel, "acceptBtn");
                room.WaitFor<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>(e => e.guid == guid);
                Assert.Equal("bob", PublishTests.RoomWindows().Single().coOwnerIds);
                // The give-back comes from Bob's message, not from Ann's button, and must clear
                // both her window data and the service's copy.
                room.Bob.SendPDSUnrequestControlContentWindowMessage(guid, "ann", "bob");
                Assert.True(UnityHost.RunUntil(() => !window.MyPublishedContentWindowData.HasCoOwnerId("bob"), 300));
                // IsNullOrEmpty accepts the ids being either missing or cleared.
                Assert.True(UnityHost.RunUntil(() => string.IsNullOrEmpty(PublishTests.RoomWindows().Single().coOwnerIds), 300));
            }
        }

        [Fact]
        public void BobsRequestForAWindowAnnsProgramHasNotLoadedIsLeftToItsOwner()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerRejectRequestControlContentWindowEvent>();
                // Bob asks Carol for control of her window, which Ann's program has not loaded: only Carol answers him.
                room.Bob.SendPDSRequestControlContentWindowMessage("carols-window", "carol", "bob");
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("window not found, guid : carols-window")), 300));
                // Extra frames give any reply time to go out before checking that none did.
                UnityHost.Run(60);
                // Nothing was recorded, so Ann's program sent Bob no rejection for Carol's window.
                Assert.Empty(room.Events);
            }
        }

        [Fact]
        public void AnAcceptTheServiceRefusesLeavesBobsRequestShownAndTheNextAcceptGivesHimControl()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>();
                PDSRequestWindowControlUiController panel = BobAsksForControlOfAnnsPublishedPicture(room, out PDSContentWindowPicMenuController window, out string guid);
                // As in the publish tests, the private loginServerUrl is swapped by reflection to
                // a loopback server that refuses every call, then restored.
                System.Reflection.FieldInfo serverUrl = typeof(WebRequestManager).GetField("loginServerUrl", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                string service = WebRequestManager.Instance.LoginServerUrl;
                string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
                bool asked = false;
                using (var server = Media.LoopbackServer.Start(url, path => { asked = true; return System.Text.Encoding.UTF8.GetBytes("{\"version\":\"1.0.0\",\"data\":null,\"error\":\"InvalidMeetingRoomId\"}"); }))
                {
                    serverUrl.SetValue(WebRequestManager.Instance, url);
                    Login.SignInTests.Press(panel, "acceptBtn");
                    Assert.True(UnityHost.RunUntil(() => asked, 600));
                    // The accept's service update fails, and the handler logs this error line.
                    Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[OnAcceptBtnClick] UpdateRequesterDataToServer error")), 300));
                    serverUrl.SetValue(WebRequestManager.Instance, service);
                }
                // His request is still there to answer.
                Assert.True(panel.gameObject.activeSelf);
                // The refused update must leave Bob out of the co-owners.
                Assert.False(window.MyPublishedContentWindowData.HasCoOwnerId("bob"));

                // With the service restored, the same panel's accept goes through.
                Login.SignInTests.Press(panel, "acceptBtn");
                Assert.Equal("bob", room.WaitFor<VRMeetingMultiplayerAcceptRequestControlContentWindowEvent>(e => e.guid == guid).requesterId);
                Assert.False(panel.gameObject.activeSelf);
            }
        }

        [Fact]
        public void UnpublishingAWindowWhoseRequestIsShownLeavesThePanelWhichRejectCloses()
        {
            using (var room = new WindowsRoom())
            {
                PDSRequestWindowControlUiController panel = BobAsksForControlOfAnnsPublishedPicture(room, out PDSContentWindowPicMenuController window, out _);

                // She unpublishes before answering (Bob's client leaves first: in this one-process room it would hand her own
                // delete message back to her program, which would close her window): her private window still shows his request.
                room.Bob.DisconnectToServer(true);
                // Ten frames let Bob's disconnect be handled before Ann unpublishes.
                UnityHost.Run(10);
                Login.SignInTests.Press(window.StatusBar, "unPublishBtn");
                // Unpublishing clears the window's published data.
                Assert.True(UnityHost.RunUntil(() => window.MyPublishedContentWindowData == null, 300));
                Assert.True(panel.gameObject.activeSelf);
                Login.SignInTests.Press(panel, "cancelBtn");
                // This is checked at once: cancelling hides the panel without waiting for any
                // reply.
                Assert.False(panel.gameObject.activeSelf);
            }
        }

        [Fact]
        public void AnnAsksForControlOfBobsWindowWithItsButtonWaitsAndCancelsAndAHostLockCancelsIt()
        {
            using (var room = new WindowsRoom(true))
            {
                room.Record<VRMeetingMultiplayerRequestControlContentWindowEvent>();
                room.Record<VRMeetingMultiplayerCancelRequestControlContentWindowEvent>();
                MeetingServices.Server.AddUserFile("bob", "deck.pdf", WindowsWorld.Pdf(3));
                // Bob publishes a PDF whose generic data names only its file, with no extra data.
                string guid = room.BobPublishes(new UpdatePublishedContentWindowInputData { contentType = "pdf", genericData = JsonUtility.ToJson(new FileOpUiEvents.SingleFileData { name = "deck.pdf", underFolder = "" }) });
                PDSContentWindowPdfMenuController window = null;
                // Ann has no PDF window of her own here, so the first one found is her copy of
                // Bob's.
                Assert.True(UnityHost.RunUntil(() => (window = Object.FindObjectOfType<PDSContentWindowPdfMenuController>()) != null, 600));
                // Publishing is Bob's alone: her bar shows no publish button that would make his window hers.
                Assert.False(window.StatusBar.StatusBarView.transform.Find("publishBtn").gameObject.activeSelf);
                // Nor the page and scale buttons that would turn or scale his window for everyone before she has control.
                Assert.False(window.StatusBar.transform.Find("nextPageBtn").gameObject.activeSelf || window.StatusBar.transform.Find("openScaleMenuBtn").gameObject.activeSelf);

                window.StatusBar.StatusBarView.transform.Find("requestControlBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                // The request event must name Ann as requester for Bob's window.
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerRequestControlContentWindowEvent>(e => e.guid == guid).requesterId);
                // The waiting panel is looked up again after each request rather than kept.
                PDSWaitingRequestWindowControlUiController waiting = window.GetComponentInChildren<PDSWaitingRequestWindowControlUiController>();
                Assert.True(waiting.gameObject.activeSelf);

                waiting.transform.Find("cancelBtn").GetComponent<InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCancelRequestControlContentWindowEvent>(e => e.guid == guid).requesterId);
                // This is checked at once after the cancel press.
                Assert.False(waiting.gameObject.activeSelf);

                // She asks again and Bob rejects it: her wait ends.
                Login.SignInTests.Press(window.StatusBar, "requestControlBtn");
                room.WaitFor<VRMeetingMultiplayerRequestControlContentWindowEvent>(e => e.guid == guid);
                waiting = window.GetComponentInChildren<PDSWaitingRequestWindowControlUiController>();
                Assert.True(waiting.gameObject.activeSelf);
                room.Bob.SendPDSRejectRequestControlContentWindowMessage(guid, "bob", "ann", "");
                // The message arguments are Bob's window, Bob as owner and Ann as requester; the
                // text is the assertion's failure message.
                Assert.True(UnityHost.RunUntil(() => !waiting.gameObject.activeSelf, 300), "still waiting");

                // She asks again and the host locks sharing while she waits: her request is cancelled to Bob and the
                // button is off until the unlock.
                Login.SignInTests.Press(window.StatusBar, "requestControlBtn");
                room.WaitFor<VRMeetingMultiplayerRequestControlContentWindowEvent>(e => e.guid == guid);
                waiting = window.GetComponentInChildren<PDSWaitingRequestWindowControlUiController>();
                // The button is kept so its enabled state can be read across the lock and unlock.
                InteractButton request = window.StatusBar.StatusBarView.transform.Find("requestControlBtn").GetComponent<InteractButton>();
                // The host's share lock arrives as an event on the event bus.
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.HostControl.HostControlBeRequestedToLockShareEvent(true));
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerCancelRequestControlContentWindowEvent>(e => e.guid == guid).requesterId);
                Assert.False(waiting.gameObject.activeSelf);
                // Both enable checks run with no frames between, so the lock and the unlock take
                // effect within TriggerEvent.
                Assert.False(request.IsEnable);
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.HostControl.HostControlBeRequestedToLockShareEvent(false));
                Assert.True(request.IsEnable);

                // She asks once more and Bob accepts: her wait ends and she gets the page and scale buttons, with the
                // button that gives the control back; her page turn reaches Bob.
                room.Record<VRMeetingMultiplayerPdfContentWindowChangePageEvent>();
                request.OnPressDown(CommonComponent.Hand.RIGHT, null);
                room.WaitFor<VRMeetingMultiplayerRequestControlContentWindowEvent>(e => e.guid == guid);
                waiting = window.GetComponentInChildren<PDSWaitingRequestWindowControlUiController>();
                // Bob accepts as owner, naming Ann as requester.
                room.Bob.SendPDSAcceptRequestControlContentWindowMessage(guid, "bob", "ann");
                Assert.True(UnityHost.RunUntil(() => !waiting.gameObject.activeSelf, 300), "still waiting");
                Assert.True(window.StatusBar.transform.Find("nextPageBtn").gameObject.activeSelf && window.StatusBar.transform.Find("openScaleMenuBtn").gameObject.activeSelf);
                Assert.True(window.StatusBar.StatusBarView.transform.Find("unRequestControlBtn").gameObject.activeSelf);
                var displayer = window.GetComponentInChildren<VRMeeting.PDS.UI.Panel.PDSFileDisplayerForPdf>(true);
                // As in the publish tests, the wait is for the first page, so the window knows its
                // page count before the turn.
                Assert.True(UnityHost.RunUntil(() => displayer.GetTexture()?.width == 101, 300));
                window.StatusBar.transform.Find("nextPageBtn").GetComponent<InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                var turned = room.WaitFor<VRMeetingMultiplayerPdfContentWindowChangePageEvent>();
                // One press from page one gives page 2 on Bob's window.
                Assert.Equal((guid, 2), (turned.guid, turned.page));
            }
        }
    }
}

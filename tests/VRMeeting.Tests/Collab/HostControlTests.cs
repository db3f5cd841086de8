/*
 * Checks the host control panel and its messages between Ann and Bob, with both clients and one
 * host control device in a single process. Each test first signs in the user it acts for.
 * OpenPanelAsHost makes Ann host, points the process's Photon client at her, opens the panel and
 * waits until the web service answers have unblocked it. Lock buttons are then pressed directly or
 * through the laser. Recorded multiplayer events show what Bob's side was asked to do. Where a
 * message would otherwise arrive during Ann's own send, PhotonServerStandIn's private flushing
 * flag holds delivery and is released afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using CommonComponent;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.MeetingMinutes;
using VRMeeting.Events.Multiplayer.HostControl;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.TableEvents;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Menu.MeetingMinutes;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.PDS.UI.Panel.HostControl;
using VRMeeting.Table;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    /// <summary>
    /// Each fact gets a new instance, so every test has its own room, program and host control
    /// device.
    /// </summary>
    public class HostControlTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the room and program exist before
        /// the device is made.
        /// </summary>
        private readonly CollabRoom room = new CollabRoom();

        /// <summary>
        /// Every test starts with a host control device and a recorder of mute requests.
        /// </summary>
        public HostControlTests()
        {
            // As VRMeetingOnlineRoomState.CreateHostControlDevice does when the room is entered.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            // Mute requests are recorded from the start. While this is the only recorded type,
            // room.Events can be cast to it without a type check.
            room.Record<HostControlBeRequestedToMuteEvent>();
        }

        /// <summary>
        /// Disposing the room closes the program and also removes the device and any panels the
        /// test made.
        /// </summary>
        public void Dispose()
        {
            room.Dispose();
        }

        [Fact]
        public void AWrongHostCodeTypedInThePanelsDialogIsRefusedTheRightOneMakesAnnCoHost()
        {
            // Ann, an enterprise user who entered with the guest code, opens the panel: no minutes, a host code button.
            CollabRoom.SignIn("ann");
            // The paid type is set before the stack UI device is made, so the panel is built for
            // an enterprise guest.
            VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.Enterprise;
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            // Two frames let the stack UI device start before the panel is opened.
            UnityHost.Run(2);
            EventBus.TriggerEvent(new PDSOpenHostControlPanelEvent(Hand.RIGHT, null));
            PDSPanelHostCodeDialogController dialog = null;
            // The assignment inside the lambda keeps the dialog once found; the wait gives up
            // after 60 frames.
            Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<PDSPanelHostCodeDialogController>()) != null, 60));
            UnityHost.Run(2);
            Transform panel = UnityEngine.Object.FindObjectOfType<PDSPanelHostControlController>().transform;
            // The panel's bar has its controls: no bar of a user asking for control, the scale menu closed.
            PDSStatusBarBaseView bar = panel.GetComponent<PDSPanelHostControlController>().StatusBar.StatusBarView;
            // barForRequester and scaleMenu are private, so they are read by reflection; renaming
            // either field would make these reads throw.
            Assert.False(((GameObject)typeof(PDSStatusBarBaseView).GetField("barForRequester", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar)).activeSelf);
            Assert.False(((GameObject)typeof(PDSStatusBarBaseView).GetField("scaleMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar)).activeSelf);
            Assert.False(panel.GetComponentInChildren<MeetingMinutesMenuController>(true).transform.Find("meetingMinutesBtn").gameObject.activeSelf);
            Assert.True(panel.GetComponentInChildren<PDSPanelHostControlView>().transform.Find("hostCodeDialogBtn").gameObject.activeSelf);
            // No waiting overlay before a code is typed.
            Assert.False(((GameObject)typeof(PDSPanelHostCodeDialogView).GetField("overlayGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog.GetComponentInChildren<PDSPanelHostCodeDialogView>(true))).activeSelf);
            // A guest sees the participant list: Bob's row is in the panel's guest-mode list.
            Assert.Equal("guestModeParticipantItemRoot", Row("bob").transform.parent.name);
            // Her own row, named as her, is in the guest-mode list; the host's teleport lock for everyone shows on it.
            PDSHostControlHostItem self = panel.GetComponentsInChildren<PDSHostControlHostItem>().Single(r => r.transform.parent.name == "guestModeParticipantListRoot");
            // The null-conditional plus == true skips text objects whose text is null instead of
            // throwing.
            Assert.Contains(self.GetComponentsInChildren<TextMeshProUGUI>(true), t => t.text?.Contains("ann") == true);
            // Bob locks teleport for "all". Ann's own row must show it, since a room-wide lock
            // also applies to the guest herself.
            room.Bob.SendHostControlLockTeleportAllMessage("all", true);
            Assert.True(UnityHost.RunUntil(() => self.IsLocked(HostControlCommand.LockTeleport), 600));

            VRMeeting.Tests.Login.SignInTests.Press(panel, "hostCodeDialogBtn");
            // The button must have switched the dialog to its code-entry view.
            Assert.True(dialog.transform.Find("dialogView/inputCodeDialogGo").gameObject.activeSelf);
            // Her keyboard closed, a press on the code field opens it again.
            MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
            // She types English only: her keyboard offers no language change.
            Assert.False(keyboard.transform.Find("changeLanguageBtn").GetComponent<InteractButton>().IsEnable);
            // The keyboard is closed first so the press on the field below has to open it again.
            VRMeeting.Tests.Login.SignInTests.Press(keyboard, "closeBtn");
            Assert.True(UnityHost.RunUntil(() => !keyboard.gameObject.activeSelf, 60));
            // She ticks the Zhuyin keyboard on the settings' language page: the keyboard opened again offers the change.
            PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.Language, LaunchSettingsMenuMethod.Manually);
            // Ticking Zhuyin in the settings must add the language change to the next keyboard
            // that opens.
            VRMeeting.Tests.Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSLanguageSettingsMenuController>(), "ZhuyinCheckboxUnchecked");
            VRMeeting.Tests.Login.SignInTests.Press(dialog, "dialogView/hostCodeInputField");
            Assert.True(keyboard.gameObject.activeSelf);
            Assert.True(keyboard.transform.Find("changeLanguageBtn").GetComponent<InteractButton>().IsEnable);
            // She types the code on the keyboard (its Enter hands the whole code to the field).
            VRMeeting.Tests.Login.SignInTests.Type(() => VRMeeting.Tests.Login.SignInTests.Press(dialog, "dialogView/hostCodeInputField"), "host-8");
            Assert.Equal("host-8", dialog.GetComponentInChildren<TMP_InputField>(true).text);
            VRMeeting.Tests.Login.SignInTests.Press(dialog, "dialogView/inputCodeDialogGo/confirmHostCodeBtn");
            // The error only appears after the service answers, so up to 600 frames are allowed.
            Assert.True(UnityHost.RunUntil(() => dialog.transform.Find("dialogView/errorMsgGo").gameObject.activeSelf, 600));
            // Typing again takes the error message away.
            VRMeeting.Tests.Login.SignInTests.Type(() => VRMeeting.Tests.Login.SignInTests.Press(dialog, "dialogView/hostCodeInputField"), "host-7");
            // No frame runs between the new typing and this check, so the error is cleared by the
            // typing itself.
            Assert.False(dialog.transform.Find("dialogView/errorMsgGo").gameObject.activeSelf);
            VRMeeting.Tests.Login.SignInTests.Press(dialog, "dialogView/inputCodeDialogGo/confirmHostCodeBtn");
            // The right code leads to a confirmation view, not straight to host rights.
            Assert.True(UnityHost.RunUntil(() => dialog.transform.Find("dialogView/confirmHostDialogGo").gameObject.activeSelf, 600));
            VRMeeting.Tests.Login.SignInTests.Press(dialog, "dialogView/confirmHostDialogGo/confirmBtn");
            // Only the confirmation makes the session's meeting data say host.
            Assert.True(VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost);
        }

        [Fact]
        public void TheHostsGroupTeleportSentToAnnIsHandedToHerTeleporter()
        {
            // Recorded before Bob sends, because the message can be handled within the send.
            room.Record<HostControlBeRequestedToGroupTeleportEvent>();
            CollabRoom.SignIn("bob");
            // Bob is signed in so the message goes out as his. It names Ann with a position, a
            // rotation and a region.
            room.Bob.SendHostControlGroupTeleportSingleUserMessage("ann", new Vector3(3f, 0f, 4f), new Vector3(0f, 90f, 0f), "Stage");
            HostControlBeRequestedToGroupTeleportEvent teleport = room.WaitFor<HostControlBeRequestedToGroupTeleportEvent>();
            // Only x, z, the y rotation and the region reach the event; the y position and the
            // other rotation axes are not part of it.
            Assert.Equal((3f, 4f, 90f, "Stage"), (teleport.posX, teleport.posZ, teleport.rotY, teleport.regionName));
        }

        [Fact]
        public void MuteAllIsKeptAsTheRoomsSettingSoAGuestEnteringLaterIsMuted()
        {
            CollabRoom.SignIn("ann");
            // The co-host assignment is raised locally with the room's host code, making Ann a
            // host before she mutes everyone.
            EventBus.TriggerEvent(new VRMeetingMultiplayerHostControlBeAssignedCoHostEvent("ann", "host-7"));
            EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(true));
            // The log line confirms the service stored the room-wide mute, so a later arrival can
            // read it.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("OnSetHostControlStatusDataRoomMuteComplete")), 600));
            // Ann, a host herself, is not muted by it.
            Assert.DoesNotContain(room.Events, e => ((HostControlBeRequestedToMuteEvent)e).isMute);

            // Bob's program enters the room with the guest code and makes its host control device.
            CollabRoom.SignIn("bob");
            // Bob's meeting data is made with the guest code, as for a guest entering.
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("510001", "guest-7", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);
            // Earlier events are dropped so WaitFor only sees what the new device asks for.
            room.Events.Clear();
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            // The new device reads the stored room setting and mutes Bob without any new message.
            Assert.True(room.WaitFor<HostControlBeRequestedToMuteEvent>().isMute);
        }

        /// <summary>Ann, an enterprise user who entered with the host code, opens the host control panel from the sync menu: its room buttons.</summary>
        private Transform OpenPanelAsHost()
        {
            CollabRoom.SignIn("ann");
            VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.Enterprise;
            // The client is switched before anything is sent, so the panel's messages go out
            // through Ann's connection.
            UseAnnsPhotonClient();
            // As the lobby does for a user who entered with the host code (the co-host message would change the
            // process's one Photon local player, Bob's, to Ann).
            MeetingRoomData meeting = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData;
            (meeting.IsHost, meeting.AuthenticationCode) = (true, "host-7");
            // The user list is marked too, since both the session and the user data record who is
            // host.
            VRMeetingDataManager.instance.UsersData.SetMyIsHost(true);
            // As VRMeetingOnlineRoomState.CreatePdsStackUiDevice does when the room is entered.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            UnityHost.Run(2);
            EventBus.TriggerEvent(new PDSOpenHostControlPanelEvent(Hand.RIGHT, null));
            PDSPanelHostControlController panel = null;
            // The assignment inside the lambda keeps the panel once it exists; it may take up to
            // 60 frames.
            Assert.True(UnityHost.RunUntil(() => (panel = UnityEngine.Object.FindObjectOfType<PDSPanelHostControlController>()) != null, 60));
            // The panel is blocked until the room's lock status has come from the web service. Ann's program, the master
            // client, cleared the room's host control data as its device started and reads the users' locks again: those
            // answers are in too (one coming after a press would set the rows back to the locks read before it).
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("OnHostControlUpdateUiRoomScaleBtnStatusEvent"))
                && room.App.Log.Exists(l => l.Contains("OnClearHostControlStatusDataComplete"))
                && room.App.Log.Count(l => l.Contains("[GetHostControlIndividualUserLockStatusRequest][Leave]"))
                    == room.App.Log.Count(l => l.Contains("[OnGetHostControlIndividualUserLockStatusRequestComplete][Leave]")), 600));
            // Two frames let the panel apply the answers before its room buttons are returned.
            UnityHost.Run(2);
            return panel.transform.Find("RoomButtons");
        }

        /// <summary>Ann presses a lock button (of a user's row or of the room) once the panel is not blocked by a request.</summary>
        private static void Press(Component buttons, HostControlCommand command)
        {
            // First throws when no button carries the command, which shows as a failed test and
            // not as a silent skip.
            PDSPanelHostControlLockBtn button = buttons.GetComponentsInChildren<PDSPanelHostControlLockBtn>().First(b => b.TriggerCommand == command);
            // The collider is turned on only once the panel is no longer blocked; a press before
            // that would do nothing.
            Assert.True(UnityHost.RunUntil(() => button.GetComponentInChildren<Collider>(true).enabled, 600), command + " stays blocked");
            Assert.True(button.gameObject.activeInHierarchy, command + " is hidden: no user can press it");
            // OnPressDown is called directly, without the laser, so only the button's own handling
            // is tested.
            button.OnPressDown(Hand.RIGHT, new InputInfo());
            // One frame lets the press send its messages before the caller checks what arrived.
            UnityHost.Run(1);
        }

        /// <summary>Ann points her right controller at a lock button of the room (it shows hovered) and pulls the trigger:
        /// it shows locked.</summary>
        private static void PointAndPress(Transform buttons, HostControlCommand command)
        {
            // Unlike Press, this goes through the laser and the trigger, so hover and trigger
            // handling are tested too.
            PDSPanelHostControlLockBtn button = buttons.GetComponentsInChildren<PDSPanelHostControlLockBtn>().First(b => b.TriggerCommand == command);
            Assert.True(UnityHost.RunUntil(() => button.GetComponentInChildren<Collider>(true).enabled, 600), command + " stays blocked");
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            // Called with false before aiming, as in the avatar pointing test, so the trigger
            // press below is acted on.
            IInputManager.DisableInput(false);
            hand.rotation = Quaternion.LookRotation(button.transform.forward);
            // Places the laser origin one unit behind the button, facing along its forward axis,
            // so the ray strikes it squarely.
            hand.position += button.transform.position - button.transform.forward - hand.GetComponentInChildren<ILaserPointer>().transform.position;
            UnityHost.Run(2);
            // It shows hovered.
            Assert.True(button.transform.Find("hoverStateObj").gameObject.activeSelf);
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            Input.SetMouseButton(0, false);
            // Locking may wait on a service answer, so up to 300 frames are allowed.
            Assert.True(UnityHost.RunUntil(() => button.IsLocked, 300), command + " not locked");
        }

        private static PDSHostControlHostItem Row(string name)
        {
            PDSHostControlHostItem row = null;
            // Rows are matched by exact text on any child label, inactive ones included. The first
            // match wins, and a name that is only part of a label does not count.
            Assert.True(UnityHost.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<PDSHostControlHostItem>()
                .FirstOrDefault(r => r.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == name))) != null, 120), name + " has no row");
            return row;
        }

        private T Received<T>(Func<T, bool> match) where T : class
        {
            // Unlike WaitFor, nothing is cleared here, so several Received calls can each check a
            // different event from the same press.
            Assert.True(UnityHost.RunUntil(() => room.Events.Exists(e => e is T t && match(t)), 600), typeof(T).Name + " never came");
            // Find returns the earliest match, not the newest one that WaitFor gives.
            return (T)room.Events.Find(e => e is T t && match(t));
        }

        [Fact]
        public void OnBobsRowLockingHisSeatLocksHisTeleportAndFreeingHisTeleportFreesHisSeat()
        {
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestMuteEvent>();
            // All five types are recorded before the panel opens, so no event from the presses is
            // missed.
            OpenPanelAsHost();
            PDSHostControlHostItem bob = Row("bob");

            // Locking Bob to his seat must also lock his teleport; the seat index sent is -1,
            // meaning his own seat.
            Press(bob, HostControlCommand.LockToSeat);
            Received<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>(e => e.SlaveUserId == "bob" && e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent>(e => e.SlaveUserId == "bob" && e.SeatIndex == -1);
            // His row shows teleport locked as well, without a separate press.
            Assert.True(bob.IsLocked(HostControlCommand.LockTeleport));

            // Teleport is already locked, so this press frees it, and freeing teleport also frees
            // the seat.
            Press(bob, HostControlCommand.LockTeleport);
            Received<VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent>(e => e.SlaveUserId == "bob" && !e.Lock);
            Assert.False(bob.IsLocked(HostControlCommand.LockToSeat));

            Press(bob, HostControlCommand.LockShare);
            Received<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>(e => e.SlaveUserId == "bob" && e.Lock);
            // The microphone lock reaches Bob as a mute request for him alone.
            Press(bob, HostControlCommand.LockUseMic);
            Received<VRMeetingMultiplayerHostControlBeRequestMuteEvent>(e => e.SlaveUserId == "bob" && e.Mute);
            // The lock is kept by the web service, so Bob is still muted when he comes back.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("[OnSetHostControlIndividualUserMuteRequestComplete]")), 600));
            string answer = null;
            // The query runs as a new web request, independent of the panel, so it reads what the
            // service stored.
            new VrMeetingWebServiceHelper().GetHostControlIndividualUserLockStatus(
                new GetHostControleIndividualInputModel { token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token, slaveUserIds = new string[0] },
                d => answer = d, e => answer = e);
            Assert.True(UnityHost.RunUntil(() => answer != null, 600));
            // Bob's stored status must say muted, so it still applies when he comes back.
            Assert.True(JsonUtility.FromJson<HostControlAllIndUserStatusData>(answer).GetStatusDataByUserId("bob").mute);
        }

        [Fact]
        public void TeleportAndSharingLockedForEveryoneAreLockedOnBobsRow()
        {
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestMuteEvent>();
            // The room buttons send to "all", unlike the row buttons that name one user.
            Transform roomButtons = OpenPanelAsHost();
            PDSHostControlHostItem bob = Row("bob");

            Press(roomButtons, HostControlCommand.LockTeleport);
            Received<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>(e => e.SlaveUserId == "all" && e.Lock);
            Press(roomButtons, HostControlCommand.LockShare);
            Received<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>(e => e.SlaveUserId == "all" && e.Lock);
            Press(roomButtons, HostControlCommand.LockUseMic);
            Received<VRMeetingMultiplayerHostControlBeRequestMuteEvent>(e => e.SlaveUserId == "all" && e.Mute);
            // Both room-wide locks show on Bob's row without any press on it.
            Assert.True(bob.IsLocked(HostControlCommand.LockTeleport) && bob.IsLocked(HostControlCommand.LockShare));
        }

        /// <summary>Records the room tools' lock events (laser, 3D drawing, team note, snapshot, emoji) Bob's client gets.</summary>
        private void RecordToolLocks()
        {
            // Each tool has its own event type; the camera button's lock arrives as the snapshot
            // event.
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockLaserEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent>();
        }

        private void ReceivedToolLocks()
        {
            // Every check passes only for a lock, so an unlock message would not satisfy it.
            Received<VRMeetingMultiplayerHostControlBeRequestLockLaserEvent>(e => e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent>(e => e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent>(e => e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent>(e => e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent>(e => e.Lock);
        }

        [Fact]
        public void TheRoomsToolsLockedByTheHostAreLockedForBob()
        {
            RecordToolLocks();
            Transform roomButtons = OpenPanelAsHost();
            // The tools are pressed one by one through the laser, each waiting until it shows
            // locked.
            foreach (HostControlCommand tool in new[] { HostControlCommand.LockLaser, HostControlCommand.LockDrawing,
                HostControlCommand.LockTeamNote, HostControlCommand.LockCamera, HostControlCommand.LockEmoji })
            {
                PointAndPress(roomButtons, tool);
            }
            // The meeting minutes button shows for a host, unlike in the guest test above.
            Assert.True(roomButtons.parent.GetComponentInChildren<MeetingMinutesMenuController>(true).transform.Find("meetingMinutesBtn").gameObject.activeSelf);
            // The host's room setting button shows.
            Assert.True(((InteractButton)typeof(PDSPanelRoomSettingView).GetField("settingBtn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(roomButtons.parent.GetComponentInChildren<PDSPanelRoomSettingView>(true))).gameObject.activeInHierarchy);
            ReceivedToolLocks();
        }

        [Fact]
        public void TheRoomsLockAllButtonLocksTheToolsAndEveryonesMicrophoneTeleportAndSharing()
        {
            RecordToolLocks();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>();
            room.Record<VRMeetingMultiplayerHostControlBeRequestMuteEvent>();
            Transform roomButtons = OpenPanelAsHost();
            // Ann's messages reach Bob's client once her lock-all has sent them all, as over a network (here they would
            // come within the send, and the process's one host control device would take them as Bob's amid her press).
            FieldInfo held = typeof(PhotonServerStandIn).GetField("flushing", BindingFlags.Static | BindingFlags.NonPublic);
            held.SetValue(null, true);
            PointAndPress(roomButtons, HostControlCommand.LockAll);
            // Share and emoji are the last messages of the lock-all; once both are logged, every
            // message is queued.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("[SendHostControlLockShareAllMessage]"))
                && room.App.Log.Exists(l => l.Contains("[SendHostControlLockEmojiRoomMessage]")), 600));
            // Releasing the flag lets the held messages reach Bob's client before any checks run.
            held.SetValue(null, false);
            ReceivedToolLocks();
            Received<VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent>(e => e.SlaveUserId == "all" && e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestLockShareEvent>(e => e.SlaveUserId == "all" && e.Lock);
            Received<VRMeetingMultiplayerHostControlBeRequestMuteEvent>(e => e.SlaveUserId == "all" && e.Mute);
            // The room's tool buttons show locked.
            Assert.True(roomButtons.GetComponentsInChildren<PDSPanelHostControlLockBtn>().Where(b => b.TriggerCommand == HostControlCommand.LockLaser
                || b.TriggerCommand == HostControlCommand.LockEmoji).All(b => b.IsLocked));
        }

        [Fact]
        public void TheHostsMeetingMinutesButtonTellsBobTheRecordingStartsAndPressedAgainThatItStops()
        {
            room.Record<MeetingMinutesBeRequestToStartRecordingEvent>();
            room.Record<MeetingMinutesBeRequestToStopRecordingEvent>();
            InteractButton minutes = OpenPanelAsHost().parent.GetComponentInChildren<MeetingMinutesMenuController>(true).transform.Find("meetingMinutesBtn").GetComponent<InteractButton>();
            // The button may only be enabled after the service answers, so it is waited for.
            Assert.True(UnityHost.RunUntil(() => minutes.IsEnable, 600));
            minutes.OnPressDown(Hand.RIGHT, new InputInfo());
            room.WaitFor<MeetingMinutesBeRequestToStartRecordingEvent>();
            // She closes the panel and opens it again (a new panel): its button stops the recording.
            EventBus.TriggerEvent(new PDSOpenHostControlPanelEvent(Hand.RIGHT, null));
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<PDSPanelHostControlController>() == null, 300));
            EventBus.TriggerEvent(new PDSOpenHostControlPanelEvent(Hand.RIGHT, null));
            // The null-conditional skips the frames where no panel exists yet; the wait ends on an
            // enabled button in the new panel.
            Assert.True(UnityHost.RunUntil(() => (minutes = UnityEngine.Object.FindObjectOfType<PDSPanelHostControlController>()?.GetComponentInChildren<MeetingMinutesMenuController>(true)
                .transform.Find("meetingMinutesBtn").GetComponent<InteractButton>()) != null && minutes.IsEnable, 600));
            minutes.OnPressDown(Hand.RIGHT, new InputInfo());
            // The new panel knows recording is running, so its button sends stop, not start again.
            room.WaitFor<MeetingMinutesBeRequestToStopRecordingEvent>();
        }

        [Fact]
        public void PressingBobsIconMakesHimCoHostWithAnnsHostCode()
        {
            room.Record<VRMeetingMultiplayerHostControlBeAssignedCoHostEvent>();
            // Bob is an enterprise user: his row shows his icon.
            VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob").UserPaidType = ESyncPaidType.Enterprise;
            OpenPanelAsHost();
            // Cleared after opening, so only events from the icon press are matched.
            room.Events.Clear();
            InteractButton icon = Row("bob").transform.Find("userBtn").GetComponent<InteractButton>();
            Assert.True(icon.gameObject.activeSelf && icon.IsEnable);
            icon.OnPressDown(Hand.RIGHT, new InputInfo());
            // The co-host assignment comes from Ann and carries her host code.
            Assert.Equal("host-7", Received<VRMeetingMultiplayerHostControlBeAssignedCoHostEvent>(e => e.senderPlayerId == "ann").HostCode);
        }

        [Fact]
        public void LockingEveryoneToTheirSeatsAtTheSharedTableLocksBobToHisSeat()
        {
            room.Record<HostControlBeRequestedToLockToSpecificSeatEvent>();
            // Ann shares a table; Bob teleports onto its third seat.
            CollabRoom.SignIn("ann");
            // Ann's table device is made and its menu is found even while inactive.
            PrototypeTableMenuController menu = UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.tableDevice)
                .GetComponentInChildren<PrototypeTableMenuController>(true);
            menu.Open(null);
            VRMeeting.Tests.Login.SignInTests.Press(menu, "PrototypeTableMenuView/shareTableBtn");
            // Sharing must be in effect before Bob takes a seat, so his seat belongs to the shared
            // table.
            Assert.True(UnityHost.RunUntil(() => TableDevice.IsTableSharing, 600));
            // Bob takes seat index 2, the third seat.
            EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent("bob", 2, Vector3.forward));
            Transform roomButtons = OpenPanelAsHost();

            // Ann's messages reach Bob's client once her press is handled, as over a network (here they would come
            // within the send, and the process's one host control device would take them as Bob's amid her press).
            FieldInfo held = typeof(PhotonServerStandIn).GetField("flushing", BindingFlags.Static | BindingFlags.NonPublic);
            // Delivery is held so the lock is not handled during Ann's press, while the process
            // still acts for her.
            held.SetValue(null, true);
            PDSPanelHostControlLockBtn seats = roomButtons.GetComponentsInChildren<PDSPanelHostControlLockBtn>().First(b => b.TriggerCommand == HostControlCommand.LockToSeat);
            Assert.True(UnityHost.RunUntil(() => seats.GetComponentInChildren<Collider>(true).enabled, 600));
            // The seat lock is pressed directly, without the laser.
            seats.OnPressDown(Hand.RIGHT, new InputInfo());
            // From here this process is Bob's side; his player is his again (both clients took "me" when the device started).
            CollabRoom.SignIn("bob");
            VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost = false;
            held.SetValue(null, false);
            // Bob's player properties are published again from his own info, undoing the change
            // made when the device started.
            ClientOf(room.Bob).LocalPlayer.SetCustomProperties(PhotonNetworkUtility.CreatePlayerProperties(room.Bob.GetLocalPlayerInfo()));

            // The table has Bob on a seat: he is told to sit on his own one (no other seat given).
            HostControlBeRequestedToLockToSpecificSeatEvent sit = room.WaitFor<HostControlBeRequestedToLockToSpecificSeatEvent>();
            Assert.True(sit.isLock);
            // -1 tells Bob to keep his own seat, as the comment above says.
            Assert.Equal(-1, sit.seatIndex);
        }

        private static LoadBalancingClient ClientOf(VRMeetingMultiplayerManager manager)
        {
            // The private client field is declared on MultiplayerManager, the base type, so it is
            // looked up there and not on the subclass.
            return (LoadBalancingClient)typeof(CommonComponent.Multiplayer.MultiplayerManager)
                .GetField("client", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
        }

        /// <summary>The process's Photon client is Ann's (the program's) from now on, not the last one connected (Bob's).</summary>
        private void UseAnnsPhotonClient()
        {
            // Without this, PhotonNetwork keeps Bob's client, the last one connected.
            Photon.Pun.PhotonNetwork.NetworkingClient = ClientOf(room.Ann);
        }

        [Fact]
        public void WhenTheLastHostLeavesAnnsProgramAsMasterClientClearsTheRoomsLocks()
        {
            room.Record<HostControlBeRequestedToLockTeamNoteEvent>();
            CollabRoom.SignIn("ann");
            UseAnnsPhotonClient();
            // Bob is marked as an enterprise host on Ann's side, so his leaving counts as the last
            // host leaving.
            Users.User bob = VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob");
            (bob.IsHost, bob.UserPaidType) = (true, ESyncPaidType.Enterprise);
            // The device has read the room's (empty) host control data.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("[HostControlDevice][OnGetHostControlStatusDataComplete]")), 600));
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("request : hostcontrol/gethostcontroldata")), 600));

            // Bob, the host, locks the team note; then he leaves.
            room.Bob.SendHostControlLockTeamNoteRoomMessage(true);
            // The lock reaching Ann's side proves it arrived before the clear message.
            Assert.True(room.WaitFor<HostControlBeRequestedToLockTeamNoteEvent>().isLock);
            // A master client's program that cleared the room's data tells the others (sent here by Bob's client): Ann's
            // program drops the lock. Bob locks it again.
            room.Bob.SendHostControlClearRoomDataMessage();
            // The clear-data message alone must drop the lock.
            Assert.False(room.WaitFor<HostControlBeRequestedToLockTeamNoteEvent>().isLock);
            room.Bob.SendHostControlLockTeamNoteRoomMessage(true);
            Assert.True(room.WaitFor<HostControlBeRequestedToLockTeamNoteEvent>().isLock);
            // Bob disconnecting with the lock in place leaves no host in the room.
            room.Bob.DisconnectToServer(true);
            Assert.False(room.WaitFor<HostControlBeRequestedToLockTeamNoteEvent>().isLock);
            // The clear's completion log shows Ann's program, as master client, cleared the room's
            // host control data on the service.
            Assert.Contains(room.App.Log, l => l.Contains("OnClearHostControlStatusDataComplete"));
        }
    }
}

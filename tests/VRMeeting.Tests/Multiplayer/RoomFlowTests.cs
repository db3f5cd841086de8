#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the room states need the avatar managers (see there).
using System;
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    /// <summary>
    /// The room as the program's state machine runs it from the lobby: Ann's client is the started program; Bob's
    /// client is a second multiplayer manager in the process, in the same Photon server stand-in.
    /// </summary>
    public class RoomFlowTests : IDisposable
    {
        private readonly AppRun app;

        public RoomFlowTests()
        {
            app = ConnectionStateTests.StartSignedIn();
            VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
        }

        public void Dispose()
        {
            app.Dispose();
            PhotonServerStandIn.Reset();
        }

        internal static string Room
        {
            get { return "meeting_" + ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation(); }
        }

        // Bob's manager stops hearing the event bus both clients share, so it does not send Ann's changes as his own.
        private static void StopListening(VRMeetingMultiplayerManager bob)
        {
            typeof(VRMeetingMultiplayerManager).GetMethod("StopListeningVRMeetingEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bob, null);
        }

        // Bob's client, signed in as Bob, connected; kept through Ann's scene loads unless keepOnLoad is false; with
        // joinRoom, also in the meeting room (JoinRoom).
        internal static VRMeetingMultiplayerManager ConnectBob(bool keepOnLoad = true, bool joinRoom = false)
        {
            VRMeetingMultiplayerManager bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
            // Bob's client is another program: Ann's program loading the room's scene must not take it away.
            if (keepOnLoad)
            {
                UnityEngine.Object.DontDestroyOnLoad(bob.gameObject);
            }
            VRMeetingDataManager.instance.UsersData.AddUser("bob", "bob", UserStatus.Available, UserRelationship.Myself);
            bob.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_USA_West, "", 5055, false, null));
            Assert.True(UnityHost.RunUntil(() => bob.IsConnected(), 100));
            if (joinRoom)
            {
                bob.JoinRoom(Room);
                Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 100));
            }
            return bob;
        }

        private VRMeetingMultiplayerManager JoinBob()
        {
            // Both clients raise their events on the process's one event bus and the room's devices send through the
            // process's one PUN client (Bob's once his connects): Bob's join must find Ann's own avatar made (else it
            // would be made again as his) and her room's devices made (else their player information goes out as his).
            Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar != null
                && app.Log.Contains("[VRMeetingOnlineRoomState][DelaySendStopTransitionIntent][Enter]"), 600), "room not made");
            VRMeetingMultiplayerManager bob = ConnectBob();
            bob.JoinRoom(Room);
            // Both clients read the process's own user: Ann's program's user again once Bob's client is in.
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
            return bob;
        }

        // Bob is in the room before Ann's program enters it (a client joining after her would, in this one process,
        // be taken for her by her avatar manager: both clients raise their joins on the process's one event bus); he joins
        // with the user data dressBob sets (the process's one user data, which his client sends), then Ann is the user.
        internal static VRMeetingMultiplayerManager BobInTheRoomFirst(Action dressBob = null)
        {
            VRMeetingMultiplayerManager bob = ConnectBob();
            dressBob?.Invoke();
            bob.JoinOrCreateRoom(Room, true, 32, 2);
            Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 100));
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            return bob;
        }

        [Fact]
        public void AnnSeesBobComeAndGo()
        {
            app.EnterMeetingRoom();
            VRMeetingMultiplayerManager bob = JoinBob();
            Func<int> bobsNameCards = () => UnityEngine.Object.FindObjectsOfType<VRMeeting.Menu.NameCardView>()
                .Count(c => c.transform.Find("NameText").GetComponent<TMPro.TextMeshPro>().text == "bob");
            Assert.True(UnityHost.RunUntil(() => bobsNameCards() == 1, 200), "no name card for bob");

            bob.DisconnectToServer(true);
            Assert.True(UnityHost.RunUntil(() => !VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 200), "bob's avatar stays");
            // His name card goes with his avatar.
            UnityHost.Run(2);
            Assert.Equal(0, bobsNameCards());
        }

        [Fact]
        public void AnnLeavesTheRoomComesBackAndLeavesItAgainToTheLobbyLanding()
        {
            for (int visit = 0; visit < 2; visit++)
            {
                // The lobby's meeting list sets the meeting room she goes to (leaving the room clears it).
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
                app.EnterMeetingRoom();
                // Her avatar is made in the room each time (back in it, its lip sync takes the recording the room's speaking detection kept).
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar != null, 600), "visit " + visit + ": no avatar");
                EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.RoomDisconnectionState));
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyLandingState, 2000), "visit " + visit + " stuck in " + app.State);
                Assert.False(VRMeetingMultiplayerManager.instance.IsInRoom());
            }
            // The way back to the lobby fades in a view it never faded out: nothing to fade in.
            Assert.DoesNotContain(app.Log, l => l.Contains("screenFaderCount number is incorrect"));
            Assert.DoesNotContain(app.Log, l => l.Contains("[MicrophoneRecordingManager][StartRecording] recording already started"));
        }

        [Fact]
        public void AnnLeavingTheRoomInAPrivateTalkEndsItSoBackInTheRoomSheSpeaksToTheRoomAndBobCanInviteHerAgain()
        {
            VRMeetingMultiplayerManager bob = BobInTheRoomFirst();
            // Bob's client is another program: it sends as Bob, and Ann's program's events do not make it send.
            StopListening(bob);
            Action<Action> asBob = send =>
            {
                VRMeetingDataManager.instance.UsersData.AddUser("bob", "bob", UserStatus.Available, UserRelationship.Myself);
                send();
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                UnityHost.Run(30);
            };
            Func<NoneVR.ViewerPrivateTalkMenuController> invitation = () => UnityEngine.Object.FindObjectsOfType<NoneVR.ViewerPrivateTalkMenuController>().SingleOrDefault(m => m.Status == PrivateTalk.PrivateTalkStatus.ReceivedInvite);
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
            // Bob invites Ann, she accepts and his program opens their voice group.
            asBob(() => bob.SendPrivateTalkInviteMessage("ann"));
            invitation().GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == "confirmButton").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            asBob(() => bob.SendPrivateTalkEstablishMessage("ann", 5));
            Assert.Equal(5, Photon.Voice.PUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.InterestGroup);

            EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.RoomDisconnectionState));
            Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyLandingState, 2000), "stuck in " + app.State);
            // The users of the room she left are not carried into her next one.
            Assert.Null(VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob"));
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
            Assert.Equal(0, Photon.Voice.PUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.InterestGroup);
            asBob(() => bob.SendPrivateTalkInviteMessage("ann"));
            Assert.NotNull(invitation());
        }

        [Fact]
        public void BobsAvatarInAnnsRoomGlidesTowardThePoseHisClientSendsInsteadOfJumping()
        {
            VRMeetingMultiplayerManager bob = BobInTheRoomFirst();
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
            // Ann's program sends her own head pose to the room: Bob's client gets it where she moves her head.
            Vector3 annsHead = new Vector3(1f, 1.5f, 2f);
            bool annsPoseCame = false;
            bob.RegisterUnreliableMultiplayerMessageProcessor(m =>
            {
                var pose = new MultiplayerSyncPlayerTransformMessage();
                if (m.messageId == 41) pose.UnPackBytesData(m.data);
                annsPoseCame |= pose.playerId == "ann" && pose.headTransformData.position == annsHead;
            });
            VRSystem.instance.HmdManager.CameraHeadObj.transform.position = annsHead;
            Assert.True(UnityHost.RunUntil(() => annsPoseCame, 100), "her pose not sent");
            // Bob's client sends his head at the origin, then 2 m away (as his avatar manager would): it glides there.
            Transform head = VRMeetingAvatarManager.instance.OtherPlayersAvatars["bob"].hmd;
            Vector3 target = new Vector3(2f, 1.6f, 3f);
            Action<Vector3, Quaternion> send = (p, r) => bob.SendMessageUnreliable(new MessageInfo(NetworkTargets.OTHERS, 41,
                new MultiplayerSyncPlayerTransformMessage("bob", new TransformData(), new TransformData(p, r, Vector3.one), null, null).PackDataToBytes()));
            send(Vector3.zero, Quaternion.identity);
            Assert.True(UnityHost.RunUntil(() => head.position.x == 0f, 100), "first pose not shown");
            // ... and turned 90 degrees: it turns there too.
            Quaternion turned = Quaternion.Euler(0f, 90f, 0f);
            send(target, turned);
            Assert.True(UnityHost.RunUntil(() => head.position.x > 0f, 100), "head not moved");
            Assert.True(head.position.x < 1.9f, "jumped " + head.position);
            Assert.True(Quaternion.Angle(head.rotation, turned) > 1f, "turned at once");
            Assert.True(UnityHost.RunUntil(() => Vector3.Distance(head.position, target) < 0.01f && Quaternion.Angle(head.rotation, turned) < 1f, 300), "head never arrived");
        }

        [Fact]
        public void AfterADropAnnRejoinsWithBob()
        {
            app.EnterMeetingRoom();
            // Ann's client is the process's PUN client until Bob's connects.
            LoadBalancingClient annClient = Photon.Pun.PhotonNetwork.NetworkingClient;
            VRMeetingMultiplayerManager bob = JoinBob();
            StopListening(bob);

            PhotonServerStandIn.DropConnection(annClient);
            // She mutes while dropped: Bob's program sees it once she is back.
            VRMeetingVoiceChatManager.instance.MuteLocalPlayer(true);
            Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.Contains("[OnPlayerReJoinedRoom] User still in the room: bob")), 200), "no rejoin");
            UnityHost.Run(5);
            Assert.Contains("[VRMeetingMultiplayerManager][OnOtherPlayerMuteStateChanged] ann: True", app.Log);
            Assert.True(VRMeetingMultiplayerManager.instance.IsInRoom());
            Assert.True(VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"));
            Assert.Null(app.OpenDialog);
            Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
        }

        [Fact]
        public void ARefusedRoomJoinsDesktopDialogConfirmTakesAnnToTheLandingAndASecondTryEntersTheRoom()
        {
            // Her account is in the room on another device: a room of one is full at the server's lobby, a larger one
            // refuses the join.
            foreach (int maxPlayers in new[] { 1, 32 })
            {
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
                VRMeetingMultiplayerManager other = new GameObject("AnnsOtherDevice").AddComponent<VRMeetingMultiplayerManager>();
                UnityEngine.Object.DontDestroyOnLoad(other.gameObject);
                other.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_USA_West, "", 5055, false, null));
                Assert.True(UnityHost.RunUntil(() => other.IsConnected(), 100));
                other.JoinOrCreateRoom(Room, true, maxPlayers, 1);
                Assert.True(UnityHost.RunUntil(() => other.IsInRoom(), 100));
                EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.ServerConnectionState));
                VRMeeting.NoneVR.UICanvas.CommonMessageDlgCanvasController dialog = null;
                Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<VRMeeting.NoneVR.UICanvas.CommonMessageDlgCanvasController>()) != null && dialog.IsDialogDisplaying, 2000), "no dialog in " + app.State);
                Assert.Equal(maxPlayers == 1 ? VRMeetingStateEnum.ServerConnectionState : VRMeetingStateEnum.RoomConnectionState, app.State);

                // (her headset also shows the room's error notice)
                UnityHost.Run(5);
                dialog.confirmBtn.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyLandingState, 600), "stuck in " + app.State);
                // the notice went with it
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<VRMeeting.Menu.CommonConfirmMessageMenuController>(), m => m.gameObject.activeInHierarchy);
                Assert.True(other.IsInRoom());
                other.DisconnectToServer(true);
            }
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
            app.EnterMeetingRoom();
        }

        [Fact]
        public void AWebErrorWhileAnnsRejoinGoesOnIsShownFirstAndTheNetworkTimeoutNoticeComesBackOnItsConfirm()
        {
            app.EnterMeetingRoom();
            // The multiplayer manager's first rejoin try after a drop, then a web request timing out while it goes on.
            EventBus.TriggerEvent(new PlayerStartReJoiningRoomEvent(1, false));
            EventBus.TriggerEvent(new VRMeeting.Events.WebRequest.WebRequestTimeoutErrorEvent());
            UnityHost.Run(2);
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_WebRequestTimeout"), app.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);

            Login.SignInTests.Press(app.OpenDialog, "confirmButton");
            UnityHost.Run(10);
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_Network_Timeout"), app.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void AnnPausingAndResumingInTheRoomGoesThroughTheManagersPauseHandlerAndKeepsHerInTheRoom()
        {
            app.EnterMeetingRoom();
            JoinBob();

            UnityHost.Pause(true);
            // her microphone is not sent while the app is paused
            Assert.False(Photon.Voice.PUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.IsRecording);
            UnityHost.Run(10 * 60);
            UnityHost.Pause(false);
            Assert.Contains("[VRMeetingAppLifeCycleManager] Application pause: True", app.Log);
            Assert.Contains("[VRMeetingAppLifeCycleManager] Application pause: False", app.Log);
            Assert.Contains(app.Log, l => l.StartsWith("[VRMeetingMultiplayerManager][OnApplicationPauseHandler]"));
            UnityHost.Run(5);
            Assert.True(VRMeetingMultiplayerManager.instance.IsInRoom());
            Assert.True(VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"));
            Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
        }

        [Fact]
        public void AGuestPausedLongerThanAMinuteInAnOfficeIsTakenOutOfTheRoomBackToTheLobbyLanding()
        {
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "", creator = "bob", isPersonalOffice = true, maxNumberCanJoin = 4 });
            VRMeetingMultiplayerManager.instance.EnableRoomUserRole = true;
            // Bob, the office's owner, is in his office; Ann comes in as a guest.
            VRMeetingMultiplayerManager bob = ConnectBob();
            bob.JoinOrCreateRoom(Room, true, 4, 2);
            Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 100));
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UserRole.UserRoleDevice>() != null, 200), "no user role device");

            UnityHost.Pause(true);
            UnityHost.Run(61 * 60);
            UnityHost.Pause(false);
            Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.RoomDisconnectionState), 2000), "stuck in " + app.State);
            Assert.Equal(ForceLeaveRoomReason.SuspendTimeout, VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason);
            // The lobby scene is loaded again and she is back in the lobby landing.
            Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.NewLobbyLandingState, 2000), "stuck in " + app.State);
        }

        /// <summary>Ann, signed in, is in her own office as its owner (as the personal office state makes her): her
        /// client makes the room.</summary>
        private static void AnnSignedInAsHerOfficesOwner()
        {
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "", creator = "ann", isPersonalOffice = true, maxNumberCanJoin = 4 });
            VRMeetingMultiplayerManager.instance.EnableRoomUserRole = true;
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "ann", "ann");
            SocialManager.instance.SigninByMailAsync("ann@example.com", "secret1", null);
            VRMeetingMultiplayerManager.instance.CurrentRoomUserRole = RoomUserRole.Owner;
        }

        [Fact]
        public void AnOwnerPausedLongerThanAMinuteInHerOfficeIsAskedAndLeavingTakesHerOut()
        {
            AnnSignedInAsHerOfficesOwner();
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            VRMeetingDataManager.instance.UsersData.Me.IsRoomOwner = true;
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UserRole.UserRoleDevice>() != null, 200), "no user role device");

            try
            {
                Assert.Null(app.OpenDialog);
                UnityHost.Pause(true);
                UnityHost.Run(61 * 60);
                UnityHost.Pause(false);
                // She is asked whether to leave or stay; she leaves.
                Assert.True(UnityHost.RunUntil(() => app.OpenDialog != null, 100), "no suspend dialog");
                Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.RoomDisconnectionState), 2000), "stuck in " + app.State);
                Assert.Equal(ForceLeaveRoomReason.SuspendTimeout, VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason);
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
            }
        }

        [Fact]
        public void AnOwnerBackFromAShortPauseCountsWhoIsInHerOfficeAndAGuestGoneForAMinuteIsNoLongerCounted()
        {
            AnnSignedInAsHerOfficesOwner();
            try
            {
                app.EnterMeetingRoom();
                VRMeetingMultiplayerManager bob = JoinBob();
                LoadBalancingClient bobClient = Photon.Pun.PhotonNetwork.NetworkingClient;
                StopListening(bob);
                VRMeetingDataManager.instance.UsersData.Me.IsRoomOwner = true;
                UnityHost.FrameTime = 0.5f;

                // Back from a short pause, a minute on, she counts who is in her office.
                Assert.False(VRMeetingMultiplayerManager.instance.IsUserAccepted("bob"));
                UnityHost.Pause(true);
                UnityHost.Run(2);
                UnityHost.Pause(false);
                Assert.True(UnityHost.RunUntil(() => VRMeetingMultiplayerManager.instance.IsUserAccepted("bob"), 130), "bob not counted");
                // Bob's program loses its connection and does not come back within a minute.
                PhotonServerStandIn.Reachable = false;
                PhotonServerStandIn.DropConnection(bobClient);
                Assert.True(UnityHost.RunUntil(() => !VRMeetingMultiplayerManager.instance.IsUserAccepted("bob"), 130), "bob still counted");
                Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
            }
            finally
            {
                UnityHost.FrameTime = 1f / 60f;
                SocialManager.instance.AccountSignOut();
            }
        }

        /// <summary>Bob is in his office as its owner (as the personal office state makes him); Ann comes in as a
        /// guest.</summary>
        private VRMeetingMultiplayerManager AnnAGuestInBobsOffice(out LoadBalancingClient bobClient)
        {
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "", creator = "bob", isPersonalOffice = true, maxNumberCanJoin = 4 });
            VRMeetingMultiplayerManager.instance.EnableRoomUserRole = true;
            VRMeetingMultiplayerManager bob = ConnectBob();
            bobClient = Photon.Pun.PhotonNetwork.NetworkingClient;
            bob.EnableRoomUserRole = true;
            bob.CurrentRoomUserRole = RoomUserRole.Owner;
            bob.JoinOrCreateRoom(Room, true, 4, 2);
            Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 100));
            // Bob's client is another program: the local avatar and mute events of Ann's program (the process's one event
            // bus) must not make his client send her user as his player.
            StopListening(bob);
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UserRole.UserRoleDevice>() != null, 200), "no user role device");
            Assert.True(UnityHost.RunUntil(() => VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob")?.IsRoomOwner == true, 200), "bob not the owner");
            return bob;
        }

        [Fact]
        public void AGuestInAnOfficeWhoseOwnerIsGoneForAMinuteIsTakenOutOfTheRoom()
        {
            LoadBalancingClient bobClient;
            AnnAGuestInBobsOffice(out bobClient);

            // Bob's program loses its connection and cannot get it back: a minute on, Ann is taken out of his office.
            PhotonServerStandIn.Reachable = false;
            PhotonServerStandIn.DropConnection(bobClient);
            UnityHost.FrameTime = 0.5f;
            try
            {
                UnityHost.Run(100);
                Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.RoomDisconnectionState), 40), "stuck in " + app.State);
            }
            finally
            {
                UnityHost.FrameTime = 1f / 60f;
            }
            Assert.Equal(ForceLeaveRoomReason.OwnerDisconnectTimeout, VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason);
        }

        [Fact]
        public void AGuestInAnOfficeWhoseOwnerLeavesItIsTakenOutAndBackToTheLobby()
        {
            VRMeetingMultiplayerManager bob = AnnAGuestInBobsOffice(out _);

            // Bob leaves his office (his leave's room disconnection state disconnects him by user logic): he kicks his
            // guests on his way out, and Ann is taken out of it at once.
            bob.DisconnectToServer(true);
            Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.RoomDisconnectionState), 60), "stuck in " + app.State);
            Assert.Equal(ForceLeaveRoomReason.RoomOwnerLeave, VRMeetingMultiplayerManager.instance.LastForceLeaveRoomReason);
            Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.NewLobbyLandingState), 2000), "stuck in " + app.State);
        }

        [Fact]
        public void AnnJoiningLateGetsBobWhoIsAlreadyInTheRoomAsTheHost()
        {
            BobInTheRoomFirst(() => VRMeetingDataManager.instance.UsersData.Me.IsHost = true);

            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
            Assert.True(VRMeetingDataManager.instance.UsersData.GetOnlineUser("bob").IsHost);
            Assert.False(VRMeetingDataManager.instance.UsersData.Me.IsHost);
        }

        [Fact]
        public void AnnGoingToARoomAlreadyAtItsUserLimitGetsTheLimitMessageAndIsDisconnectedOnConfirm()
        {
            VRMeetingMultiplayerManager bob = ConnectBob();
            bob.JoinOrCreateRoom(Room, true, 1, 1);
            Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 100));
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);

            EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.ServerConnectionState));
            NewLobby.NewLobbyCommonDailogController board = null;
            Assert.True(UnityHost.RunUntil(() => (board = UnityEngine.Object.FindObjectOfType<NewLobby.NewLobbyCommonDailogController>()) != null, 2000), "no error menu");
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_Network_DisconnectByServerUserLimit"), board.transform.Find("content/contentText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Login.SignInTests.Press(board, "confirmButton");
            Assert.False(VRMeetingMultiplayerManager.instance.IsConnected());
            Assert.False(app.Reached(VRMeetingStateEnum.LobbyIndoorState));
        }

        /// <summary>Ann goes to the room; its join is refused: the room connection's error message shows, and its confirm disconnects her.</summary>
        private void GoToTheRoomAndConfirmTheRoomConnectionsErrorMessage()
        {
            EventBus.TriggerEvent(new VRMeeting.Events.AppEvents.StateToChangeEvent(VRMeetingStateEnum.ServerConnectionState));
            NewLobby.NewLobbyCommonDailogController board = null;
            Assert.True(UnityHost.RunUntil(() => app.State == VRMeetingStateEnum.RoomConnectionState && (board = UnityEngine.Object.FindObjectOfType<NewLobby.NewLobbyCommonDailogController>()) != null, 2000), "no error menu in " + app.State);
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_Network_Exception"), board.transform.Find("content/contentText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Login.SignInTests.Press(board, "confirmButton");
            Assert.False(VRMeetingMultiplayerManager.instance.IsConnected());
        }

        [Fact]
        public void AGuestGoingToAnOfficeNobodyHasOpenedGetsTheRoomConnectionsErrorMessageAndIsDisconnectedOnConfirm()
        {
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "", creator = "bob", isPersonalOffice = true, maxNumberCanJoin = 4 });

            GoToTheRoomAndConfirmTheRoomConnectionsErrorMessage();
        }

        [Fact]
        public void TheScreenBobPresentsOnIsShownAsHisToAnnJoiningLate()
        {
            BobInTheRoomFirst();
            // Bob's cast made him the second screen's presenter on the web service (as a window's cast saves it).
            string saved = null;
            var presenter = new VRMeeting.Session.UpdateContentRoomPresenterDataScreens { roomId = "meeting", token = "", presenterId = "bob", presenterName = "bob", screenIndex = 1 };
            new VrMeetingWebServiceHelper().SetContentRoomPresenterDataScreensRequest(presenter, d => saved = d.presenterId, e => saved = e, true);
            Assert.True(UnityHost.RunUntil(() => saved != null, 200));

            app.EnterMeetingRoom();
            var screens = VRMeeting.PDSBigScreen.VRMeetingPDSBigScreenManager.instance;
            Assert.True(UnityHost.RunUntil(() => screens.GetBigScreenNumber() == 2 && screens.GetBigScreenObject(1).GetComponentInChildren<TMPro.TextMeshPro>().text == "bob", 600), "screen 2 not restored");
            Assert.Equal("", screens.GetBigScreenObject(0).GetComponentInChildren<TMPro.TextMeshPro>().text ?? "");
        }

        [Fact]
        public void AModelBobSharedInTheRoomIsLoadedForAnnJoiningLate()
        {
            // Bob is in the room; his model device saved his shared model to it (his file is in his cloud storage).
            string token = Guid.NewGuid().ToString("N");
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = token });
            VRMeetingMultiplayerManager bob = ConnectBob();
            bob.JoinOrCreateRoom(Room + token, true, 32, 2);
            Assert.True(UnityHost.RunUntil(() => bob.IsInRoom(), 100));
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            VRMeeting.Start.MeetingServices.Server.AddUserFile("bob", "quad.obj", System.Text.Encoding.ASCII.GetBytes("o Quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n"), token);
            var blob = new VRMeeting.Events.UI.FileOpUiEvents.FileBlobInfoData { blobServiceURL = new VRMeeting.Events.UI.FileOpUiEvents.BlobInfo[0] };
            var state = new VRMeeting3DModelState("bob", "quad.obj", token, "quad.obj", true, blob, new Vector3(0, 1, 2));
            string saved = null;
            new VrMeetingWebServiceHelper().AddContentRoomMultipleModelDataRequest(new VRMeeting.Session.UpdateContentRoomData { token = token, data = state.ToJsonString() }, r => saved = r, e => saved = e);
            Assert.True(UnityHost.RunUntil(() => saved != null, 200));
            Assert.Contains("\"success\":true", saved);

            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => Gizmo3D.ModelControl.modelControls.Count == 1, 600), "no model");
            Assert.Equal("bob", Gizmo3D.ModelControl.modelControls[0].modelControlOwner);
            Assert.DoesNotContain(app.Log, l => l.Contains("code : 404"));
        }

        [Fact]
        public void AnnSigningInOnAnotherDeviceGetsThisOneTheKickedNoticeAndItQuitsOnConfirm()
        {
            // An account id of its own each time: the process's web service keeps which device of an account signed in last.
            SocialManager.instance.AddAccount("ann2@example.com", "secret1", "ann", "ann-" + Guid.NewGuid().ToString("N"));
            SocialManager.instance.SigninByMailAsync("ann2@example.com", "secret1", null);
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = SocialManager.instance.GetAccessToken();
            try
            {
                app.EnterMeetingRoom();
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.EndsWith("callback for request : multiplelogincheck/checkvalidlogin")), 2000), "no login check");

                // Her other device signs in to her account and checks its login at the web service.
                SocialManager.instance.SigninByMailAsync("ann2@example.com", "secret1", null);
                using (var http = new System.Net.Http.HttpClient())
                {
                    var check = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, VRMeeting.Start.MeetingServices.Server.BaseUrl + "multiplelogincheck/checkvalidlogin")
                    {
                        Content = new System.Net.Http.StringContent("{\"version\":\"1.0.0\"}")
                    };
                    check.Headers.Add("AuthKey", SocialManager.instance.GetAccessToken());
                    check.Headers.Add("X-VSYNC-DEVICE-ID", "ann-other-pc");
                    Assert.True(http.Send(check).IsSuccessStatusCode);
                }
                // This device is told at its next check and quits on the notice's confirm.
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.EndsWith("message key: STRING_Business_Menu_Content_KickByOtherDevice.")), 2000), "no notice");
                Assert.True(UnityHost.RunUntil(() => app.OpenDialog != null, 10));
                Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Business_Menu_Content_KickByOtherDevice"), app.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                Assert.True(UnityHost.RunUntil(() => UnityHost.QuitRequested, 200));
            }
            finally
            {
                SocialManager.instance.AccountSignOut();
            }
        }

        [Fact]
        public void EnteringTheOnlineRoomCreatesTheRoomDevicesFromTheDevicePrefabs()
        {
            app.EnterMeetingRoom();
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<NameCard.NameCardDevice>() != null, 200), "no devices");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Clock.ClockDevice>());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Menu.LocalMicDevice>());
        }
    }
}
#endif

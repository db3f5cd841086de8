#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the safe zone device comes in with the room states (see there).
using CommonComponent;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.SafeZone;
using VRMeeting.Multiplayer;
using VRMeeting.SafeZone;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class SafeZoneTests
    {
        /// <summary>Job 4: in a VR room the safe zone device the room state made takes the distance the settings set and
        /// tells the others in the room (Bob's client gets Ann's safe zone).</summary>
        [Fact]
        public void SafeZoneDistanceIsKeptAndSentToTheOthersInTheRoom()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                EnterTheRoom(app);

                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false);
                bob.JoinRoom(Multiplayer.RoomFlowTests.Room);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                UnityHost.Run(20);
                VRMeetingMultiplayerSafeZoneEvent received = null;
                EventBus.StartListeningEvent<VRMeetingMultiplayerSafeZoneEvent>(e => received = e);

                EventBus.TriggerEvent(new EnableSafeZoneEvent());
                EventBus.TriggerEvent(new SetSafeZoneDistanceEvent(1.5f));
                Assert.True(VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.IsSafeZoneEnabled);
                Assert.Equal(1.5f, VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.SafeZoneRadius);
                Assert.True(UnityHost.RunUntil(() => received != null && received.safeZoneRadius == 1.5f, 100), "bob got no safe zone");
                Assert.True(received.enabledSafeZone);
            }
            PhotonServerStandIn.Reset();
        }

        // Ann enters a meeting room from the lobby (a VR room); the room state makes the safe zone device.
        internal static void EnterTheRoom(AppRun app)
        {
            app.SettleInSignIn();
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            JoinTheMeetingRoom(app);
            Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<SafeZoneDevice>() != null, 200), "no safe zone device");
        }

        // The signed-in user joins the meeting room through the lobby (its room data as the login gives it);
        // with bobFirst, Bob's client is in the room before her.
        internal static void JoinTheMeetingRoom(AppRun app, FileRoomData room = null, bool bobFirst = false)
        {
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", MultiplayerServer.OfficialServer);
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(room ?? new FileRoomData { area = "us01", token = "" });
            if (bobFirst)
            {
                Multiplayer.RoomFlowTests.BobInTheRoomFirst();
            }
            VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
            app.EnterMeetingRoom();
        }

        /// <summary>Job 4: in a VR room Bob's safe zone, once his client tells it, shows at his radius and at the
        /// height set for the zones; it hides when he turns it off.</summary>
        [Fact]
        public void BobsSafeZoneShowsAtHisRadiusAndHidesWhenHeTurnsItOff()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                EnterTheRoom(app);

                // Bob's client joins; both clients read the process's own user, Bob's while his client sends.
                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false);
                bob.JoinRoom(Multiplayer.RoomFlowTests.Room);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
                UnityHost.Run(5);
                VRMeetingDataManager.instance.UsersData.AddUser("bob", "bob", UserStatus.Available, UserRelationship.Myself);
                bob.SendSafeZoneMessage(true, 1.2f);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);

                // Bob's zone (among the zones of the users in the room) at his radius.
                GameObject zone = null;
                Assert.True(UnityHost.RunUntil(() => (zone = System.Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name == "safeZoneObjectVrModePrefab(Clone)"
                    && t.gameObject.activeSelf && Mathf.Abs(t.localScale.x - 1.2f) < 0.001f)?.gameObject) != null, 200), "bob's zone not shown");
                // The zones are drawn at the height set for them.
                EventBus.TriggerEvent(new SetSafeZoneHeightEvent(0.5f));
                Assert.True(UnityHost.RunUntil(() => Mathf.Abs(zone.transform.localScale.y - 0.5f) < 0.001f, 100), "zone height not set");

                VRMeetingDataManager.instance.UsersData.AddUser("bob", "bob", UserStatus.Available, UserRelationship.Myself);
                bob.SendSafeZoneMessage(false, 1.2f);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                Assert.True(UnityHost.RunUntil(() => !zone.activeSelf, 200), "bob's zone stays");
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Ann leaving a table seat gets the safe zone's "turned on" dialog; the room information she asks for
        /// meanwhile waits behind it and, after Got it, shows and closes on its OK.</summary>
        [Fact]
        public void TheRoomInformationAskedForWhileTheSafeZoneDialogShowsComesAfterItAndCloses()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                EnterTheRoom(app);
                EventBus.TriggerEvent(new EnableSafeZoneEvent());
                // The table seats her (she keeps the safe zone off) and lets her go.
                EventBus.TriggerEvent(new VRMeeting.Events.TableEvents.RequestTeleportEnterSeatEvent("ann", 0, Vector3.forward));
                UnityHost.Run(2);
                Login.SignInTests.Press(app.OpenDialog, "confirmButton");
                EventBus.TriggerEvent(new VRMeeting.Events.TableEvents.RequestTeleportExitSeatEvent("ann", 0));
                UnityHost.Run(2);
                // She is the host: her room information has the host code button too.
                VRMeetingDataManager.instance.UsersData.Me.IsHost = true;
                EventBus.TriggerEvent(new VRMeeting.Events.SyncMenu.PDSOpenSyncMenuEvent(Hand.RIGHT));
                UnityHost.Run(30);
                Object.FindObjectOfType<VRMeeting.SyncMenu.CentralFunction.PDSRoomInfoFunction>().transform.Find("collider").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                UnityHost.Run(2);

                VRMeeting.Menu.CommonConfirmMessageMenuController safeZoneDialog = app.OpenDialog;
                Login.SignInTests.Press(safeZoneDialog, "confirmButton");
                UnityHost.Run(2);
                VRMeeting.Menu.CommonConfirmMessageMenuController roomInfo = app.OpenDialog;
                Assert.NotSame(safeZoneDialog, roomInfo);
                Login.SignInTests.Press(roomInfo, "confirmButton");
                UnityHost.Run(2);
                Assert.False(roomInfo.gameObject.activeSelf);
            }
            PhotonServerStandIn.Reset();
        }
    }
}
#endif

using System;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.TableEvents;
using VRMeeting.Menu;
using VRMeeting.Table;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class TableTests : IDisposable
    {
        private readonly CollabRoom room = new CollabRoom();

        public void Dispose()
        {
            room.Dispose();
        }

        // As VRMeetingOnlineRoomState.CreateTableDevice does when the room is entered.
        private static GameObject EnterRoomWithTableDevice()
        {
            return UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.tableDevice);
        }

        [Fact]
        public void AnnSharesATableTakesASeatIsLockedToItAndReleasesItBobEnteringLaterSeesTheTable()
        {
            CollabRoom.SignIn("ann");
            GameObject device = EnterRoomWithTableDevice();
            room.Record<ShareTableEvent>();
            room.Record<RemoteOccupySeatEvent>();
            room.Record<LockToSeatEvent>();
            room.Record<RemoteReleaseSeatEvent>();
            room.Record<RemoteShareTableEvent>();

            // Opening the table menu previews a table, its Large button a large one; its share button shares it with the room.
            PrototypeTableMenuController menu = device.GetComponentInChildren<PrototypeTableMenuController>(true);
            menu.Open(null);
            Assert.True(TableDevice.IsTableExisting);
            Login.SignInTests.Press(menu, "PrototypeTableMenuView/largeBtn");
            Login.SignInTests.Press(menu, "PrototypeTableMenuView/shareTableBtn");
            Assert.Equal("ann", room.WaitFor<ShareTableEvent>().ownerId);
            Assert.True(TableDevice.IsTableSharing);

            // Ann teleports onto the third seat: it is hers, and Bob's client is told.
            Vector3 facing = TableDevice.CurrentTable.Seats[2].transform.forward;
            EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent("ann", 2, facing));
            Assert.Equal(2, room.WaitFor<RemoteOccupySeatEvent>().seatIndex);
            Assert.Equal("ann", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);
            // Bob teleporting onto her seat does not take it.
            EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent("bob", 2, facing));
            Assert.Equal("ann", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);

            // The host locks her to it: where the seat is.
            EventBus.TriggerEvent(new RequestLockToSeatEvent("ann", 2));
            Assert.Equal(TableDevice.CurrentTable.Seats[2].transform.position, room.WaitFor<LockToSeatEvent>().seatPosition);

            EventBus.TriggerEvent(new RequestTeleportExitSeatEvent("ann", 2));
            Assert.Equal("", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);
            Assert.Equal("ann", room.WaitFor<RemoteReleaseSeatEvent>().requestUserId);

            // Ann leaves the room; Bob's program enters and gets the room's shared table from the web service.
            UnityEngine.Object.Destroy(device);
            UnityHost.Run(1);
            CollabRoom.SignIn("bob");
            EnterRoomWithTableDevice();
            Assert.Equal(TableSize.Large, room.WaitFor<RemoteShareTableEvent>().tableSize);
            Assert.True(TableDevice.IsTableSharing);
        }

#if AVATAR_ROOM
        // Built with VRMeeting.Start/AvatarServices.cs: the teleporter's states come in with the avatar room classes.
        /// <summary>Ann aims the teleport arc at a seat of the shared table and lets go: she lands on it and it is hers;
        /// teleporting onto the floor elsewhere releases it.</summary>
        [Fact]
        public void AnnTeleportingOntoASeatTakesItAndTeleportingAwayReleasesIt()
        {
            CollabRoom.SignIn("ann");
            EnterRoomAndShareATableOnTheFloor();
            room.Record<RemoteOccupySeatEvent>();
            room.Record<RemoteReleaseSeatEvent>();

            // No seat is lit before the arc aims at it.
            Assert.All(TableDevice.CurrentTable.Seats, s => Assert.False(s.transform.Find("hoverHighlight").gameObject.activeSelf));
            Vector3 seat = TableDevice.CurrentTable.Seats[2].transform.position;
            TeleportDownOnto(seat);
            Assert.Equal(2, room.WaitFor<RemoteOccupySeatEvent>().seatIndex);
            Assert.Equal("ann", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);
            Assert.Equal(seat.z, VRSystem.instance.HmdManager.CameraHeadObj.transform.position.z, 2);

            TeleportDownOnto(seat + new Vector3(3f, 0f, 3f));
            Assert.Equal("ann", room.WaitFor<RemoteReleaseSeatEvent>().requestUserId);
            Assert.Equal("", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);
        }

        /// <summary>Ann, her safe zone on, teleports onto Bob's seat and then onto the floor: her safe zone is on.</summary>
        [Fact]
        public void AnnTeleportingOntoBobsSeatAndAwayKeepsHerSafeZoneOn()
        {
            CollabRoom.SignIn("ann");
            // As VRMeetingOnlineRoomState.CreateSafeZoneDevice does.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.safeZoneDevicePrefab);
            EnterRoomAndShareATableOnTheFloor();
            EventBus.TriggerEvent(new VRMeeting.Events.SafeZone.EnableSafeZoneEvent());
            EventBus.TriggerEvent(new RemoteOccupySeatEvent("bob", 2));

            Vector3 seat = TableDevice.CurrentTable.Seats[2].transform.position;
            TeleportDownOnto(seat);
            TeleportDownOnto(seat + new Vector3(3f, 0f, 3f));
            Assert.True(VRMeeting.SafeZone.SafeZoneDevice.SelfEnableSafeZone);
        }

        /// <summary>Bob, the host, locks Ann's teleport and locks her to the third seat of the shared table (as his lock to
        /// seat for everyone gives free seats): she is put on it and takes it, and her teleport arc no longer moves her
        /// until he unlocks her teleport.</summary>
        [Fact]
        public void TheHostsLockToASeatPutsAnnOnItAndHoldsHerThereUntilHeUnlocks()
        {
            CollabRoom.SignIn("ann");
            // As VRMeetingOnlineRoomState.CreateHostControlDevice does.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            EnterRoomAndShareATableOnTheFloor();
            room.Record<RemoteOccupySeatEvent>();
            // The device has read the room's host control data and Ann's own locks (none yet).
            Func<string, int> count = line => room.App.Log.Count(l => l.Contains(line));
            Assert.True(UnityHost.RunUntil(() => count("OnGetHostControlStatusDataComplete] hostControlStatus") > 0
                && count("IndividualUserLockStatusRequest][Enter]") == count("IndividualUserLockStatusRequestComplete][Leave]"), 600));

            room.Bob.SendHostControlLockTeleportSingleUserMessage("ann", true);
            room.Bob.SendHostControlLockToSpecificSeatSingleUserMessage("ann", 0, 2);
            Vector3 seat = TableDevice.CurrentTable.Seats[2].transform.position;
            Assert.Equal(2, room.WaitFor<RemoteOccupySeatEvent>().seatIndex);
            Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            Func<float> offTheSeat = () => Vector3.ProjectOnPlane(head.position - seat, Vector3.up).magnitude;
            Assert.True(offTheSeat() < 0.01f, "not on the seat");
            TeleportDownOnto(seat + new Vector3(3f, 0f, 3f));
            Assert.True(offTheSeat() < 0.01f, "teleported although locked");
            Assert.Equal("ann", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);

            room.Bob.SendHostControlLockTeleportSingleUserMessage("ann", false);
            UnityHost.Run(5);
            TeleportDownOnto(seat + new Vector3(3f, 0f, 3f));
            Assert.True(offTheSeat() > 4f, "no teleport after the unlock");
        }

        // Ann enters the room, shares a small table and stands on the room's floor with her teleporter.
        private void EnterRoomAndShareATableOnTheFloor()
        {
            EnterRoomWithTableDevice();
            EventBus.TriggerEvent(new RequestShareTableEvent(TableShape.Universal, TableSize.Small, "ann"));
            Assert.True(UnityHost.RunUntil(() => TableDevice.IsTableSharing, 300));
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<VRMeeting.Teleport.Teleporter>() != null, 2000), "no teleporter");
            Viewer.TeleportTests.TheRoomsFloor();
        }

        // The right hand held above the spot, pointed down; the touchpad (middle mouse) pressed, then let go.
        private static void TeleportDownOnto(Vector3 spot)
        {
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            hand.position = spot + Vector3.up * 1.5f;
            hand.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
            Input.SetMouseButton(2, true);
            UnityHost.Run(3);
            Input.SetMouseButton(2, false);
            UnityHost.Run(2);
        }
#endif

        [Fact]
        public void AnnClosingHerSharedTableTakesItOffTheServiceAndHerMenuPreviewsANewOne()
        {
            CollabRoom.SignIn("ann");
            PrototypeTableMenuController menu = EnterRoomWithTableDevice().GetComponentInChildren<PrototypeTableMenuController>(true);
            menu.Open(null);
            Login.SignInTests.Press(menu, "PrototypeTableMenuView/shareTableBtn");
            Assert.True(UnityHost.RunUntil(() => TableDevice.IsTableSharing, 300));

            Login.SignInTests.Press(menu, "PrototypeTableMenuView/closeTableBtn");
            Assert.True(TableDevice.IsTableExisting && !TableDevice.IsTableSharing);
            // What a later comer gets from the web service: no table.
            TableData[] tables = null;
            new VrMeetingWebServiceHelper().GetTablesDataRequest(new GetMeetingTablesInputModel { token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token }, (t, c) => tables = t);
            Assert.True(UnityHost.RunUntil(() => tables != null, 300));
            Assert.Empty(tables);
        }

        [Fact]
        public void AnnLeavingTheRoomOnASeatFreesItForWhoeverEntersAfter()
        {
            CollabRoom.SignIn("ann");
            GameObject device = EnterRoomWithTableDevice();
            room.Record<RemoteShareTableEvent>();
            EventBus.TriggerEvent(new RequestShareTableEvent(TableShape.Universal, TableSize.Small, "ann"));
            Assert.True(UnityHost.RunUntil(() => TableDevice.IsTableSharing, 300));
            EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent("ann", 2, Vector3.forward));
            Assert.True(UnityHost.RunUntil(() => TableDevice.CurrentTableData.seatsList[2].occupiedUserId == "ann", 300));

            // Ann leaves the room on her seat; Bob's program enters and finds it free.
            UnityEngine.Object.Destroy(device);
            UnityHost.Run(30);
            CollabRoom.SignIn("bob");
            EnterRoomWithTableDevice();
            room.WaitFor<RemoteShareTableEvent>();
            Assert.Equal("", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);
        }

        [Fact]
        public void AnnTeleportingOntoASeatTheServiceGaveBobAMomentBeforeDoesNotTakeIt()
        {
            CollabRoom.SignIn("ann");
            EnterRoomWithTableDevice();
            EventBus.TriggerEvent(new RequestShareTableEvent(TableShape.Universal, TableSize.Small, "ann"));
            Assert.True(UnityHost.RunUntil(() => TableDevice.IsTableSharing, 300));
            // Bob's program took the third seat at the service; his message has not reached Ann's yet.
            string bobs = null;
            new VrMeetingWebServiceHelper().EnterSeatOfTableRequest(new MeetingTableInputModel
            {
                token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token, userId = "bob", seatIndex = 2
            }, r => bobs = r);
            Assert.True(UnityHost.RunUntil(() => bobs == "OK", 300));
            room.Record<RemoteOccupySeatEvent>();

            // Ann teleports onto it: the service refuses her, so she does not hold it and Bob's client is not told she does.
            EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent("ann", 2, Vector3.forward));
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.EndsWith("error callback for request : meetingtable/enterseatoftable")), 300));
            UnityHost.Run(5);
            Assert.Equal("", TableDevice.CurrentTableData.seatsList[2].occupiedUserId);
            Assert.DoesNotContain(room.Events, e => e is RemoteOccupySeatEvent);
        }
    }
}

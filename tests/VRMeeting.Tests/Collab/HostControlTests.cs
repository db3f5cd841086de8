using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer.HostControl;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class HostControlTests : IDisposable
    {
        private readonly CollabRoom room = new CollabRoom();

        public HostControlTests()
        {
            // As VRMeetingOnlineRoomState.CreateHostControlDevice does when the room is entered.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            room.Record<PDSHostControlCheckHostCodeResultEvent>();
            room.Record<HostControlBeRequestedToMuteEvent>();
        }

        public void Dispose()
        {
            room.Dispose();
        }

        [Fact]
        public void AWrongHostCodeIsRefusedTheRightOneMakesAnnCoHostAndHerMuteReachesBob()
        {
            CollabRoom.SignIn("ann");
            EventBus.TriggerEvent(new PDSHostControlCheckHostCodeEvent("host-8"));
            Assert.False(room.WaitFor<PDSHostControlCheckHostCodeResultEvent>().isValid);
            EventBus.TriggerEvent(new PDSHostControlCheckHostCodeEvent("host-7"));
            Assert.True(room.WaitFor<PDSHostControlCheckHostCodeResultEvent>().isValid);

            // The host code dialog's confirm button: Ann becomes co-host with the code.
            EventBus.TriggerEvent(new VRMeetingMultiplayerHostControlBeAssignedCoHostEvent("ann", "host-7"));
            Assert.True(VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost);

            // The message reaches Bob's client within the send: from then on this process is Bob's side.
            CollabRoom.SignIn("bob");
            EventBus.TriggerEvent(new HostControlUiTriggerMuteSingleUsersEvent("bob", true));
            Assert.True(room.WaitFor<HostControlBeRequestedToMuteEvent>().isMute);

            // The lock is kept by the web service, so Bob is still muted when he comes back.
            string answer = null;
            new VrMeetingWebServiceHelper().GetHostControlIndividualUserLockStatus(
                new GetHostControleIndividualInputModel { token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token, slaveUserIds = new string[0] },
                d => answer = d, e => answer = e);
            Assert.True(UnityHost.RunUntil(() => answer != null, 600));
            Assert.True(JsonUtility.FromJson<HostControlAllIndUserStatusData>(answer).GetStatusDataByUserId("bob").mute);
        }

        [Fact]
        public void MuteAllIsKeptAsTheRoomsSettingSoAGuestEnteringLaterIsMuted()
        {
            CollabRoom.SignIn("ann");
            EventBus.TriggerEvent(new VRMeetingMultiplayerHostControlBeAssignedCoHostEvent("ann", "host-7"));
            EventBus.TriggerEvent(new HostControlUiTriggerMuteAllUsersEvent(true));
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("OnSetHostControlStatusDataRoomMuteComplete")), 600));

            // Bob's program enters the room with the guest code and makes its host control device.
            CollabRoom.SignIn("bob");
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("510001", "guest-7", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);
            room.Events.Clear();
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            Assert.True(room.WaitFor<HostControlBeRequestedToMuteEvent>().isMute);
        }
    }
}

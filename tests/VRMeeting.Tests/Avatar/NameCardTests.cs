#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the room states need the avatar managers (see there).
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using VRMeeting.Events.LocalMic;
using VRMeeting.Menu;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class NameCardTests
    {
        [Fact]
        public void BobsAvatarInAnnsRoomCarriesANameCardWithHisNameHeadsetHostMuteAndAwayState()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new string[0], "Vive"))
            {
                // Ann is in the room, as the room states take her there from the lobby.
                Viewer.SafeZoneTests.EnterTheRoom(app);
                // The microphone is muted before Bob comes (one microphone in this process): Bob joins muted.
                EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteRequester.Self));

                // Bob's client (a Vive headset) joins the room.
                var bob = Multiplayer.RoomFlowTests.ConnectBob();
                // As Bob's start records his headset (--headset Vive).
                VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice = VRHeadSetDevice.Vive;
                // Bob hosts the meeting (as his host control device records it).
                VRMeetingDataManager.instance.UsersData.SetMyIsHost(true);
                bob.JoinRoom(Multiplayer.RoomFlowTests.Room);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);

                NameCardView card = null;
                Assert.True(UnityHost.RunUntil(() => (card = Object.FindObjectsOfType<NameCardView>()
                    .FirstOrDefault(c => c.transform.Find("NameText").GetComponent<TextMeshPro>().text == "bob")) != null, 600), "no name card for bob");
                Assert.True(card.transform.Find("ViveIcon").gameObject.activeSelf);
                Assert.False(card.transform.Find("PurePcIcon").gameObject.activeSelf);
                Assert.True(card.transform.Find("HostIcon").gameObject.activeSelf);

                // Bob came muted: his card shows it from the start.
                Assert.True(card.transform.Find("MuteIcon").gameObject.activeSelf, "no mute icon for bob who came muted");
                // Bob unmutes, then mutes his microphone (his client is the one whose user is "me" then): his card follows.
                VRMeetingDataManager.instance.UsersData.AddUser("bob", "bob", UserStatus.Available, UserRelationship.Myself);
                EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteRequester.Self));
                Assert.True(UnityHost.RunUntil(() => !card.transform.Find("MuteIcon").gameObject.activeSelf, 300), "still a mute icon");
                EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteRequester.Self));
                Assert.True(UnityHost.RunUntil(() => card.transform.Find("MuteIcon").gameObject.activeSelf, 300), "no mute icon");
                Assert.NotEqual(Vector3.zero, card.transform.Find("MuteIcon").localScale);

                // Bob is no longer the host: his player info changes, his card loses the host icon.
                VRMeetingDataManager.instance.UsersData.SetMyIsHost(false);
                EventBus.TriggerEvent(new VRMeeting.Events.AvatarEvents.SyncLocalAvatarInfoToNetworkEvent());
                Assert.True(UnityHost.RunUntil(() => !card.transform.Find("HostIcon").gameObject.activeSelf, 300), "still a host icon");

                // Bob steps away: his card shows him away.
                EventBus.TriggerEvent(new VRMeeting.Events.BRB.OnLocalBRBModeChangedEvent(true));
                Assert.True(UnityHost.RunUntil(() => card.transform.Find("BrbStateView").gameObject.activeSelf, 300), "not shown away");
            }
            PhotonServerStandIn.Reset();
        }
    }
}
#endif

using System;
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class LobbyMeetingListTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();
        private readonly List<NewLobbyLandingBtnType> buttons = new List<NewLobbyLandingBtnType>();

        public LobbyMeetingListTests()
        {
            EventBus.StartListeningEvent<NewLobbyBtnClickedEvent>(OnButton);
        }

        public void Dispose()
        {
            EventBus.StopListeningEvent<NewLobbyBtnClickedEvent>(OnButton);
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        private void OnButton(NewLobbyBtnClickedEvent e)
        {
            buttons.Add(e.btnType);
        }

        [Fact]
        public void TodaysMeetingIsListedAndItsButtonJoinsTheRoomAndStartsTheMeeting()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            world.Server.AddRoom("555001", "h-5", "p-5", "bob-2", now - 60, now + 600, "Design review");

            // As the lobby landing state does (it waits on the avatar manager, still left out): the landing menu, then its first page.
            GameObject landing = UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.NewLobbyMenuPrefabsCategory.landingPrefab);
            EventBus.TriggerEvent(new NewLobbyInitialUIEvent());
            MeetingsController meeting = null;
            Assert.True(UnityHost.RunUntil(() => (meeting = landing.GetComponentInChildren<MeetingsController>()) != null, 1800));
            Assert.Contains(meeting.GetComponentsInChildren<TextMeshProUGUI>(true), t => t.text == "Design review");

            // The meeting is on now: the user presses it.
            meeting.GetComponentInChildren<InteractButton>(true).OnPressDown(Hand.RIGHT, null);
            Assert.True(UnityHost.RunUntil(() => buttons.Contains(NewLobbyLandingBtnType.StartMeetingBtn), 1800));
            Assert.Equal("555001", VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            Assert.Equal("p-5", VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode);
            Assert.False(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isHost);
        }
    }
}

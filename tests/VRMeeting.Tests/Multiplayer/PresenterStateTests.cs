using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Multiplayer;
using VRMeeting.Session;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    public class PresenterStateTests
    {
        [Fact]
        public void ABigScreensPresenterIsKeptByTheWebServiceRefusedToAnotherAndRestored()
        {
            using (var app = new AppRun(new string[0]))
            {
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "room1", token = "tok1" });
                VRMeetingMultiplayerManager manager = VRMeetingMultiplayerManager.instance;
                var saved = new List<object>();
                string refused = null;
                manager.SaveCurrentPresenterStateToScreenIndex(0, "ann", "Ann", true, index => saved.Add(index));
                Assert.True(UnityHost.RunUntil(() => saved.Count == 1, 2000), "not saved");
                manager.SaveCurrentPresenterStateToScreenIndex(0, "bob", "Bob", true, index => saved.Add(index), error => refused = error);
                Assert.True(UnityHost.RunUntil(() => refused != null, 2000), "not refused");

                // A client coming in later reads the screens' presenters back.
                var screens = new List<PrenseterAndWebViewOwnerData>();
                Callback<SetBigScreenPresenterEvent> onScreen = e => screens.Add(e.data);
                EventBus.StartListeningEvent(onScreen);
                manager.GetCurrentPresenterStateScreens(0);
                Assert.True(UnityHost.RunUntil(() => screens.Count > 0, 2000), "no screens");
                EventBus.StopListeningEvent(onScreen);
                Assert.Equal(("ann", 1), (screens.Find(s => s.screenIndex == 0).presenterId, saved.Count));
            }
        }
    }
}

/*
 * Tests how VRMeetingMultiplayerManager saves room state to the web service and reads it back as a
 * later comer would, inside a started AppRun with file room data set. Each step starts a request
 * and then waits up to 2000 frames for a callback, an EventBus event, or a result line in the app
 * log. Listeners are registered before a read and removed after it, and what they collected is
 * compared at the end. The cases are big screen presenters per index, movie and PPT slide state, a
 * cleaned presentation, and the room's presenter with its web view owner.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.WebView;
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
                // The room id and token are set before any request, so every save and read below
                // works on the same room.
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "room1", token = "tok1" });
                VRMeetingMultiplayerManager manager = VRMeetingMultiplayerManager.instance;
                var saved = new List<object>();
                string refused = null;
                // Ann is saved as screen 0's presenter, and only the success callback adds to
                // saved.
                manager.SaveCurrentPresenterStateToScreenIndex(0, "ann", "Ann", true, index => saved.Add(index));
                Assert.True(UnityHost.RunUntil(() => saved.Count == 1, 2000), "not saved");
                // Bob tries the same screen index while Ann holds it, so only his error callback
                // may run.
                manager.SaveCurrentPresenterStateToScreenIndex(0, "bob", "Bob", true, index => saved.Add(index), error => refused = error);
                Assert.True(UnityHost.RunUntil(() => refused != null, 2000), "not refused");

                // A client coming in later reads the screens' presenters back.
                var screens = new List<PrenseterAndWebViewOwnerData>();
                Callback<SetBigScreenPresenterEvent> onScreen = e => screens.Add(e.data);
                // The listener is registered before the read, so no answer is missed.
                EventBus.StartListeningEvent(onScreen);
                manager.GetCurrentPresenterStateScreens(0);
                Assert.True(UnityHost.RunUntil(() => screens.Count > 0, 2000), "no screens");
                EventBus.StopListeningEvent(onScreen);
                // Screen 0 still holds ann, and a count of 1 proves Bob's save never reached its
                // success callback.
                Assert.Equal(("ann", 1), (screens.Find(s => s.screenIndex == 0).presenterId, saved.Count));
            }
        }

        [Fact]
        public void ShowingAPptSlideKeepsThePresentationForLaterComersAndCleansTheRoomsMovieAndPicture()
        {
            using (var app = new AppRun(new string[0]))
            {
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "room1", token = "tok1" });
                VRMeetingMultiplayerManager manager = VRMeetingMultiplayerManager.instance;
                var restored = new List<object>();
                // Both event types go into one list, so their order is kept.
                Callback<VRMeetingMultiplayerPlayMovieFileEvent> onMovie = e => restored.Add(e);
                Callback<VRMeetingMultiplayerPlayPptSlideRtspEvent> onSlide = e => restored.Add(e);
                EventBus.StartListeningEvent(onMovie);
                EventBus.StartListeningEvent(onSlide);
                manager.SaveCurrentMovieFileRtspState("talk.mp4", "videos", "rtsp://127.0.0.1/talk");
                // The save's success is seen only through its result line in the log.
                Assert.True(UnityHost.RunUntil(() => app.Log.Exists(l => l.StartsWith("[VRMeetingMultiplayerManager][OnSaveCurrentMovieFileStateResult] success: True")), 2000));
                manager.GetCurrentMovieState();
                // Reading the movie state back must raise exactly one play movie event.
                Assert.True(UnityHost.RunUntil(() => restored.Count == 1, 2000), "movie not kept");

                // The slide causes three saves: the movie state again (its second success line),
                // the presentation, and the picture state with empty data.
                manager.SendPlayPptSlideRtspMessage("deck.pptx", "docs", "rtsp://127.0.0.1/deck");
                Assert.True(UnityHost.RunUntil(() => app.Log.FindAll(l => l.StartsWith("[VRMeetingMultiplayerManager][OnSaveCurrentMovieFileStateResult] success: True")).Count == 2 && app.Log.Exists(l => l.StartsWith("[VRMeetingMultiplayerManager][OnSaveCurrentPresentationStateResult] success: True"))
                    && app.Log.Contains("[VRMeetingMultiplayerManager][OnSaveCurrentPicStateResult] success: True, Data: , reason: "), 2000), "not saved");
                manager.GetCurrentPresentationStateRtsp();
                manager.GetCurrentMovieState();
                // The wait needs the second movie read's result and at least one event after the
                // first movie event.
                Assert.True(UnityHost.RunUntil(() => app.Log.FindAll(l => l.StartsWith("[VRMeetingMultiplayerManager][OnGetCurrentMovieStateResult]")).Count == 2 && restored.Count > 1, 2000), "not restored");
                EventBus.StopListeningEvent(onMovie);
                EventBus.StopListeningEvent(onSlide);
                // Past the first movie event, exactly one event may follow and it must be the
                // slide, so the movie read after the slide raised no play movie event.
                var slide = Assert.IsType<VRMeetingMultiplayerPlayPptSlideRtspEvent>(Assert.Single(restored.GetRange(1, restored.Count - 1)));
                Assert.Equal(("deck.pptx", "rtsp://127.0.0.1/deck"), (slide.fileId, slide.rtspUrl));
            }
        }

        [Fact]
        public void ACleanedPresentationClosesTheSlidesForLaterComers()
        {
            using (var app = new AppRun(new string[0]))
            {
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "room1", token = "tok1" });
                VRMeetingMultiplayerManager manager = VRMeetingMultiplayerManager.instance;
                // Cleaning logs the same success line as saving, so a count of 2 means both the
                // save and the clean succeeded.
                Func<int> saves = () => app.Log.FindAll(l => l.StartsWith("[VRMeetingMultiplayerManager][OnSaveCurrentPresentationStateResult] success: True")).Count;
                manager.SaveCurrentPresentationRtspState("deck.pptx", "docs", "rtsp://127.0.0.1/deck");
                Assert.True(UnityHost.RunUntil(() => saves() == 1, 2000), "not saved");
                manager.CleanCurrentPresentationState();
                Assert.True(UnityHost.RunUntil(() => saves() == 2, 2000), "not cleaned");

                var restored = new List<object>();
                Callback<VRMeetingMultiplayerPlayPptSlideRtspEvent> onSlide = e => restored.Add(e);
                Callback<VRMeetingMultiplayerClosePptEvent> onClose = e => restored.Add(e);
                EventBus.StartListeningEvent(onSlide);
                EventBus.StartListeningEvent(onClose);
                manager.GetCurrentPresentationStateRtsp();
                Assert.True(UnityHost.RunUntil(() => restored.Count > 0, 2000), "nothing read back");
                EventBus.StopListeningEvent(onSlide);
                EventBus.StopListeningEvent(onClose);
                // Single requires one close event and no slide event.
                Assert.IsType<VRMeetingMultiplayerClosePptEvent>(Assert.Single(restored));
            }
        }

        [Fact]
        public void TheRoomsPresenterAndWebViewOwnerAreReadBackByLaterComersUntilTheOwnerIsCleaned()
        {
            using (var app = new AppRun(new string[0]))
            {
                VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { roomId = "room2", token = "tok2" });
                VRMeetingMultiplayerManager manager = VRMeetingMultiplayerManager.instance;
                var seen = new List<string>();
                Callback<SaveWebViewPresenterStateEvent> onSaved = e => seen.Add(e.webviewOwnerId);
                Callback<ClearWebViewPresenterStateEvent> onCleared = e => seen.Add("cleared");
                Callback<SetBigScreenPresenterEvent> onRead = e => seen.Add(e.data.presenterId + "/" + e.data.webViewOwnerId);
                EventBus.StartListeningEvent(onSaved);
                EventBus.StartListeningEvent(onCleared);
                EventBus.StartListeningEvent(onRead);
                bool presenterSaved = false;
                // The presenter is saved and confirmed before the web view steps run.
                manager.SaveCurrentPresenterState("ann", "Ann", false, () => presenterSaved = true);
                Assert.True(UnityHost.RunUntil(() => presenterSaved, 2000), "presenter not saved");
                // The steps run strictly one after another, each waiting for seen to grow, so
                // events are recorded in the order of the requests.
                Action[] steps = { () => manager.SaveCurrentWebViewPresenterState("bob", "Bob"), () => manager.GetCurrentPresenterState(),
                    () => manager.CleanCurrentWebViewPresenterState(), () => manager.GetCurrentPresenterState() };
                foreach (Action step in steps)
                {
                    int count = seen.Count;
                    step();
                    Assert.True(UnityHost.RunUntil(() => seen.Count > count, 2000), "no answer");
                }
                EventBus.StopListeningEvent(onSaved);
                EventBus.StopListeningEvent(onCleared);
                EventBus.StopListeningEvent(onRead);
                // The read after cleaning gives "ann/" with an empty owner: cleaning the web view
                // owner keeps the presenter.
                Assert.Equal(new[] { "bob", "ann/bob", "cleared", "ann/" }, seen);
            }
        }
    }
}

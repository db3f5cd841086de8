/*
 * Drives Ann's movie window through publishing, play, seek, volume, mute and pause, and checks
 * each change both on her player and in the window data the web service returns. Further tests
 * cover a scale sent alongside a play, Bob's playing movie opening in Ann's program, and a
 * co-owner's play. Each test serves a one-segment 75 s HLS playlist from a loopback server, opens
 * the window in a WindowsRoom and waits on the room's recorded multiplayer events. Every change is
 * followed by Reached, which waits for the window's publish message, lets its second copy pass and
 * clears the events, so the next wait needs a new message.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using CommonComponent;
using HTCMoviePlayer;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann publishes a movie window (publishing pauses it), plays it, drags its time bar to 0:30, sets the volume, mutes and pauses it: each change reaches Bob as a published
    /// window message, and the window's data Bob's device then fetches from the web service holds the state and time.
    /// </summary>
    public class MovieSyncTests
    {
        // Ann points her right controller at a piece of a window from a metre in front of it; gives the controller.
        internal static Transform PointAt(Transform target)
        {
            // The pointer is a child of the controller, so the controller is first turned to look
            // along the target's forward axis and then shifted by the gap between the pointer's
            // origin and a point one unit behind the target; the ray then leaves from there
            // straight at the target's pivot.
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            // Passing false re-enables controller input, which a desktop 2D menu or an earlier
            // test may have switched off; without it the pointer hits nothing.
            IInputManager.DisableInput(false);
            hand.rotation = Quaternion.LookRotation(target.forward);
            hand.position += target.position - target.forward - hand.GetComponentInChildren<ILaserPointer>().transform.position;
            // Two frames let the pointer pick up its new aim before the caller presses.
            UnityHost.Run(2);
            return hand;
        }

        // Ann points her right controller at a bar of a window, pulls the trigger, drags the bar to the value, holds it there a
        // few frames and lets go.
        internal static void DragBar(UnityEngine.UI.Slider bar, float value)
        {
            PointAt(bar.transform);
            // On the PC the left mouse button is the trigger; two frames let the press land on the
            // bar before its value moves.
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            // Setting the value while the trigger is held acts as the drag; the value is in the
            // slider's own range, e.g. 0.4 for the time bar but 40 for the volume bar.
            bar.value = value;
            // Held for ten frames so the window reads the held value, not only the release.
            UnityHost.Run(10);
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
        }

        [Fact]
        public void PlayPauseSeekAndVolumeReachBob()
        {
            // One 75.0 s segment, so the window's duration reads 01:15; the using blocks dispose
            // the listener and the room when the test ends, even after a failed assertion.
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:75.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom())
            {
                // Recording must start before the publish, or its message is not caught.
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                PDSContentWindowMovMenuController window = MovieWindowTests.OpenMovie(room, url, "talk.mp4");
                var duration = window.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Single(t => t.name == "durationText");
                // The duration text changes only once the player has read the playlist, so
                // publishing waits for it.
                Assert.True(UnityHost.RunUntil(() => duration.text.Contains("01:15"), 600), duration.text);

                Login.SignInTests.Press(window.StatusBar.StatusBarView, "publishBtn");
                // The guid from Ann's own publish message names the window in every later Reached
                // and Fetch.
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.senderPlayerId == "ann").guid;
                UnityHost.Run(5);
                // Cleared so the publish message just seen cannot satisfy the first Reached; the
                // five frames before it let that message's second copy come in.
                room.Events.Clear();

                // Publishing leaves the movie paused, so play is the first change.
                Assert.False(window.IsPlay);
                Login.SignInTests.Press(window, "playBtnGo");
                Reached(room, guid);
                Assert.True(window.IsPlay);
                // the pause button shows in place of the play button
                Assert.True(window.GetComponentsInChildren<Transform>(true).Single(t => t.name == "pauseBtnGo").gameObject.activeSelf);
                Assert.Equal(MovieTexture.State.Play, Object.FindObjectOfType<MovieTexture>().GetState());
                // Fetch reads what Bob's device would get from the web service; the play state
                // lives in extraData as JSON.
                Assert.Equal("play", JsonUtility.FromJson<PDSContentWindowMovExtraData>(Fetch(guid).extraData).state);

                // Ann drags the time bar to 0:30 and holds it there a few frames while the movie plays.
                DragBar(window.transform.Find("playTimeBar").GetComponent<UnityEngine.UI.Slider>(), 30f / 75f);
                Reached(room, guid);
                // The time bar runs 0 to 1 over the 75 s: 30/75 = 0.4 gives 0.4 × 75 s = 30 s,
                // stored in genericData as 30000 ms.
                Assert.Equal(30000, JsonUtility.FromJson<MovieHlsData>(Fetch(guid).genericData).currentTime);

                // Ann drags the volume bar to 40 and lets go.
                DragBar(window.transform.Find("volumeBar").GetComponent<UnityEngine.UI.Slider>(), 40f);
                Reached(room, guid);
                // The volume bar takes volume units directly: 40 on the bar is 40 in extraData and
                // 40f on the player.
                Assert.Equal(40, JsonUtility.FromJson<PDSContentWindowMovExtraData>(Fetch(guid).extraData).volume);
                Assert.Equal(40f, Object.FindObjectOfType<MovieTexture>().GetVolume());

                // Ann mutes it with the audio button: the volume bar goes to 0, the player and Bob follow.
                Login.SignInTests.Press(window, "audioBtn");
                Reached(room, guid);
                // The audio button mutes by driving the volume to 0, so the player and the stored
                // volume both read 0.
                Assert.Equal(0f, Object.FindObjectOfType<MovieTexture>().GetVolume());
                Assert.Equal(0, JsonUtility.FromJson<PDSContentWindowMovExtraData>(Fetch(guid).extraData).volume);

                Login.SignInTests.Press(window, "pauseBtnGo");
                Reached(room, guid);
                Assert.False(window.IsPlay);
                Assert.Equal("pause", JsonUtility.FromJson<PDSContentWindowMovExtraData>(Fetch(guid).extraData).state);
            }
        }

        /// <summary>Ann scales her published movie and plays it before the scale's answer: Bob is told of both.</summary>
        [Fact]
        public void AScaleAndAPlaySentTogetherBothReachBob()
        {
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:75.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                // Both the scale message and the publish message that carries the play are
                // recorded, since both must be seen.
                room.Record<VRMeetingMultiplayerScaleContentWindowEvent>();
                PDSContentWindowMovMenuController window = MovieWindowTests.OpenMovie(room, url, "talk.mp4");
                Assert.True(UnityHost.RunUntil(() => window.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Single(t => t.name == "durationText").text.Contains("01:15"), 600));
                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.senderPlayerId == "ann");
                // (the play button shows again once the published movie stands paused)
                Assert.True(UnityHost.RunUntil(() => window.transform.Find("playBtnGo").gameObject.activeSelf, 60), "no play button");

                // The scale menu is opened and 2X pressed directly through their buttons, without
                // pointing, and play follows with no frame run in between, so the scale's answer
                // has not come back when play is sent.
                window.StatusBar.transform.Find("openScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                window.StatusBar.transform.Find("scaleMenu/2XBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                Login.SignInTests.Press(window, "playBtnGo");
                // Passes only when both kinds arrive; the failure message lists the types of all
                // recorded events to show which one was lost.
                Assert.True(UnityHost.RunUntil(() => room.Events.OfType<VRMeetingMultiplayerScaleContentWindowEvent>().Any()
                    && room.Events.OfType<VRMeetingMultiplayerPublishNewContentWindowEvent>().Any(), 600), "told: " + string.Join(", ", room.Events.Select(e => e.GetType().Name)));
            }
        }

        /// <summary>Bob publishes his movie playing since 30 s ago: Ann's program opens its window, which plays it from there at his volume.</summary>
        [Fact]
        public void BobsPlayingMoviePlaysInAnnsWindowAtHisTime()
        {
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:75.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom())
            {
                // movieStartTime is now minus 30000 ms, so the movie has been playing for 30 s;
                // with state play, Ann's window should start from about there.
                room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "mov",
                    genericData = JsonUtility.ToJson(new MovieHlsData { filename = "talk.mp4", hlsUrl = url + "talk.mp4.m3u8", totalVideoDuration = 75, movieStartTime = System.DateTimeOffset.Now.ToUnixTimeMilliseconds() - 30000 }),
                    extraData = JsonUtility.ToJson(new PDSContentWindowMovExtraData { state = "play", volume = 50, hdData = new MovieHlsData() }),
                });
                MovieTexture player = null;
                // The player exists only once Ann's program has opened the window, so it is looked
                // up each frame until found.
                Assert.True(UnityHost.RunUntil(() => (player = Object.FindObjectOfType<MovieTexture>()) != null, 600));
                // Position is in milliseconds: at least 30000 means playback began at Bob's time,
                // not at 0.
                Assert.True(UnityHost.RunUntil(() => player.GetState() == MovieTexture.State.Play && player.GetCurrentPosition() >= 30000, 600), player.GetState() + " " + player.GetCurrentPosition());
                Assert.True(Object.FindObjectOfType<PDSContentWindowMovMenuController>().IsPlay);
                // It comes in unfocused, without the focus frame.
                PDSUiStackObjView look = Object.FindObjectOfType<PDSContentWindowMovMenuController>().GetComponentInChildren<PDSUiStackObjView>(true);
                // focusFrame is private, so it is read through reflection.
                Assert.False(((GameObject)typeof(PDSUiStackObjView).GetField("focusFrame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(look)).activeSelf);
                // At his volume: the window (at the room's origin) is in no subregion, as Ann.
                Assert.Equal(50f, player.GetVolume());
                // Her bar (she does not control his window) has no scale menu button.
                Assert.False(Object.FindObjectOfType<PDSContentWindowMovMenuController>().StatusBar.transform.Find("openScaleMenuBtn").gameObject.activeSelf);
                // Her bar's request control button asks Bob for control (and shows the waiting panel of the room's prefabs).
                room.Record<VRMeetingMultiplayerRequestControlContentWindowEvent>();
                // The waiting panel comes from the in-meeting prefabs, so they are loaded and
                // awaited before the button is pressed.
                VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
                Assert.True(UnityHost.RunUntil(() => VRMeetingPrefabManager.instance.InMeetingPrefab != null, 300));
                Login.SignInTests.Press(Object.FindObjectOfType<PDSContentWindowMovMenuController>().StatusBar.StatusBarView, "requestControlBtn");
                // WaitFor with no filter takes the first recorded request; its requesterId must be
                // Ann's player id.
                Assert.Equal("ann", room.WaitFor<VRMeetingMultiplayerRequestControlContentWindowEvent>().requesterId);
            }
        }

        /// <summary>Ann, a co-owner of Bob's published movie, plays it: the web service still keeps it as Bob's window.</summary>
        [Fact]
        public void ACoOwnersPlayLeavesTheMovieBobs()
        {
            using (var server = MovieWindowTests.ServePlaylist("talk.mp4", "#EXTM3U\n#EXTINF:75.0,\na.ts\n#EXT-X-ENDLIST\n", out string url))
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                // coOwnerIds makes Ann a co-owner, so her window gets the controls; BobPublishes
                // returns the window's guid.
                string guid = room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "mov", coOwnerIds = "ann",
                    genericData = JsonUtility.ToJson(new MovieHlsData { filename = "talk.mp4", hlsUrl = url + "talk.mp4.m3u8", totalVideoDuration = 75, movieStartTime = System.DateTimeOffset.Now.ToUnixTimeMilliseconds() }),
                    extraData = JsonUtility.ToJson(new PDSContentWindowMovExtraData { state = "pause", volume = 50, hdData = new MovieHlsData() }),
                });
                // Her window has taken Bob's movie state (as his co-owner, with its controls).
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("[PDSContentWindowMovMenuController::ClientInitialMovie] state:")), 600));
                // The log line shows the window has applied Bob's state; clearing afterwards keeps
                // messages from that setup out of Reached.
                room.Events.Clear();

                Login.SignInTests.Press(Object.FindObjectOfType<PDSContentWindowMovMenuController>(), "playBtnGo");
                Reached(room, guid);
                PublishedContentWindowData kept = Fetch(guid);
                // One tuple compare checks the new state and that ownerId and ownerName still name
                // Bob, not Ann.
                Assert.Equal(("play", "bob", "Bob"), (JsonUtility.FromJson<PDSContentWindowMovExtraData>(kept.extraData).state, kept.ownerId, kept.ownerName));
            }
        }

        // Bob got the window's message (sent twice, by the window and by its status bar).
        private static void Reached(WindowsRoom room, string guid)
        {
            // The first copy ends the wait, five frames let the second arrive, and the clear keeps
            // that copy from satisfying the next call.
            room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.guid == guid);
            UnityHost.Run(5);
            room.Events.Clear();
        }

        // The room's published window, as Bob's stack UI device asks the web service for it.
        private static PublishedContentWindowData Fetch(string guid)
        {
            // Single throws if the room holds no window, or several windows, with this guid.
            return PublishTests.RoomWindows().Single(w => w.guid == guid);
        }
    }
}

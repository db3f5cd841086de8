/*
 * Starts the program as VRMeetingStart boots it, each time in a fresh temp run folder, and records
 * every Unity log message in Log. The constructor clears the process-wide state a previous run may
 * have left: the host loop, the event bus listeners, the room-info cache and the input switch. It
 * then boots, runs ten frames and confirms the location dialog. State, StateChanges and Reached
 * read the state machine and its "State change" log lines. GoThrough and GoTo trigger a
 * StateToChangeEvent and pump frames until a condition holds. Dispose undoes the global state
 * again, while StartAgain keeps the folder so a second AppRun finds what the first saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting;
using VRMeeting.Events.AppEvents;
using VRMeeting.Menu;
using VRMeeting.Start;
using Xunit;

// The engine stand-in is one process-wide player loop: tests that run it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VRMeeting.Tests.Start
{
    /// <summary>The program started as VRMeeting.Start starts it, in a run folder of its own, with its log kept.</summary>
    internal sealed class AppRun : IDisposable
    {
        /// <summary>
        /// The state manager logs each change with this prefix; StateChanges strips it and leaves
        /// "From -&gt; To".
        /// </summary>
        private const string StateChangePrefix = "[VRMeetingStateManager] State change: ";
        private readonly string runDir;
        /// <summary>
        /// Only StartAgain sets this, so that Dispose leaves the folder for the next run.
        /// </summary>
        private bool keepRunDir;

        /// <summary>
        /// Holds the messages in arrival order; tests compare IndexOf positions to check the order
        /// of steps.
        /// </summary>
        public readonly List<string> Log = new List<string>();

        /// <summary>
        /// Each run gets a distinct folder: the temp path plus "vrmeeting-test-" and a Guid in "N"
        /// form (32 hex digits, no dashes).
        /// </summary>
        public AppRun(string[] launchArgs, string headset = null)
            : this(launchArgs, headset, Path.Combine(Path.GetTempPath(), "vrmeeting-test-" + Guid.NewGuid().ToString("N")))
        {
        }

        private AppRun(string[] launchArgs, string headset, string runDir)
        {
            this.runDir = runDir;
            // The reset runs before anything subscribes or boots, so frames from an earlier run
            // don't carry over.
            UnityHost.Reset();
            ClearEventBus();
            ExtendArgumentUtils.ClearRoomInfoCache();
            // The input switch is process-wide: an earlier run's open desktop 2D menu must not keep this run's input off.
            IInputManager.DisableInput(false);
            // Subscribed before Boot, so the boot's first messages are captured too.
            Application.logMessageReceived += OnLog;
            VRMeetingStart.Boot(runDir, launchArgs, headset);
            // The first frames: the camera rig is built and the app boots as far as it goes.
            UnityHost.Run(10);
            // SettingState asks for the location permission: the user allows it and the boot goes on.
            if (OpenDialog != null)
            {
                // Confirms only if a dialog is open; a boot that shows none goes on without it.
                OpenDialog.OnConfirmButtonClicked();
            }
        }

        /// <summary>The dialog shown now (VRMeetingDialogManager shows one at a time), or null.</summary>
        public CommonConfirmMessageMenuController OpenDialog
        {
            // Returns the first controller found, or null when none is shown.
            get { return UnityEngine.Object.FindObjectOfType<CommonConfirmMessageMenuController>(); }
        }

        public VRMeetingStateEnum State
        {
            get { return (VRMeetingStateEnum)VRMeetingStateManager.instance.GetCurStateId(); }
        }

        public IEnumerable<string> StateChanges
        {
            // Evaluated lazily on each enumeration, so it sees log lines added after the call.
            get { return Log.Where(l => l.StartsWith(StateChangePrefix)).Select(l => l.Substring(StateChangePrefix.Length)); }
        }

        /// <summary>Whether the state machine has entered the state (it may have gone on from it at once).</summary>
        public bool Reached(VRMeetingStateEnum state)
        {
            // Because the match includes the "-> " separator, asking for RoomState does not match
            // "-> OnlineRoomState".
            return StateChanges.Any(c => c.EndsWith("-> " + state));
        }

        /// <summary>Runs frames until the boot has settled in the sign-in (its SSO check answers at a wall-clock moment).</summary>
        public void SettleInSignIn()
        {
            // Allows up to 2000 frames; a failure message names the state the machine is stuck in.
            Assert.True(UnityHost.RunUntil(() => State == VRMeetingStateEnum.CheckAndWaitViveportState, 2000), "stuck in " + State);
        }

        /// <summary>Asks the state machine for a state and runs frames until it has entered until (it may go on from it).</summary>
        public void GoThrough(VRMeetingStateEnum state, VRMeetingStateEnum until)
        {
            // Counted before the request, so an earlier visit to until cannot satisfy the wait.
            int seen = StateChanges.Count();
            EventBus.TriggerEvent(new StateToChangeEvent(state));
            Assert.True(UnityHost.RunUntil(() => StateChanges.Skip(seen).Any(c => c.EndsWith("-> " + until)), 2000), "stuck in " + State);
        }

        /// <summary>Asks the state machine for a state, as the states do, and runs frames until it settles in until.</summary>
        public void GoTo(VRMeetingStateEnum state, VRMeetingStateEnum until)
        {
            EventBus.TriggerEvent(new StateToChangeEvent(state));
            // Unlike GoThrough, this waits for the current state itself, so a state only passed
            // through doesn't count.
            Assert.True(UnityHost.RunUntil(() => State == until, 2000), "stuck in " + State);
        }

        /// <summary>Into the meeting room the session data names, as the program goes there from the lobby: the server's
        /// lobby, the room's resources and scene, the room connection, until it settles in the online room.</summary>
        public void EnterMeetingRoom()
        {
            GoTo(VRMeetingStateEnum.ServerConnectionState, VRMeetingStateEnum.OnlineRoomState);
        }

        /// <summary>The user quits the program (as it quits) and starts it again in the same run folder: what it saved there,
        /// and on the web service and the sign-in service, stays.</summary>
        public AppRun StartAgain(string[] launchArgs, string headset = null)
        {
            // Quit runs while the app is still up, so its quit handling happens before Dispose
            // resets the host.
            Application.Quit();
            // Must be set before Dispose, which otherwise deletes the folder the new run reuses.
            keepRunDir = true;
            Dispose();
            return new AppRun(launchArgs, headset, runDir);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            Log.Add(condition);
        }

        // As a new process: the listeners that objects of a run left on the static event bus (the room's managers stop theirs
        // only when the room is left, an OnDisable that threw never stopped its own) go with the run.
        private static void ClearEventBus()
        {
            ((System.Collections.IDictionary)typeof(EventBus).GetField("listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        }

        public void Dispose()
        {
            // The speaking detection a room connection started outlives the app (the room's disconnection stops it).
            VRMeetingVoiceChatManager.instance.StopDetectLocalPlayerSpeak();
            UnityHost.Reset();
            ClearEventBus();
            Application.logMessageReceived -= OnLog;
            // Clears the headset variable, so a later run started without a headset doesn't find
            // one.
            Environment.SetEnvironmentVariable(VRMeetingStart.HeadsetVariable, null);
            if (!keepRunDir)
            {
                // A folder that can't be deleted is left behind instead of failing the test.
                try { Directory.Delete(runDir, true); } catch (IOException) { }
            }
        }
    }
}

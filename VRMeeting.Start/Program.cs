/*
 * Splits the launcher's own options from the app's arguments, boots the app under the host, runs a
 * fixed number of frames and prints the state the app ended in. Unrecognised arguments are passed
 * to the app unchanged. A value-taking option given as the last argument is also passed through
 * as-is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// Starts the VR meeting program: dotnet run --project VRMeeting.Start -- [--frames N] [--run-dir DIR]
    /// [--headset DEVICE] [--leave-dialogs-open] [app arguments: --ViewerMode, --NewLobby, --ViewerDebug, a deep link...].
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Defaults are 1200 frames, a run folder beside the executable, no headset, and
            // dialogs confirmed automatically.
            int frames = 1200;
            string runDir = Path.Combine(AppContext.BaseDirectory, "run");
            string headset = null;
            bool confirmDialogs = true;
            var appArgs = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                // The i + 1 check keeps ++i inside the array. The value goes through int.Parse, so
                // a non-numeric count throws before anything boots.
                if (args[i] == "--frames" && i + 1 < args.Length)
                {
                    frames = int.Parse(args[++i]);
                }
                else if (args[i] == "--run-dir" && i + 1 < args.Length)
                {
                    // GetFullPath resolves a relative folder against the current working
                    // directory.
                    runDir = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--headset" && i + 1 < args.Length)
                {
                    headset = args[++i];
                }
                else if (args[i] == "--leave-dialogs-open")
                {
                    confirmDialogs = false;
                }
                else
                {
                    appArgs.Add(args[i]);
                }
            }

            VRMeetingStart.Boot(runDir, appArgs.ToArray(), headset);
            // With --leave-dialogs-open no DialogConfirmer is created. Otherwise it is created
            // after Boot and before the frames run.
            if (confirmDialogs)
            {
                new GameObject("[User]").AddComponent<DialogConfirmer>();
            }
            UnityHost.Run(frames);

            // Without a state manager instance the id is -1. Enum.IsDefined picks the enum
            // member's name when the id is defined, and the bare number otherwise, so an undefined
            // id such as 42 prints as 42.
            int stateId = VRMeetingStateManager.instance != null ? VRMeetingStateManager.instance.GetCurStateId() : -1;
            Console.WriteLine("[VRMeeting.Start] Stopped after {0} frames ({1:0.0} s) in state {2}{3}", Time.frameCount, Time.time,
                Enum.IsDefined(typeof(VRMeetingStateEnum), stateId) ? ((VRMeetingStateEnum)stateId).ToString() : stateId.ToString(),
                UnityHost.QuitRequested ? " (the app quit)" : "");
            // The exit code is always 0, whether the frames ran out or the app asked to quit.
            return 0;
        }
    }
}

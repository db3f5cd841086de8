/*
 * Abstract source of everything LogManager needs to name, find and ship log files: session and
 * identity strings, the log folder, file-name prefixes, per-category log names, and command lines
 * for the Windows log shipper. LogManager calls CreateParameters with the files to send, then
 * reads the public fields or asks for a command line. It learns of changed parameters through the
 * registered callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommonComponent.LogManager
{
    /// <summary>
    /// What LogManager needs to know about the app's logs: names, folder, identities, and the log shipper's command line.
    /// </summary>
    public abstract class ILogParameter : MonoBehaviour
    {
        /// <summary>
        /// These public fields are read by LogManager after CreateParameters succeeds; appName is
        /// also handed to the native crash handler, and the other three go to
        /// UnityLogShipperManager.
        /// </summary>
        public string appName;
        public string platform;
        public string destLogPathOnServer;
        public string[] localLogPaths;

        protected Action OnLogParameterChangedCallback;

        /// <summary>
        /// Adds to a multicast delegate, so registering the same callback twice stores it twice,
        /// and each Unregister call removes only one copy.
        /// </summary>
        public void RegisterOnLogParameterChangedEvent(Action callback)
        {
            OnLogParameterChangedCallback += callback;
        }

        public void UnregisterOnLogParameterChangedEvent(Action callback)
        {
            OnLogParameterChangedCallback -= callback;
        }

        public abstract void Init();
        public abstract bool IsReady();
        /// <summary>
        /// Receives the paths to upload; when it returns false, LogManager abandons the upload.
        /// </summary>
        public abstract bool CreateParameters(List<string> logList);
        /// <summary>
        /// The ticket-only overload serves live uploads, while the long overload is used for a
        /// previous session's log, whose identity comes from saved values.
        /// </summary>
        public abstract string GetWindowsCommandLineArgs(int ticketNumber);
        public abstract string GetWindowsCommandLineArgs(string platform, string roomId, string userId, string sessionTime, string logFileName, string category, int ticketNumber);
        public abstract string GetSessionStartTime();
        public abstract string GetSessionStartDate();
        public abstract string GetUserIdentity();
        public abstract string GetRoomIdentity();
        public abstract string GetPlatform();
        public abstract string GetLogFolderPath();
        public abstract string GetCrashLogFolderPrefix();
        public abstract string GetLogNamePrefix();
        public abstract string GetCustomLogNamePrefix();
        public abstract string GetLogName();
        public abstract string GetLogNameForAppQuit();
        public abstract string GetLogNameForManual();
        public abstract string GetLogNameForKilled();
    }
}

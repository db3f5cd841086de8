/*
 * Routes every Unity log message into an NLog logger and ships log files to a server. Messages
 * that arrive before the logger exists are buffered and replayed later. Start wires the native
 * crash handler and checks a PlayerPrefs flag left set by a run that never reached OnDestroy. It
 * then saves this session's info, sets the flag, prunes old logs on a worker thread and drains the
 * buffer. Uploads either run as a UnityLogShipperManager task, whose results Update turns into
 * LogUploadedStatusEvent on the main thread, or launch LogShipper.exe and are not tracked. A
 * microphone voice log can also be recorded into a clip that rides along with the next manual
 * upload.
 */
using AiUnity.Common.Patterns;
using AiUnity.NLog.Core;
using AiUnity.NLog.Unity;
using CommonComponent.MicrophoneRecording;
using CommonComponent.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using VRMeeting.Events.Log;
using Debug = UnityEngine.Debug;
using Path = System.IO.Path;

namespace CommonComponent.LogManager
{
    public class LogManager : MonoBehaviour
    {
        #region varaible
        /// <summary>
        /// Success is 0 and every failure is negative; the value is published in
        /// LogUploadedStatusEvent together with the ticket.
        /// </summary>
        public enum UploadLogErrorCode
        {
            Success = 0,
            TicketError = -1,
            FailedToZip = -2,
            FailedToGeneratePassword = -3,
            LogFileNotFound = -4,
            NetworkError = -5,
            Exception = -6,
        }

        /// <summary>
        /// Carries one upload outcome from the thread-pool task to the main thread.
        /// </summary>
        struct UploadLogResult
        {
            public int ticketNumber;
            public UploadLogErrorCode errorCode;
        }

        /// <summary>
        /// Filled by UploadLogCallback on a pool thread and drained in Update; both sides lock on
        /// the queue itself.
        /// </summary>
        readonly Queue<UploadLogResult> uploadLogResultQueue = new Queue<UploadLogResult>();

        /// <summary>
        /// Starts true and is switched off for good in OnEnable when no logParameter is set; after
        /// that, most methods do nothing.
        /// </summary>
        private bool enableLogger = true;
        
        /// <summary>
        /// Serialized, but Start forces it to false before anything reads it; it decides whether
        /// archived, quit and killed-session logs upload on their own.
        /// </summary>
        [SerializeField] bool autoUpload;
        /// <summary>
        /// Retention in days: CleanOldLogs deletes prefixed logs and crash folders whose last write
        /// is older than now minus this value, so with 7, anything untouched for more than a week
        /// goes.
        /// </summary>
        [SerializeField] int logReservedData = 7;

        /// <summary>
        /// Holds the token source of the most recent waitForResult upload, so CancelUploadLog can
        /// only reach that one upload.
        /// </summary>
        private CancellationTokenSource uploadLogCancellationTokenSource;

        /// <summary>
        /// Reused for each formatted message; only the last one stays in it.
        /// </summary>
        private string output = "";
        /// <summary>
        /// The three arguments of Application.logMessageReceived, kept so they can be replayed once
        /// the logger exists.
        /// </summary>
        private struct LogTypeMessage
        {
            public LogType logType;
            public string logString;
            public string stackTrace;

            public LogTypeMessage(string logString, string stackTrace, LogType logType)
            {
                this.logType = logType;
                this.logString = logString;
                this.stackTrace = stackTrace;
            }
        }
        //Store current session message(Collected too erarly, logger may not fininsh initialize)
        private List<LogTypeMessage> logMessageList = new List<LogTypeMessage>();
        /// <summary>
        /// Set by any Error or Exception message; OnApplicationPause uploads when it is set, and
        /// UploadLog clears it once an upload starts.
        /// </summary>
        private bool hasErrorLog;

        /// <summary>
        /// This value is getting from LogParameter.
        /// </summary>
        private string logFolderPath;
        /// <summary>
        /// Path of LogShipper.exe, a standalone program for Windows.
        /// </summary>
        private string windowsLogShipperPath;

        /// <summary>
        /// Assigned in the Inspector; when it is left empty, OnEnable turns logging off for the
        /// life of the component.
        /// </summary>
        [SerializeField]
#pragma warning disable CS0649
        private ILogParameter logParameter;

        /// <summary>
        /// This variable is the array of manually uploaded log name.
        /// Log files is either manually uploaded by user or the last log that used by NLog.
        /// </summary>
        private List<string> manuallyUploadLogList = new List<string>();
        /// <summary>
        /// Guards manuallyUploadLogList, because CleanOldLogs adds to it on a worker thread while
        /// UploadCurrentLog takes and clears a snapshot.
        /// </summary>
        private readonly object manuallyUploadLogListLock = new object();

        /// <summary>
        /// NLog.
        /// </summary>
        private NLogger logger;

        #region voice
        /// <summary>
        /// Looping clip the microphone writes into, used as a ring buffer.
        /// </summary>
        private AudioClip micAudioClip;
        /// <summary>
        /// Writing position seen in the previous frame; a smaller new value means the microphone
        /// wrapped around the clip.
        /// </summary>
        private int micPrevPos;
        /// <summary>
        /// Number of wrap-arounds; combined with the writing position it forms an absolute sample
        /// index.
        /// </summary>
        private int micLoopCnt;
        /// <summary>
        /// Absolute index of the next unread sample; -1 means it has not yet been anchored to the
        /// microphone position.
        /// </summary>
        private int readAbsPos;
        private bool isRecording;
        /// <summary>
        /// Floats per read chunk, set to 1% of the clip's samples.
        /// </summary>
        private int bufferLength;
        /// <summary>
        /// Chunks read so far, in order, joined into one clip when recording ends.
        /// </summary>
        private List<float[]> voiceLogAudioData = new List<float[]>();
        private int voiceLogAudioDataLength;
        /// <summary>
        /// Cap for one voice log; the coroutine stops by itself after this many seconds of frame
        /// time.
        /// </summary>
        private int maxVoiceLogRecordingTime = 60;      //unit: second
        private AudioClip voiceLogAudioClip;
        /// <summary>
        /// Null until a recording has finished and been converted; upload code attaches it and then
        /// clears it through DeleteVoiceLogAudioClip.
        /// </summary>
        public AudioClip VoiceLogAudioClip
        {
            get { return voiceLogAudioClip; }
        }
        #endregion

        /// <summary>
        /// Singleton pattern.
        /// </summary>
        private static LogManager logMgr = null;

        /// <summary>
        /// Lazily finds the first LogManager in the scene and caches it. Unity's bool test also
        /// treats a destroyed object as missing, which starts a new search; when none is found, it
        /// returns null after a warning.
        /// </summary>
        public static LogManager instance
        {
            get
            {
                if (!logMgr)
                {
                    logMgr = FindObjectOfType(typeof(LogManager)) as LogManager;

                    if (!logMgr)
                    {
                        Debug.LogWarning("[LogManager] There need to be one active LogManager script on a GameObject in your scene.");
                    }
                }

                return logMgr;
            }
        }

        #endregion

        #region function
        //Reference: https://docs.unity3d.com/ScriptReference/DllImportAttribute.html
        [DllImport("CrashHandlerDll")]
        public static extern void InitCrashHandler([MarshalAs(UnmanagedType.LPTStr)] string appName, [MarshalAs(UnmanagedType.LPTStr)] string roomId, [MarshalAs(UnmanagedType.LPTStr)] string platform, [MarshalAs(UnmanagedType.LPTStr)] string userId, [MarshalAs(UnmanagedType.LPTStr)] string logFolder, [MarshalAs(UnmanagedType.LPTStr)] string currentLog, [MarshalAs(UnmanagedType.Bool)] bool isAutoUpload);
        #endregion

        #region built-in method
        // Use this for initialization
        void Start()
        {
            // Forcing this off first means SetCrashHandler below passes false, and
            // UploadLastSessionLog returns at once, even when the previous run was killed.
            SetAutoUpload(false);
            // Resolves LogShipper.exe one folder above Application.dataPath, which on Windows
            // standalone is the folder holding the player executable.
            windowsLogShipperPath = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "LogShipper.exe"));

            //Turn off stack traces on UWP if it is not a local build
            if(Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
            {
                Debug.Log("[LogManager] BUILD NUMBER is " + BuildNumber.BUILD_NUMBER);
                if (BuildNumber.BUILD_NUMBER != "LocalBuild")
                {
                    Debug.Log("[LogManager] BUILD NUMBER is not LocalBuild, set StackTraceLogType to None");
                    Application.SetStackTraceLogType(LogType.Error, StackTraceLogType.None);
                    Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
                    Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);
                    Application.SetStackTraceLogType(LogType.Exception, StackTraceLogType.None);
                    Application.SetStackTraceLogType(LogType.Assert, StackTraceLogType.None);
                }    
            }

            if (enableLogger)
            {
                if(logParameter!=null)
                {
                    logParameter.RegisterOnLogParameterChangedEvent(OnLogParameterChanged);
                    logFolderPath = logParameter.GetLogFolderPath();
                }

                // SetCrashHandler runs before the killed check and before SetAppStartInfo, and
                // IsAppKilled must read the flag before SetAppKilled(1) overwrites it.
                SetCrashHandler();
                //Upload olde log data
                if (IsAppKilled())
                {
                    Debug.Log("[LogManager][Start] App closed abnormally last time.");
                    // Must run before SetAppStartInfo, which overwrites the saved date, time,
                    // platform, room and user of the previous session that this method reads.
                    UploadLastSessionLog();
                }

                SetAppStartInfo();
                // Stays 1 while the app runs; only OnDestroy resets it to 0, so a run that ends
                // without OnDestroy is treated as killed at the next Start.
                SetAppKilled(1);

                //Delete old log data
                new Thread(() =>
                {
                    // Runs on its own thread so the directory scan does not hold up Start; it
                    // calls logParameter getters from that thread and adds to the pending list
                    // under its lock.
                    CleanOldLogs(logFolderPath);
                }).Start();

                //Determine NLogger initialaize state
                if (logger == null)
                {
                    // Until this succeeds, HandleLog only buffers; the buffered messages are then
                    // replayed in arrival order and the buffer is emptied so they are not logged
                    // twice.
                    logger = NLogManager.Instance.GetLogger(this);

                    if (logger != null)
                    {
                        foreach(var logmessage in logMessageList)
                        {
                            HandleLog(logmessage.logString,logmessage.stackTrace,logmessage.logType);
                        }
                        logMessageList.Clear();
                    }
                }          
            }

        }

        private void OnEnable()
        {
            if(enableLogger)
            {
                // OnEnable runs before Start, so this check settles enableLogger before Start
                // looks at it.
                if(logParameter==null)
                {
                    enableLogger = false;
                    return;
                }

                logMessageList.Clear();
                // Unity raises this event only for messages logged on the main thread, so Debug
                // calls made on worker threads do not reach HandleLog through it.
                Application.logMessageReceived += HandleLog;
            }
        }

        private void OnDisable()
        {
            if (enableLogger)
            {
                Application.logMessageReceived -= HandleLog;
            }
        }
        
        // Update is called once per frame
        void Update()
        {
            // Handles one result per frame; the lock is needed because UploadLogCallback enqueues
            // from a pool thread, and the event is raised here on the main thread.
            lock (uploadLogResultQueue)
            {
                if (uploadLogResultQueue.Count > 0)
                {
                    var result = uploadLogResultQueue.Dequeue();
                    EventBus.TriggerEvent(new LogUploadedStatusEvent(result.ticketNumber, result.errorCode));
                    Debug.Log(string.Format("[LogManager][Update] Status of uploading log #{0} status: {1}", result.ticketNumber, result.errorCode));
                }
            }
        }

        private void OnDestroy()
        {
            if(enableLogger)
            {
                //PC platform need to upload log when app quit
                if(logParameter!=null)
                {
                    // Copies the live NLog file to the app-quit name and hands the copy to
                    // LogShipper.exe; when that copy already exists, nothing is uploaded.
                    if (autoUpload)
                    {
                        var exitLogName = logParameter.GetLogNameForAppQuit();
                        var lastLogPath = Path.Combine(logFolderPath, logParameter.GetLogName());
                        var exitLogPath = Path.Combine(logFolderPath, exitLogName);
                        if(File.Exists(lastLogPath)&&!File.Exists(exitLogPath))
                        {
                            File.Copy(lastLogPath, exitLogPath);
                            var exitLogList = new List<string>();
                            exitLogList.Add(exitLogPath);
                            UploadLog(exitLogList, -1, false);
                        }
                    }
                    logParameter.UnregisterOnLogParameterChangedEvent(OnLogParameterChanged);
                }
                else if (autoUpload)
                {
                    List<string> logPath = new List<string>();
                    logPath.Add(Path.Combine(logFolderPath, logParameter.GetLogName()));
                    UploadLog(logPath, -1, false);
                }
            }
            // Runs even when logging is off, marking a normal exit so the next Start does not
            // upload a killed-session log.
            SetAppKilled(0);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (enableLogger)
            {
                // The upload starts on pause only when an error was logged and autoUpload is on;
                // it uses UploadCurrentLog's default, the LogShipper process path.
                if (pauseStatus && hasErrorLog && autoUpload)
                {
                    Debug.Log("[LogManager][OnApplicationPause] There is error in log, start to upload log.");
                    UploadCurrentLog();
                }
            }
        }
        #endregion

        #region Logger event
        /// <summary>
        /// Call when app restart because of LogParameter changes.
        /// </summary>
        private void OnLogParameterChanged()
        {

            // Re-registers the crash handler and re-saves session info, so a later killed-session
            // upload carries the new room and user values.
            Debug.Log("[LogManager][OnLogParameterChanged]");
            SetCrashHandler();

            SetAppStartInfo();
        }

        public void StartLogger()
        {
            if(enableLogger&&logParameter!=null)
            {
                // Lets the parameter provider start; changes it reports come back through
                // OnLogParameterChanged.
                logParameter.Init();
            }
        }
        #endregion

        #region interface for other componenet	
        public void SetCrashHandler()
        {
            if (enableLogger)
            {
                if (logParameter == null)
                {
                    Debug.LogError("[LogManager][SetCrashHandler] No logParameter for InitCrashHandler().");
                    return;
                }
                Debug.Log("[LogManager][SetCrashHandler] Platform: " + logParameter.GetPlatform() + ", identity: " + logParameter.GetUserIdentity());
                // Passes persistentDataPath as the folder, the live NLog path, and autoUpload as
                // it is now; a later SetAutoUpload call does not reach the native side until this
                // runs again.
                InitCrashHandler(logParameter.appName, logParameter.GetRoomIdentity(), logParameter.GetPlatform(), logParameter.GetUserIdentity(), Application.persistentDataPath, Path.Combine(logFolderPath, logParameter.GetLogName()), autoUpload);
            }
        }

        public void SetAutoUpload(bool isAutoUpload)
        {
            autoUpload = isAutoUpload;
        }

        public void PerformanceLog(string logString)
        {
            // Goes straight into HandleLog as a plain Log, so it skips the Unity console, ends up
            // as a Trace entry, and is buffered while the logger is not ready.
            HandleLog(logString, "", LogType.Log);
        }
        
        public string LogFolderPath()
        {
            if (logParameter == null)
            {
                // Asks logParameter each time instead of returning the cached logFolderPath.
                return string.Empty;
            }
            return logParameter.GetLogFolderPath();
        }
        #endregion

        #region Handle Log
        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            //Store log, avoid collect log erarly
            if (logger == null)
            {
                // Buffered for replay in Start once the logger exists.
                logMessageList.Add(new LogTypeMessage(logString, stackTrace, type));
                return;
            }

            //Handle real log
            output = logString + "\n" + stackTrace;
            switch (type)
            {
                case LogType.Error:
                case LogType.Exception:
                    // Any Error or Exception marks the session for upload on the next pause.
                    hasErrorLog = true;
                    logger.Error(output);
                    break;
                case LogType.Assert:
                    // Passing false makes every Unity assert message a failed NLog assertion.
                    logger.Assert(false, output);
                    break;
                case LogType.Log:
                    logger.Trace(output);
                    break;
                case LogType.Warning:
                    logger.Warn(output);
                    break;
                default:
                    logger.Trace(output);
                    break;
            }
        }

        /// <summary>
        /// Receives the archived file's name. With autoUpload it is shipped at once through
        /// LogShipper.exe; otherwise it waits in the pending list for the next UploadCurrentLog.
        /// </summary>
        public void OnFileArchived(string archiveFileName)
        {
            if (enableLogger)
            {
                Debug.Log("[LogManager][OnFileArchived] " + archiveFileName + " is archived.");
                if (autoUpload)
                {
                    List<string> logToBeUploaded = new List<string>();
                    logToBeUploaded.Add(archiveFileName);
                    UploadLog(logToBeUploaded, -1, false);
                }
                else
                {
                    //Manual uplaod, store archived log file name.
                    lock (manuallyUploadLogListLock)
                    {
                        manuallyUploadLogList.Add(archiveFileName);
                    }
                }
            }
        }
        #endregion

        #region Launch Windows LogShipper

        /// <summary>
        /// Manually upload log. Return ticket number for end user, or -1 if the upload could not start.
        /// </summary>
        /// <param name="waitForResult">Should LogManager wait for the upload result.</param>
        public int UploadCurrentLog(bool waitForResult = false)
        {
            // Returns the ticket even when no file ended up being sent, and -1 when UploadLog
            // refuses to start or logging is off.
            int ticketNumber = -1;
            if (enableLogger)
            {
                // Picked first so the voice log's file name can carry it, for example 4821 giving
                // "<prefix>voice_4821.wav".
                ticketNumber = GetTicketNumber();
                //Log file includes former session archived log that has not been uploaded.
                var logToBeUploaded = new List<string>();
                lock (manuallyUploadLogListLock)
                {
                    // Takes a snapshot and clears the list under one lock, so files added
                    // afterwards wait for the next upload.
                    logToBeUploaded = new List<string>(manuallyUploadLogList);
                    manuallyUploadLogList.Clear();
                }

                if (logParameter != null)
                {
                    //Copy current NLog to manual file category
                    string manuallyLogName = logParameter.GetLogNameForManual();
                    string lastLogPath = Path.Combine(logFolderPath, logParameter.GetLogName());
                    string manuallyLogPath = Path.Combine(logFolderPath, manuallyLogName);
                    // The live log is copied to the manual name only when no file of that name
                    // exists yet; otherwise it is not added this time.
                    if (File.Exists(lastLogPath) && !File.Exists(manuallyLogPath))
                    {
                        File.Copy(lastLogPath, manuallyLogPath);
                        logToBeUploaded.Add(manuallyLogPath);
                    }

                    //Add Custom logs
                    foreach (var customLog in GetCustomLogPath())
                    {
                        // Skips custom logs already present, such as ones CleanOldLogs queued, so
                        // no file is sent twice.
                        if (!logToBeUploaded.Contains(customLog))
                        {
                            Debug.Log("[LogManager][UploadCurrentLog] Add custom log " + customLog);
                            logToBeUploaded.Add(customLog);
                        }
                    }

                    //Try to save and upload voice log audio clip
                    if (voiceLogAudioClip != null)
                    {
                        // The clip is written to disk as a wav named after the ticket; an empty
                        // return means no file was added.
                        string newVoiceLogName = SaveVoiceLogAudioClipToFile(voiceLogAudioClip, ticketNumber);
                        if (!string.IsNullOrEmpty(newVoiceLogName))
                        {
                            logToBeUploaded.Add(newVoiceLogName);
                        }
                    }

                    // The upload starts only when there is at least one file to send.
                    if (logToBeUploaded.Count > 0)
                    {
                        if (!UploadLog(logToBeUploaded, ticketNumber, waitForResult))
                        {
                            return -1;
                        }
                    }
                }
                else
                {
                    logToBeUploaded.Add(Path.Combine(logFolderPath, logParameter.GetLogName()));
                    if (!UploadLog(logToBeUploaded, ticketNumber, waitForResult))
                    {
                        return -1;
                    }
                }
            }
            return ticketNumber;
        }

        /// <summary>
        /// The files reach the shipper only through logParameter: CreateParameters is given the
        /// list, and the calls after it read the parameter object. A true return means the upload
        /// was started, not that it succeeded.
        /// </summary>
        private bool UploadLog(List<string> logToBeUploaded, int ticketNumber = -1, bool waitForResult = true)
        {
            if (logParameter == null)
            {
                Debug.LogError("[LogManager][UploadLog] No logParameter.");
                return false;
            }
            
            Debug.Log("[LogManager][UploadLog] Start to upload log to server. Ticket num: " + ticketNumber);
            //According boolean to determine upload by UnityLogShipperManager or launch LogShipper process.
            if (waitForResult)
            {
                if (logParameter.CreateParameters(logToBeUploaded))
                {
                    // Runs on the thread pool; its outcome comes back later through
                    // UploadLogCallback and Update, not through this method's return value.
                    Task.Run(async () =>
                    {
                        var cts = new CancellationTokenSource();
                        // A newer upload replaces this field, so CancelUploadLog only reaches the
                        // latest task.
                        uploadLogCancellationTokenSource = cts;
                        try
                        {
                            var token = cts.Token;
                            token.ThrowIfCancellationRequested();

                            UploadLogErrorCode ret = await UnityLogShipperManager.StartUploadLogsTask(logParameter.appName, logParameter.GetRoomIdentity(), logParameter.platform, logParameter.destLogPathOnServer, logParameter.localLogPaths, token, ticketNumber);

                            if (ret == UploadLogErrorCode.Success)
                            {
                                // In this path, the voice clip is kept unless the upload
                                // succeeded.
                                DeleteVoiceLogAudioClip();
                            }

                            UploadLogCallback(ticketNumber, ret);
                        }
                        catch (OperationCanceledException e)
                        {
                            // No result is queued after a cancellation, so no
                            // LogUploadedStatusEvent is raised for that ticket.
                            Console.WriteLine("[LogManager][UploadLog]OperationCanceledException thrown with message: " + e.Message);
                        }
                        finally
                        {
                            // Clears the field only if it still holds this task's source, so a
                            // finishing older task does not wipe out a newer one's.
                            Interlocked.CompareExchange(ref uploadLogCancellationTokenSource, null, cts);
                            cts.Dispose();
                        }
                    });
                }
                else
                {
                    Debug.LogError("[LogManager][UploadLog] Can not create parameters.");
                    return false;
                }
            }
            else
            {
                if (logParameter.CreateParameters(logToBeUploaded))
                {
                    new Thread(() =>
                    {
                        // The shipper process is started from a separate thread and its outcome is
                        // not tracked.
                        LaunchWindowsLogShipperProcess(logParameter.GetWindowsCommandLineArgs(ticketNumber));
                    }).Start();
                }
                else
                {
                    Debug.LogError("[LogManager][UploadLog] Can not create parameters.");
                    return false;
                }
                // In the process path, the voice clip is dropped as soon as the launch is
                // scheduled.
                DeleteVoiceLogAudioClip();
            }

            // Cleared once any upload starts, so a later pause does not upload again unless a new
            // error is logged.
            hasErrorLog = false;
            return true;
        }

        public void CancelUploadLog()
        {
            // Reads the field once into a local; the task's finally block can dispose the source
            // at any moment, so a Cancel that loses that race throws ObjectDisposedException,
            // which is ignored.
            var cts = uploadLogCancellationTokenSource;
            if (cts != null)
            {
                try
                {
                    cts.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        void UploadLogCallback(int ticketNumber, UploadLogErrorCode errorCode)
        {
            // Called from the pool thread; Update dequeues on the main thread under the same lock.
            lock (uploadLogResultQueue)
            {
                UploadLogResult result;
                result.ticketNumber = ticketNumber;
                result.errorCode = errorCode;
                uploadLogResultQueue.Enqueue(result);
            }
        }

        private void LaunchWindowsLogShipperProcess(string args)
        {
            //Start-up process
            Process proc = new Process()
            {
                StartInfo =
                {
                    FileName = windowsLogShipperPath,
                    Arguments = args
                }
            };
            // The process is started without waiting, and its exit code is never read.
            proc.Start();
        }

        private void UploadLastSessionLog()
        {
            if (enableLogger)
            {
                // Start turns autoUpload off before calling this, so from Start it always returns
                // here.
                if (!autoUpload)
                {
                    return;
                }

                bool hasError = false;
                var sessionStartDate = PlayerPrefs.GetString("AppSessionStartDate");
                if (string.IsNullOrEmpty(sessionStartDate))
                {
                    hasError = true;
                }
                var sessionStartTime = PlayerPrefs.GetString("AppSessionStartTime");
                if (string.IsNullOrEmpty(sessionStartTime))
                {
                    hasError = true;
                }
                var platform = PlayerPrefs.GetString("Platform");
                if (string.IsNullOrEmpty(platform))
                {
                    hasError = true;
                }

                var roomId = PlayerPrefs.GetString("RoomId");
                if (string.IsNullOrEmpty(roomId))
                {
                    hasError = true;
                }

                var identity = PlayerPrefs.GetString("User");
                if (string.IsNullOrEmpty(identity))
                {
                    hasError = true;
                }

                // All five saved values must be non-empty; any one missing aborts the upload.
                if (hasError)
                {
                    Debug.LogError("[LogManager][UploadLastSessionLog] Invalid last session start info.");
                    return;
                }

                //Copy last-time log file to Killed folder.
                Debug.Log("[LogManager][UploadLastSessionLog] Start to upload last session log. Platform: " + platform + ", identity: " + identity + ", session time: " + sessionStartDate + "_" + sessionStartTime);
                string lastLogPath = Path.Combine(logFolderPath, logParameter.GetLogName());
                string killedLogPath = Path.Combine(logFolderPath, logParameter.GetLogNameForKilled());
                if (File.Exists(lastLogPath) && !File.Exists(killedLogPath))
                {
                    // The copy under the killed name is shipped, with category "Killed" and ticket
                    // -1.
                    File.Copy(lastLogPath, killedLogPath);
                }

                if (logParameter != null)
                {
                    var args = logParameter.GetWindowsCommandLineArgs(platform, roomId, identity, sessionStartDate + "_" + sessionStartTime, killedLogPath, "Killed", -1);
                    if (!string.IsNullOrEmpty(args))
                    {
                        new Thread(() =>
                        {
                            LaunchWindowsLogShipperProcess(args);
                        }).Start();
                    }
                    else
                    {
                        Debug.LogError("[LogManager][UploadLastSessionLog] Can not construct log shipper args.");
                    }
                }
                else
                {
                    Debug.LogError("[LogManager][UploadLastSessionLog] logParameter is null.");
                }
            }
        }
        #endregion

        private void SetAppStartInfo()
        {
            PlayerPrefs.SetString("AppSessionStartDate", logParameter.GetSessionStartDate());
            PlayerPrefs.SetString("AppSessionStartTime", logParameter.GetSessionStartTime());
            PlayerPrefs.SetString("Platform", logParameter.GetPlatform());
            PlayerPrefs.SetString("User", logParameter.GetUserIdentity());
            PlayerPrefs.SetString("RoomId", logParameter.GetRoomIdentity());

            // Saved at once so the values survive a crash and can be read at the next launch.
            PlayerPrefs.Save();
        }

        private void SetAppKilled(int IsKilled)
        {
            PlayerPrefs.SetInt("AppKilled", IsKilled);
            // Saved at once so a kill right after this still leaves the flag on disk.
            PlayerPrefs.Save();
        }

        private bool IsAppKilled()
        {
            // A missing key, as on a first run, counts as not killed.
            if (PlayerPrefs.HasKey("AppKilled") && PlayerPrefs.GetInt("AppKilled") == 1)
            {
                return true;
            }

            return false;
        }

        private void CleanOldLogs(string logFolder)
        {
            try
            {
                // Cutoff is now minus logReservedData days; with 7, files last written more than
                // seven days ago count as old.
                var delDateTime = DateTime.Now.AddDays(0 - logReservedData);
                if (Directory.Exists(logFolder))
                {
                    var logDir = new DirectoryInfo(logFolder);

                    //Scan Files
                    var files = logDir.GetFiles();
                    foreach (var file in files)
                    {
                        //Delete VRLog or DebugLog but not NLog
                        if ((file.Name.StartsWith(logParameter.GetLogNamePrefix()) || file.Name.StartsWith(logParameter.GetCustomLogNamePrefix()))
                            && file.LastWriteTime < delDateTime)
                        {
                            Debug.Log("[LogManager][CleanOldLogs] Delete old log files: " + file.Name);
                            file.Delete();
                            continue;
                        }

                        //Upload archive NLog
                        if(!file.Name.EndsWith(logParameter.GetLogName()))
                        {
                            //Make sure obj will exit lock space immediately
                            Debug.Log("[LogManager][CleanOldLogs] Add old log files: " + file.Name);
                            lock (manuallyUploadLogListLock)
                            {
                                manuallyUploadLogList.Add(file.FullName);
                            }
                        }
                    }

                    //Scan Directories
                    var dirs = logDir.GetDirectories();
                    foreach (var dir in dirs)
                    {
                        //Delete Crash folder
                        if (dir.Name.StartsWith(logParameter.GetCrashLogFolderPrefix()))
                        {
                            //Check out edit time to delete
                            if (dir.LastWriteTime < delDateTime)
                            {
                                Debug.Log("[LogManager][CleanOldLogs] Delete old crash folder: " + dir.Name);
                                // Old crash folders are removed with their contents; newer ones
                                // are queued as folder paths.
                                dir.Delete(true);
                            }
                            else
                            {
                                //Still have to upload log
                                lock (manuallyUploadLogListLock)
                                {
                                    manuallyUploadLogList.Add(dir.FullName);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception stops the whole scan and is only logged.
                Debug.LogError("[LogManager][CleanOldLogs] Can not delete olfer logs. Exception: " + ex.Message);
            }

        }

        /// <summary>
        /// Get custom file names which are defined by developer.
        /// </summary>
        /// <returns></returns>
        private List<string> GetCustomLogPath()
        {
            var customLogArray = new List<string>();
            try
            {
                if (logParameter != null)
                {
                    // Also refreshes the cached logFolderPath, which the other methods combine
                    // file names with.
                    logFolderPath = logParameter.GetLogFolderPath();
                    if (Directory.Exists(logFolderPath))
                    {
                        var logFolderInfo = new DirectoryInfo(logFolderPath);
                        foreach (var file in logFolderInfo.GetFiles())
                        {
                            if (file.Name.StartsWith(logParameter.GetCustomLogNamePrefix()))
                            {
                                Debug.Log("[LogManager][GetCustomLogPath] Add custom log file: " + file.Name);
                                customLogArray.Add(file.FullName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, returns whatever was collected before the exception.
                Debug.LogError(string.Format("[LogManager][GetCustomLogPath] Failed to get custom log path. Exception message: {0} and inner exception: {1}", ex.Message, ex.InnerException));
            }

            return customLogArray;
        }
        protected virtual int GetTicketNumber()
        {
            // Unity's integer Range excludes the upper bound, so tickets are four-digit numbers
            // from 1000 to 9999 and can repeat.
            return UnityEngine.Random.Range(1000, 10000);
        }

        /// <summary>
        /// Get room identity from LogParameter.
        /// </summary>
        /// <returns></returns>
        public string GetRoomIdentity()
        {
            if (logParameter != null)
            {
                return logParameter.GetRoomIdentity();
            }
            // Returns an empty string when no parameter object is set.
            return "";
        }


        public bool IsRecordingVoiceLog()
        {
            return isRecording;
        }

        public void StartRecordingVoiceLog(Action recordCompletelyCallback)
        {
            Debug.Log("[LogManager][StartRecordingVoiceLog]");
            // Any earlier recording or clip is dropped before a new one starts.
            voiceLogAudioData.Clear();
            voiceLogAudioDataLength = 0;
            voiceLogAudioClip = null;
            MicrophoneRecordingManager.StartRecording();

            micAudioClip = MicrophoneRecordingManager.GetRecordedClip();

            if (micAudioClip != null)
            {
                micPrevPos = 0;
                micLoopCnt = 0;
                readAbsPos = -1;
                // Example: a clip of 44100 samples gives chunks of 441 floats.
                bufferLength = micAudioClip.samples / 100;
                isRecording = true;
                StartCoroutine(RecordingVoiceLogCoroutine(recordCompletelyCallback));
            }
            else
            {
                // When no clip is available, the callback runs right away, before this method
                // returns.
                isRecording = false;
                if (recordCompletelyCallback != null)
                {
                    recordCompletelyCallback();
                }
            }
        }

        public void StopRecordingVoiceLog()
        {
            Debug.Log("[LogManager][StopRecordingVoiceLog]");
            // Only clears the flag; the coroutine sees it on its next frame, reads the tail,
            // builds the clip and then runs the callback.
            isRecording = false;
        }

        /// <summary>
        /// Reads the looping microphone clip into chunks each frame, tracking wrap-around to keep
        /// an absolute position. After the loop ends it reads the remaining tail and converts
        /// everything into voiceLogAudioClip before running the callback.
        /// </summary>
        private IEnumerator RecordingVoiceLogCoroutine(Action recordCompletelyCallback)
        {
            int writingLocationInSamples = 0;
            int currentLocationInsamples = 0;
            float elapsedTime = 0f;
            while (isRecording)
            {

                writingLocationInSamples = MicrophoneRecordingManager.GetWritingPositionInSamples();
                if (writingLocationInSamples < micPrevPos)
                {
                    // A smaller writing position than in the previous frame means the microphone
                    // wrapped to the start of the clip.
                    micLoopCnt++;
                }

                //compare with the position of the previous frame
                micPrevPos = writingLocationInSamples;

                //mic's current position in samples
                currentLocationInsamples = micLoopCnt * micAudioClip.samples + writingLocationInSamples;

                if (readAbsPos == -1)
                {
                    // Anchors reading at the position first seen, so the voice log starts when the
                    // coroutine first runs.
                    readAbsPos = currentLocationInsamples;
                }
                // Moves ahead by bufferLength / channels sample frames, since one chunk holds that
                // many frames; a stereo chunk of 882 floats moves 441 frames.
                int readNextSubClipLocInSamples = readAbsPos + bufferLength / micAudioClip.channels;

                // Reads at most one chunk per frame, and only once the whole chunk lies behind the
                // writing position.
                if (readNextSubClipLocInSamples < currentLocationInsamples)
                {
                    float[] buffer = new float[bufferLength];
                    // The absolute position is taken modulo the clip length to get the offset
                    // inside the looping clip.
                    micAudioClip.GetData(buffer, readAbsPos % micAudioClip.samples);
                    voiceLogAudioData.Add(buffer);
                    voiceLogAudioDataLength = voiceLogAudioDataLength + buffer.Length;

                    //next sub-clip's start position
                    readAbsPos = readNextSubClipLocInSamples;
                }

                elapsedTime = elapsedTime + Time.deltaTime;
                // The recording also ends once summed frame time reaches the cap.
                if(elapsedTime>=maxVoiceLogRecordingTime)
                {
                    isRecording = false;
                }
                yield return null;
            }

            writingLocationInSamples = MicrophoneRecordingManager.GetWritingPositionInSamples();
            if (writingLocationInSamples < micPrevPos)
            {
                micLoopCnt++;
            }

            //compare with the position of the previous frame
            micPrevPos = writingLocationInSamples;
            //mic's current position in samples
            currentLocationInsamples = micLoopCnt * micAudioClip.samples + writingLocationInSamples;
            // Whatever lies between the last read and the current position is read in one piece,
            // with frames times channels giving the float count.
            float[] bufferLastPart = new float[(currentLocationInsamples - readAbsPos) * micAudioClip.channels];
            micAudioClip.GetData(bufferLastPart, readAbsPos % micAudioClip.samples);
            voiceLogAudioData.Add(bufferLastPart);
            voiceLogAudioDataLength = voiceLogAudioDataLength + bufferLastPart.Length;

            voiceLogAudioClip = ConvertVoiceDataToClip(voiceLogAudioData, voiceLogAudioDataLength);

            if (recordCompletelyCallback != null)
            {
                recordCompletelyCallback();
            }
        }

        private AudioClip ConvertVoiceDataToClip(List<float[]> voiceData, int voiceDataTotalLength)
        {
            int offset = 0;
            // Returns null when nothing was recorded.
            if (voiceData!=null && voiceDataTotalLength>0)
            {
                var voiceFloat = new float[voiceDataTotalLength];

                foreach(var buffer in voiceLogAudioData)
                {
                    buffer.CopyTo(voiceFloat, offset);
                    offset = offset + buffer.Length;
                }

                // The length in frames is the total floats divided by channels, so 88200 stereo
                // floats give 44100 frames; channels and frequency are taken from the microphone
                // clip.
                var voiceClip = AudioClip.Create("VoiceLogClip", voiceDataTotalLength / micAudioClip.channels, micAudioClip.channels, micAudioClip.frequency, false);
                voiceClip.SetData(voiceFloat, 0);

                return voiceClip;
            }

            return null;
        }

        private string SaveVoiceLogAudioClipToFile(AudioClip inClip, int ticketNum)
        {
            string result = "";
            if (inClip != null)
            {
                // The file goes into the log folder with the log prefix, so CleanOldLogs later
                // treats it like any other log.
                result = Path.Combine(logParameter.GetLogFolderPath(), logParameter.GetLogNamePrefix() + "voice_" + ticketNum + ".wav");
                Debug.Log("[LogManager][SaveVoiceLogAudioClipToFile] Save voice log: " + result);
                
                try
                {
                    // An older file for the same ticket is deleted first, so it is replaced by the
                    // new recording.
                    if (File.Exists(result))
                    {
                        Debug.Log("[LogManager][SaveVoiceLogAudioClipToFile] Voice log file " + result + " exists. Try to delete.");
                        File.Delete(result);
                    }
                }
                catch(Exception ex)
                {
                    Debug.LogError("[LogManager][SaveVoiceLogAudioClipToFile] Failed to delete voice log file. " + ex.Message);
                    return result;
                }

                // Written in the clip's own channel count and frequency.
                AudioFileWriter.AudioClipToFile(inClip, result, new WaveFormat(inClip.channels, inClip.frequency));
            }

            return result;
        }

        public void DeleteVoiceLogAudioClip()
        {
            Debug.Log("[LogManager][DeleteVoiceLogAudioClip] Delete voice log audio clip.");
            // Clears only the in-memory data; a wav file already on disk is left in place.
            voiceLogAudioData.Clear();
            voiceLogAudioDataLength = 0;
            voiceLogAudioClip = null;
        }
    }
}

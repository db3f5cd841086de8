/*
 * Collects launch-time options and meeting room details from whichever source the platform offers:
 * desktop command-line arguments, a URL deep link, or an Android intent extra. LoadExtendArguments
 * must run first on desktop, because it stores the argument array that LoadPcDirectLaunch walks
 * and it resets LoginRoom and the detected-flag mask. Every source ends in ParseLinkIntoRoomInfo,
 * which splits the query into key=value pairs and writes them into the shared static LoginRoom and
 * personal-space fields. Once a room id plus a host or guest code has been seen, later parses are
 * refused until ClearRoomInfoCache drops the cached room.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using CompanionApi;

namespace VRMeeting
{
    /// <summary>
    /// Values are distinct powers of two so several can be OR-ed into one mask, e.g. ViewerMode and
    /// ViewerDebug together give 0x5.
    /// </summary>
    public enum ExtendArgument
    {
        ViewerMode   = 0x1,
        NewLobby     = 0x2,
        ViewerDebug  = 0x4,
        /// <summary>
        /// Has no entry in ArgumentMap, so LoadExtendArguments never sets this bit and
        /// GetArgumentString returns an empty string for it.
        /// </summary>
        ViewerProxy  = 0x8,
    }

    /// <summary>
    /// Check application parameter and startup agument
    /// </summary>
    public static class ExtendArgumentUtils
    {
        /// <summary>
        /// Argument mapping list
        /// </summary>
        private static Dictionary<ExtendArgument, string> ArgumentMap = new Dictionary<ExtendArgument, string>()
        {
            { ExtendArgument.ViewerMode, "--ViewerMode" },
            { ExtendArgument.NewLobby, "--NewLobby" },
            { ExtendArgument.ViewerDebug, "--ViewerDebug" },
        };

        // OS specific URL deep link schemes
        private static readonly string[] KEY_DEEPLINK_SCHEME = new string[] { "vivesyncuri", "vivelofiuri" };

        /// <summary>
        /// parse url into room info keys
        /// format: XXXXXX://JoinMeetingRoom/Login?sharesession=1?room=<roomId>&hc=<hostCode>&gc=<guestCode>&depot=<depot>&tk=<Token>
        /// </summary>
        private const string KEY_SYNCURL = "syncurl";
        /// <summary>
        /// These query keys are matched exactly and case-sensitively by FillRoomInfoFromKeyValue:
        /// room, hc, gc and tk fill LoginRoom (tk goes into SearchKey), ps and psr fill the
        /// personal-space targets, and type sets the recurrent flag; syncurl names the Android
        /// intent extra read by LoadMobileIntent.
        /// </summary>
        private const string KEY_ROOM = "room";
        private const string KEY_GC = "gc";
        private const string KEY_HC = "hc";
        private const string KEY_TK = "tk";
        private const string KEY_PS = "ps";
        private const string KEY_PSR = "psr";
        private const string KEY_TYPE = "type";
        /// <summary>
        /// Only this exact type value marks the room recurrent; any other value clears IsRecurrent.
        /// </summary>
        private const string ROOMTYPE_RECURRENT = "rec";

        /// <summary>
        /// Filled by LoadExtendArguments and null until then; LoadPcDirectLaunch does nothing while
        /// it is null.
        /// </summary>
        public static string[] args = null;
        /// <summary>
        /// Bit mask of the ExtendArgument flags found on the command line, rebuilt from zero on
        /// each LoadExtendArguments call.
        /// </summary>
        private static int detectArgs = 0;
        /// <summary>
        /// Shared target of every parser: replaced by LoadExtendArguments, set to null by
        /// ClearRoomInfoCache and recreated on demand by ParseLinkIntoRoomInfo.
        /// </summary>
        public static CmdLoginRoom LoginRoom = null;
        /// <summary>
        /// Set only when a parse yields a room id together with a host or guest code; while it is
        /// true, further links are ignored.
        /// </summary>
        private static bool bHasRoomInfo = false;
        public static string targetRoomType = "";
        private static string targetPersonalSpace = string.Empty;
        /// <summary>
        /// Host's personal space to move to after the room countdown, taken from the psr key.
        /// </summary>
        private static string targetPersonalSpaceASAP = string.Empty;
        /// <summary>
        /// Holds the literal text fastpass once a bare fastpass query segment is parsed;
        /// BHasFastPassTicket only tests it for emptiness, and ClearRoomInfoCache leaves it set.
        /// </summary>
        private static string bHasFastPassTicket = string.Empty;
        

        //-----------------------------------------------------
        // methods
        //-----------------------------------------------------
        /// <summary>
        /// Check if start up arguments have room details
        /// </summary>
        /// <returns></returns>
        public static bool BParseRoomInfo
        {
            get { return bHasRoomInfo; }
        }

        public static string TargetPersonalSpace
        {
            get { return targetPersonalSpace; }
        }

        /// <summary>
        /// Check if 'personal space' is sent as argument
        /// The concept is: the person who sent the 'personal space' calls HostJoin UI from lobby's collider.
        /// Then this Player A invites Player B by sending 'personal space' info.
        /// When Player B uses this info, application flow should skip 'Lobby(choose personal space or meeting room)' 
        /// and directly enter personal space.
        /// </summary>
        public static bool BForceJoinPersonalSpace
        {
            // Always false, so DumpExtendRoomInfo never logs TargetPersonalSpace even when a ps
            // value was parsed.
            get { return false; }
        }

        public static string TargetPersonalSpaceASAP
        {
            get { return targetPersonalSpaceASAP; }
        }

        /// <summary>
        /// When 'personal space asap(ps)' is sent as launch parameter, we probably want to move to that host's space after
        /// the room's countdown ends.
        /// </summary>
        public static bool BForceJoinPersonalSpaceASAP
        {
            // True as soon as any parsed link carried a non-empty psr value.
            get { return !string.IsNullOrEmpty(targetPersonalSpaceASAP); }
        }

        /// <summary>
        /// When launching with a fast pass ticket, we can connect to room lobby directly without going through
        /// room list UI.
        /// </summary>
        public static bool BHasFastPassTicket
        {
            get { return !string.IsNullOrEmpty(bHasFastPassTicket); }
        }

        /// <summary>
        /// Checks if specific parameter is available in command line
        /// </summary>
        public static bool LoadExtendArguments()
        {
            // A fresh LoginRoom discards room fields from earlier parses, while bHasRoomInfo keeps
            // whatever value it had.
            LoginRoom = new CmdLoginRoom();
            detectArgs = 0;

            // Element 0 is the executable path; the array is kept in args for LoadPcDirectLaunch.
            args = System.Environment.GetCommandLineArgs();
            List<ExtendArgument> keyList = new List<ExtendArgument>(ArgumentMap.Keys);

            Debug.Log("[ExtendArgumentUtils::LoadExtendArguments] args: " + args.Length);

            bool isFindAny = false;
            // Each argument is compared with every mapped switch by exact string equality, and the
            // first match ORs its flag into detectArgs, so --ViewerMode --ViewerDebug leaves 0x5;
            // unmatched arguments such as room links are skipped here.
            for (int i = 0; i < args.Length; i++)
            {
                for (int j = 0; j < keyList.Count; j++)
                {
                    string v = ArgumentMap[keyList[j]];
                    if (v == args[i])
                    {
                        Debug.Log("[ExtendArgumentUtils] Find command: " + v);
                        detectArgs |= (int)keyList[j];
                        isFindAny = true;
                        break;
                    }
                }
            }

            // True if at least one mapped switch was present; a switch given twice just sets the
            // same bit again.
            return isFindAny;
        }

        /// <summary>
        /// Try to load 'roominfo' parameter from launch argument.
        /// </summary>
        public static void LoadPcDirectLaunch()
        {
            Debug.Log("[ExtendArgumentUtils::LoadPcDirectLaunch] ");

            // Needs LoadExtendArguments to have stored the argument array first.
            if (args == null)
            {
                return;
            }

            for (int i = 0; i < args.Length; i++)
            {
                // index '0' is path. see ref below.
                // https://docs.unity3d.com/ScriptReference/Environment-commandLine.html
                if (i > 0 && !bHasRoomInfo)
                {
                    // Index 0 is skipped, and once a room is found the remaining arguments are
                    // ignored; arguments containing info? are parsed as a plain link, everything
                    // else as a path whose last segment may be Base64.
                    if (args[i].Contains("info?"))
                    {
                        ParseLinkIntoRoomInfo(args[i]);
                    }
                    else {
                        // Plain switches such as --ViewerMode contain no slash and are rejected at
                        // once by the Base64 path.
                        ParseSyncRoomInfoWithBase64(args[i]);
                    }
                }
            }

        }


        /// <summary>
        /// Try to load roominfo from OS specific deeplink.
        /// Currently we only check 'absoluteURL' and 'GetNativeDataString'
        /// </summary>
        /// <returns>true: get at least one URI source. false: nothing found.</returns>
        public static bool LoadMobileDeepLink()
        {
            Debug.Log("[ExtendArgumentUtils::LoadMobileDeepLink] ");
            var strUrl = "";
            // The Unity activation URL takes precedence; the native data string is tried only when
            // the URL lacks a known scheme.
            if (IsDeepLinkUriAvailable(Application.absoluteURL))
            {
                strUrl = Application.absoluteURL;
            }
            else
            {
                var str = GetNativeDataString();
                if (IsDeepLinkUriAvailable(str))
                {
                    strUrl = str;
                }
            }

            // When neither source qualifies, strUrl stays empty and the parse returns false.
            return ParseLinkIntoRoomInfo(strUrl);
        }

        /// <summary>
        /// Try to load room info from Android Intent.
        /// </summary>
        /// <returns></returns>
        public static bool LoadMobileIntent()
        {
            Debug.Log("[ExtendArgumentUtils::LoadMobileIntent] ");
            // An absent extra yields an empty string, so the result is false.
            return ParseLinkIntoRoomInfo(GetValueFromIntentByKey(KEY_SYNCURL));
        }

        public static void DumpExtendRoomInfo()
        {
            Debug.Log("[ExtendArgumentUtils::DumpExtendRoomInfo] URL:" + Application.absoluteURL);
            Debug.Log("[ExtendArgumentUtils::DumpExtendRoomInfo] NativeDataString:" + GetNativeDataString());
            Debug.Log("[ExtendArgumentUtils::DumpExtendRoomInfo] Has room info:" + BParseRoomInfo + ", Has PS info:" + BForceJoinPersonalSpace + ", Has PSR info:" + BForceJoinPersonalSpaceASAP);

            if (LoginRoom != null)
            {
                // Host and guest codes are logged only as presence flags, not as their values.
                Debug.LogFormat("[ExtendArgumentUtils::DumpExtendRoomInfo] RoomID:{0}, hc:{1}, gc:{2}, tk:{3}, isRecurrent:{4}"
                    , LoginRoom.RoomId, !string.IsNullOrEmpty(LoginRoom.HostCode), !string.IsNullOrEmpty(LoginRoom.GuestCode), LoginRoom.SearchKey, LoginRoom.IsRecurrent);
            }
            else
            {
                Debug.LogError("[ExtendArgumentUtils::DumpExtendRoomInfo] Unexpected case. Info is null");
            }

            if (BForceJoinPersonalSpace)
            {
                Debug.Log("[ExtendArgumentUtils::DumpExtendRoomInfo] PS:" + TargetPersonalSpace);
            }

            if (BForceJoinPersonalSpaceASAP)
            {
                Debug.Log("[ExtendArgumentUtils::DumpExtendRoomInfo] PSR:" + TargetPersonalSpaceASAP);
            }
        }

        /// <summary>
        /// Check if url contains room info keys.
        /// Parse from url into room info if keys are found.
        /// </summary>
        /// <param name="inputUrl"></param>
        /// <returns></returns>
        private static bool ParseLinkIntoRoomInfo(string inputUrl)
        {
            // Returns false only for empty input or when a room is already cached; any other input
            // returns true even if no room details were found.
            if (string.IsNullOrEmpty(inputUrl))
            {
                Debug.LogError("[ExtendArgumentUtils::ParseLinkIntoRoomInfo] inputUrl is null.");
                return false;
            }

            Debug.Log("[ExtendArgumentUtils::ParseLinkIntoRoomInfo] dataLength:" + inputUrl.Length);

            if (bHasRoomInfo)
            {
                Debug.LogError("[ExtendArgumentUtils::ParseLinkIntoRoomInfo] Room info already there.");
                return false;
            }

            // LoginRoom may be null after ClearRoomInfoCache, so it is recreated before any field
            // is written.
            if (LoginRoom == null)
            {
                LoginRoom = new CmdLoginRoom();
            }

            var param = inputUrl.Split('?');

            string resKey = "";
            string resValue = "";

            if (param != null && param.Length >= 2 && !string.IsNullOrEmpty(param[1]))
            {
                var arg1 = param[1].Split('&');

                for (int i = 0; i < arg1.Length; i++)
                {
                    // A bare fastpass segment has no '=' and is recorded as a flag instead of
                    // being split.
                    if (string.Compare(arg1[i], "fastpass") == 0)
                    {
                        bHasFastPassTicket = "fastpass";
                        Debug.LogFormat("[ExtendArgumentUtils::ParseLinkIntoFastPassInfo] Find fast-pass ticket: {0}", bHasFastPassTicket);
                        continue;
                    }

                    SeperateKeyValue(arg1[i], out resKey, out resValue);
                    // Segments without a value produce an empty key and value, which fall to the
                    // default branch and change nothing.
                    FillRoomInfoFromKeyValue(resKey, resValue);
                }

                Debug.LogFormat("[ExtendArgumentUtils::ParseLinkIntoRoomInfo] RoomID:{0}", LoginRoom.RoomId);
                // With room=7 and hc=5 both tests pass and bHasRoomInfo becomes true; a room id
                // alone, or codes without a room, leave it false so a later source can still fill
                // the room in.
                if (!string.IsNullOrEmpty(LoginRoom.RoomId))
                {
                    if (!string.IsNullOrEmpty(LoginRoom.HostCode) || !string.IsNullOrEmpty(LoginRoom.GuestCode))
                    {
                        Debug.Log("[ExtendArgumentUtils::ParseLinkIntoRoomInfo] Find room info.");
                        bHasRoomInfo = true;
                    }
                }
            }

            return true;
        }

        public static void ClearRoomInfoCache()
        {
            // Acts only when a room was cached; the personal-space targets, the fast-pass marker
            // and targetRoomType are left as they are.
            if (bHasRoomInfo)
            {
                Debug.Log("[ExtendArgumentUtils::ClearRoomInfoCache]");
                LoginRoom = null;
                bHasRoomInfo = false;
            }
        }

        /// <summary>
        /// Checks if specific parameter is available in command line
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static bool IsContainArgument(ExtendArgument arg)
        {
            // ViewerMode and NewLobby always report true, whatever the command line held; other
            // flags are tested against detectArgs, e.g. ViewerDebug (0x4) against a mask of 0x5
            // gives 0x4, so true.
            if (arg == ExtendArgument.ViewerMode)
            {
                return true;
            }

            if (arg == ExtendArgument.NewLobby)
            {
                return true;
            }
            
            if ((detectArgs & (int)arg) == 0)
            {
                return false;
            }
            return true;
        }

        public static string GetArgumentString(ExtendArgument arg)
        {
            // Unmapped flags yield an empty string instead of throwing.
            if ( ArgumentMap.ContainsKey(arg) )
            {
                return ArgumentMap[arg];
            }
            return "";
        }

        private static bool ParseSyncRoomInfoWithBase64(string szArg)
        {
            var lastIndexSlash = szArg.LastIndexOf("/");
            if ( lastIndexSlash == -1)
            {
                return false;
            }

            var strNew = szArg.Substring(lastIndexSlash + 1, (szArg.Length - lastIndexSlash - 1));
            string strDecode;
            string strCmd = szArg.Substring(0, lastIndexSlash + 1);

            try
            {
                strDecode = Encoding.UTF8.GetString(Convert.FromBase64String(strNew));
            }
            catch (Exception e)
            {
                // Text that is not valid Base64 is used unchanged, so a plain query after the last
                // slash still reaches the link parser.
                Debug.LogFormat("[ExtendArgumentUtils:ParseSyncRoomInfoWithBase64] Parse exception: {0}", e.StackTrace);
                strDecode = strNew;
            }

            return ParseLinkIntoRoomInfo(strCmd + strDecode);
        }


        /// <summary>
        /// Input: a=1
        /// Coutput: key="a", value="1"
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private static void SeperateKeyValue(string data, out string key, out string value)
        {
            key = "";
            value = "";
            if (data != null && data.Contains("="))
            {
                // The key is the text before the first '=' and the value is everything after it,
                // so hc=ab=c gives key hc and value ab=c; a trailing '=' as in hc= leaves both
                // empty.
                var index = data.IndexOf("=");
                if (index < (data.Length - 1))
                {
                    key = data.Split('=')[0];
                    value = data.Substring(index + 1);
                }
                else
                {
                    Debug.LogError("[ExtendArgumentUtils::SeperateKeyValue] Index unexpected.");
                }
            }
            else
            {
                Debug.LogError("[ExtendArgumentUtils::SeperateKeyValue] Unexpect case:" + data);
            }
        }

        private static void FillRoomInfoFromKeyValue(string key, string value)
        {
            // Unknown keys are logged and ignored; a repeated key overwrites the earlier value.
            switch (key)
            {
                case KEY_ROOM:
                    LoginRoom.RoomId = value;
                    break;
                case KEY_HC:
                    LoginRoom.HostCode = value;
                    break;
                case KEY_GC:
                    LoginRoom.GuestCode = value;
                    break;
                case KEY_TK:
                    LoginRoom.SearchKey = value;
                    break;
                case KEY_PS:
                    targetPersonalSpace = value;
                    break;
                case KEY_PSR:
                    targetPersonalSpaceASAP = value;
                    break;
                case KEY_TYPE:
                    HandleRoomTypeParsing(value);
                    break;
                default:
                    Debug.Log("[ExtendArgumentUtils::ParseMobileDeepLinkInfo] Unexpect key:" + key);
                    break;
            }
        }

        private static string GetValueFromIntentByKey(string key)
        {
            // The Windows editor has no Android activity, so this returns empty before any Java
            // call.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                return "";
            }

            Debug.Log("[ExtendArgumentUtils][GetValueFromIntentByKey] key: " + key);

            // Reads the launching Intent of the current Unity activity through the Java bridge and
            // returns its string extra for the key, or empty when the extra is absent.
            var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activityInstance = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            var intent = activityInstance.Call<AndroidJavaObject>("getIntent");
            if (intent.Call<bool>("hasExtra", key))
            {
                string strValue = intent.Call<AndroidJavaObject>("getExtras").Call<string>("getString", key);
                Debug.Log("[ExtendArgumentUtils][GetValueFromIntentByKey] value: " + strValue);
                return strValue;
            }
            Debug.LogError("[ExtendArgumentUtils][GetValueFromIntentByKey] hasExtra is false key:" + key);

            return "";
        }

        /// <summary>
        /// Unused for mobile. Use Easy Deeplink plugin for mobile.
        /// </summary>
        /// <returns></returns>
        private static string GetNativeDataString()
        {
            // Always empty, so LoadMobileDeepLink relies on Application.absoluteURL alone.
            return "";
        }

        private static bool IsDeepLinkUriAvailable(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            var isAvailable = false;

            // A match anywhere in the string counts, not only at the scheme position, and any one
            // of the listed schemes is enough.
            for (int i = 0; i < KEY_DEEPLINK_SCHEME.Length; i++)
            {
                if (value.Contains(KEY_DEEPLINK_SCHEME[i]))
                {
                    isAvailable = true;
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// Figure out whether this from link is for recurrent room or not.
        /// The feature only defined in mobile spec.
        /// PC fastpass can also use this to distinguish.
        /// </summary>
        /// <param name="value"></param>
        private static void HandleRoomTypeParsing(string value)
        {
            targetRoomType = value;
            // An empty type, or any value other than rec, leaves IsRecurrent false; the raw value
            // is still kept in targetRoomType.
            if (string.IsNullOrEmpty(targetRoomType))
            {
                Debug.LogError("[ExtendArgumentUtils][HandleRoomTypeParsing] Un-expected room type. value:" + value);
                LoginRoom.IsRecurrent = false;
            }
            else
            {
                if (targetRoomType == ROOMTYPE_RECURRENT)
                {
                    LoginRoom.IsRecurrent = true;
                }
                else
                {
                    LoginRoom.IsRecurrent = false;
                }
            }
        }
    }
}

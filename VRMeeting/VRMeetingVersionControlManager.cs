/*
 * Checks whether this app's major.minor version is new enough for the version reported by the web
 * service and reports the result through caller-supplied callbacks. A caller starts a check with
 * CheckVersion (server version only, which picks the success or fail callback) or
 * CheckServerClientVersion (server plus latest client, which always calls success and leaves the
 * verdicts in IsServerVersionValid and IsClientVersionValid). Both reset the web request URL, fire
 * an asynchronous request and stash the callbacks in fields, so the response handlers can reach
 * them later. A new check replaces the stored callbacks of any check still waiting for its
 * response.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace VRMeeting
{
    public class VRMeetingVersionControlManager : MonoBehaviour {
        /// <summary>
        /// Starts true and stays true until a two-version check proves otherwise; the
        /// single-version check never writes it.
        /// </summary>
        private bool isServerVersionValid = true;
        public bool IsServerVersionValid
        {
            get { return isServerVersionValid; }
        }
        private bool isClientVersionValid = true;
        public bool IsClientVersionValid
        {
            get { return isClientVersionValid; }
        }

        /// <summary>
        /// Set only by the two-version check, to the server major and minor joined with no
        /// separator.
        /// </summary>
        private string releaseNoteVersion = string.Empty;
        public string ReleaseNoteVersion
        {
            get { return releaseNoteVersion; }
        }

        private static VRMeetingVersionControlManager versionControlManager;
        private UnityAction<string> getServerVersionFailCallback;
        private UnityAction checkVersionSuccessCallback;
        private UnityAction checkVersionFailCallback;

        /// <summary>
        /// Lazily finds the scene's component and caches it in a static field; Unity's overloaded
        /// bool test also treats a destroyed object as missing, so a new lookup runs after the
        /// cached one is destroyed, and null is returned (with an error logged) when none exists.
        /// </summary>
        public static VRMeetingVersionControlManager instance
        {
            get
            {
                if (!versionControlManager)
                {
                    versionControlManager = FindObjectOfType(typeof(VRMeetingVersionControlManager)) as VRMeetingVersionControlManager;

                    if (!versionControlManager)
                    {
                        Debug.LogError("There need to be one active VRMeetingVersionControlManager script on a GameObject in your scene.");
                    }
                }

                return versionControlManager;
            }
        }

        /// <summary>
        /// The three callbacks must be non-null, because the handlers invoke them without checks.
        /// </summary>
        public void CheckVersion(UnityAction checkVersionSuccessCallback, UnityAction checkVersionFailCallback, UnityAction<string> getServerVersionFailCallback)
        {
            this.checkVersionSuccessCallback = checkVersionSuccessCallback;
            this.checkVersionFailCallback = checkVersionFailCallback;
            this.getServerVersionFailCallback = getServerVersionFailCallback;
            // Resets the server URL before the request is built, so the request is sent to the
            // address that ResetServerUrl sets.
            WebRequestManager.Instance.ResetServerUrl();
            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
            webServiceHelper.GetServerVersion(OnGetServerVersionSuccess, OnGetServerVersionFail);
        }

        // get server and latest client ver
        public void CheckServerClientVersion(UnityAction checkVersionSuccessCallback, UnityAction<string> getServerVersionFailCallback)
        {
            this.checkVersionSuccessCallback = checkVersionSuccessCallback;
            this.getServerVersionFailCallback = getServerVersionFailCallback;
            // Flags are set back to true before the request, so a failed request, or a response
            // whose parsing throws, leaves them true rather than keeping the previous verdicts.
            isClientVersionValid = true;
            isServerVersionValid = true;
            WebRequestManager.Instance.ResetServerUrl();
            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();
            webServiceHelper.GetServerAndLatestClientVersions(OnGetServerClientVersionSuccess, OnGetServerVersionFail);
        }

        /// <summary>
        /// Expects the wrapped response, with the versions under data; if deserializing throws,
        /// both versions fall back to the raw body with double quotes stripped, so a bare "2.3"
        /// string serves as both the server version and the latest client version.
        /// </summary>
        private void OnGetServerClientVersionSuccess(string inStr)
        {
            string tempServerVersion = inStr;
            string tempClientLatestVersion = inStr;
            PackedServerAndClientVersionModel serverAndClientVersionModel = null;
            try
            {
                serverAndClientVersionModel = JsonUtility.FromJson<PackedServerAndClientVersionModel>(inStr);
            }
            catch (Exception e)
            {
                Debug.LogError("[VRMeetingVersionControlManager] OnGetServerVersionSuccess exception : " + e.Message);
            }

            if (serverAndClientVersionModel != null)
            {
                tempServerVersion = serverAndClientVersionModel.data.serverVersion;
                tempClientLatestVersion = serverAndClientVersionModel.data.clientLatestVersion;
                Debug.Log("[VRMeetingVersionControlManager] tempServerVersion : " + tempServerVersion + ", latest client ver : " + tempClientLatestVersion);
            }
            else
            {
                tempServerVersion = tempServerVersion.Replace("\"", "");
                tempClientLatestVersion = tempClientLatestVersion.Replace("\"", "");
            }

            Debug.Log("[VRMeetingVersionControlManager] Get server version succeed: " + tempServerVersion);
            Debug.Log("[VRMeetingVersionControlManager] Get client version succeed: " + tempClientLatestVersion);
            // Any exception from parsing the version strings escapes here, and the success
            // callback is then never called.
            IsVersionValid(tempServerVersion, tempClientLatestVersion);
            // Runs whatever the verdict is; callers must read the two validity properties to tell
            // an outdated app from a current one.
            checkVersionSuccessCallback.Invoke();
        }

        /// <summary>
        /// Expects the unwrapped model, with serverVersion at the top level, unlike the two-version
        /// handler; the latest client version is only logged.
        /// </summary>
        private void OnGetServerVersionSuccess(string inStr)
        {
            string tempServerVersion = inStr;
            ServerAndClientVersionModel serverAndClientVersionModel = null;
            try
            {
                serverAndClientVersionModel = JsonUtility.FromJson<ServerAndClientVersionModel>(inStr);
            }
            catch (Exception e)
            {
                Debug.LogError("[VRMeetingVersionControlManager] OnGetServerVersionSuccess exception : " + e.Message);
            }

            if (serverAndClientVersionModel != null)
            {
                tempServerVersion = serverAndClientVersionModel.serverVersion;
                Debug.Log("[VRMeetingVersionControlManager] tempServerVersion : " + tempServerVersion + ", latest client ver : " + serverAndClientVersionModel.clientLatestVersion);
            }
            else
            {
                tempServerVersion = tempServerVersion.Replace("\"", "");
            }

            Debug.Log("[VRMeetingVersionControlManager] Get server version succeed: " + tempServerVersion);
            // Chooses exactly one of the stored success or fail callbacks from the single
            // comparison.
            if (IsVersionValid(tempServerVersion))
            {
                checkVersionSuccessCallback.Invoke();
            }
            else
            {
                checkVersionFailCallback.Invoke();
            }
        }

        /// <summary>
        /// Shared failure path for both checks; it forwards the error text to the caller.
        /// </summary>
        private void OnGetServerVersionFail(string errorMsg)
        {
            Debug.LogError("[VRMeetingVersionControlManager] Get server version error: " + errorMsg);
            getServerVersionFailCallback.Invoke(errorMsg);
        }

        /// <summary>
        /// Valid when the app major is higher, or the majors match and the app minor is equal or
        /// higher; for example, app 3.0 against server 2.9 passes, and app 2.1 against server 2.3
        /// fails because the minor 1 is less than 3.
        /// </summary>
        private bool IsVersionValid(string serverVersionString)
        {
            // Only the first two dot-separated parts are read, so "2.3.7" compares as 2.3; a
            // string without a dot throws IndexOutOfRangeException and a non-numeric part throws
            // FormatException.
            string[] serverVersions = serverVersionString.Split('.'); //serverVersion will from api
            uint serverMajorVersion = (uint)int.Parse(serverVersions[0]);
            uint serverMinorVersion = (uint)int.Parse(serverVersions[1]);

            uint appMajorVersion = Version.majorVersion;
            uint appMinorVersion = Version.minorVersion;

            Debug.Log("[VRMeetingVersionControlManager] Server Major Version: " + serverMajorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] Server Minor Version: " + serverMinorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] App Full Version: " + Version.GetFullVersion());
            Debug.Log("[VRMeetingVersionControlManager] App Major Version: " + appMajorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] App Minor Version: " + appMinorVersion.ToString());

            if (appMajorVersion > serverMajorVersion)
            {
                Debug.Log("[VRMeetingVersionControlManager] App version is valid!");
                return true;
            }
            else if (appMajorVersion == serverMajorVersion)
            {
                if (appMinorVersion >= serverMinorVersion)
                {
                    Debug.Log("[VRMeetingVersionControlManager] App version is valid!");
                    return true;
                }
                else
                {
                    Debug.LogError("[VRMeetingVersionControlManager] App version is not valid!");
                    return false;
                }
            }
            else
            {
                Debug.LogError("[VRMeetingVersionControlManager] App version is not valid!");
                return false;
            }
        }

        /// <summary>
        /// Applies the same major-then-minor rule twice, once against the server version and once
        /// against the latest client version, and records each result in its own flag instead of
        /// returning it.
        /// </summary>
        private void IsVersionValid(string serverVersionString, string clientVersionString)
        {
            string[] serverVersions = serverVersionString.Split('.'); //serverVersion will from api
            string[] clientVersions = clientVersionString.Split('.'); //latest client ver will from api

            //prepare check
            uint serverMajorVersion = (uint)int.Parse(serverVersions[0]);
            uint serverMinorVersion = (uint)int.Parse(serverVersions[1]);
            uint clientMajorVersion = (uint)int.Parse(clientVersions[0]);
            uint clientMinorVersion = (uint)int.Parse(clientVersions[1]);
            uint appMajorVersion = Version.majorVersion;
            uint appMinorVersion = Version.minorVersion;

            // For example, server 2.10 yields "210"; the digits are joined directly, with no dot
            // between them.
            releaseNoteVersion = serverMajorVersion.ToString() + serverMinorVersion.ToString();

            Debug.Log("[VRMeetingVersionControlManager] Server Major Version: " + serverMajorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] Server Minor Version: " + serverMinorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] Client Major Version: " + clientMajorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] Client Minor Version: " + clientMinorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] App Full Version: " + Version.GetFullVersion());
            Debug.Log("[VRMeetingVersionControlManager] App Major Version: " + appMajorVersion.ToString());
            Debug.Log("[VRMeetingVersionControlManager] App Minor Version: " + appMinorVersion.ToString());

            //check Server version
            if (appMajorVersion > serverMajorVersion)
            {
                Debug.Log("[VRMeetingVersionControlManager] App Server version is valid!");
                isServerVersionValid = true;
            }
            else if (appMajorVersion == serverMajorVersion)
            {
                if (appMinorVersion >= serverMinorVersion)
                {
                    Debug.Log("[VRMeetingVersionControlManager] App Server version is valid!");
                    isServerVersionValid = true;
                }
                else
                {
                    Debug.LogError("[VRMeetingVersionControlManager] App Server version is not valid!");
                    isServerVersionValid = false;
                }
            }
            else
            {
                Debug.LogError("[VRMeetingVersionControlManager] App Server version is not valid!");
                isServerVersionValid = false;
            }

            //check client version
            if (appMajorVersion > clientMajorVersion)
            {
                Debug.Log("[VRMeetingVersionControlManager] App Client version is valid!");
                isClientVersionValid = true;
            }
            else if (appMajorVersion == clientMajorVersion)
            {
                if (appMinorVersion >= clientMinorVersion)
                {
                    Debug.Log("[VRMeetingVersionControlManager] App Client version is valid!");
                    isClientVersionValid = true;
                }
                else
                {
                    Debug.LogError("[VRMeetingVersionControlManager] App Client version is not valid!");
                    isClientVersionValid = false;
                }
            }
            else
            {
                Debug.LogError("[VRMeetingVersionControlManager] App Client version is not valid!");
                isClientVersionValid = false;
            }
        }
    }

    /// <summary>
    /// JsonUtility maps these public field names directly to JSON keys, so renaming a field breaks
    /// deserialization of the matching key.
    /// </summary>
    [Serializable]
    public class ServerAndClientVersionModel
    {
        public string serverVersion;
        public string clientLatestVersion;
    }

    /// <summary>
    /// Wrapper shape read by the two-version check; only data is used, and version and error are
    /// parsed but never read here.
    /// </summary>
    [Serializable]
    public class PackedServerAndClientVersionModel
    {
        public string version;
        public string error;
        public ServerAndClientVersionModel data;
    }
}

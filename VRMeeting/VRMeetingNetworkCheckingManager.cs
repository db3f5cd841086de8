/*
 * Checks network reachability by probing two external sites in parallel, and the first one that
 * answers triggers a single health request to the meeting-area selector URL, whose success
 * publishes a positive NetworkCheckingEvent. Each failed probe is resent until its TimeoutCount
 * passes nMaxTimeoutRetry. When every external probe, or the health request, gives up, an error
 * event is raised, isCheckedFailed is set and a continue-or-quit menu is shown. The UrlInformation
 * records hold the state all callbacks share, so prepareUrlInformation must run before any
 * request, as StartChecking ensures. Separately, a coroutine polls a login validation request
 * every five seconds until it is stopped or answered with 401.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.WebRequest;
using VRMeeting.Menu;

namespace VRMeeting
{
    /// <summary>
    /// Scene singleton found through instance; its request callbacks and the error menu all run
    /// through this one object.
    /// </summary>
    public class VRMeetingNetworkCheckingManager : MonoBehaviour
    {
        #region Inspector Value
        /// <summary>
        /// Parent for the error menu; when the prefab has a CameraRigTracker, the menu's local pose
        /// is reset to this anchor's origin.
        /// </summary>
        [SerializeField]
        private Transform MessageConfirmMenuAnchor;
        #endregion

        #region Private Value
        /// <summary>
        /// Created lazily on the first network error and reused on any later one.
        /// </summary>
        private GameObject MessageConfirmMenu;
        /// <summary>
        /// Stays null until the first error; its null-ness gates the one-time menu setup and Open
        /// call.
        /// </summary>
        private CommonConfirmMessageMenuController MessageConfirmMenuController;

        VrMeetingWebServiceHelper vrMeetingWebServiceHelper;

        /// <summary>
        /// Per-target record that moves from Init to Checking, then to Success or Failed, and
        /// counts resends.
        /// </summary>
        private class UrlInformation
        {
            public string url;
            public WebRequestAPI webRequestAPI;
            public CallbackDefs.StringDelegate inCb;
            public CallbackDefs.StringDelegate inErrorCb;
            /// <summary>
            /// Number of resends already made; SendRequest allows another only while this is at
            /// most nMaxTimeoutRetry.
            /// </summary>
            public int TimeoutCount;

            public CheckingState checkingState;

            public enum CheckingState
            {
                Init,
                Checking,
                Success,
                Failed
            }
        }

        /// <summary>
        /// Matches the helper's request methods, so every target can be sent the same way through
        /// SendRequest.
        /// </summary>
        public delegate void WebRequestAPI(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrorCb);

        /// <summary>
        /// Index 0 and index 1 are hard-wired into the per-site callbacks, so the order built in
        /// prepareUrlInformation must not change.
        /// </summary>
        UrlInformation[] extUrlInformations;
        /// <summary>
        /// Its Init state means the health request has not started; that both allows the single
        /// health send and keeps external retries going.
        /// </summary>
        UrlInformation checkHealthInformation;
        /// <summary>
        /// Set only by OpenNetworkErrorMessage and never cleared, not even by a later health
        /// success.
        /// </summary>
        bool isCheckedFailed;


        /// <summary>
        /// Kept so that a restart or stop can end the running poll loop.
        /// </summary>
        Coroutine checkMultipleLoginCoroutine;

        private static int nMaxTimeoutRetry = 3;
        private static VRMeetingNetworkCheckingManager manager = null;

        /// <summary>
        /// Caches the found component; Unity's overloaded bool also treats a destroyed instance as
        /// missing and searches again. Returns null after logging when no active one exists.
        /// </summary>
        public static VRMeetingNetworkCheckingManager instance
        {
            get
            {
                if (!manager)
                {
                    manager = FindObjectOfType(typeof(VRMeetingNetworkCheckingManager)) as VRMeetingNetworkCheckingManager;

                    if (!manager)
                    {
                        Debug.LogError("There need to be one active VRMeetingNetworkCheckingManager script on a GameObject in your scene.");
                    }
                }

                return manager;
            }
        }



        #endregion


        #region External Function
        public bool IsCheckedFailed()
        {
            return isCheckedFailed;
        }
        #endregion


        #region MultilpeLogin
        /// <summary>
        /// Adds each frame's time and, once more than 5 s has gathered, sends a request and resets,
        /// so the first request goes out about 5 s after start. It loops until StopCoroutine, and
        /// it never waits for a reply, so replies may overlap.
        /// </summary>
        IEnumerator CheckMultipleLoginCoroutine()
        {
            float timer = 0.0f;
            var helper = new VrMeetingWebServiceHelper();

            while (true)
            {
                timer += Time.deltaTime;

                if (timer > 5.0f)
                {
                    helper.CheckValidateLoginRequest(OnCheckMultipleLoginComplete, OnCheckMultipleLoginError);
                    timer = 0.0f;
                }

                yield return null;
            }

        }

        void OnCheckMultipleLoginComplete(string inStr)
        {

        }

        /// <summary>
        /// Only a 401 ends polling; any other error is logged and the loop keeps requesting.
        /// </summary>
        void OnCheckMultipleLoginError(string inError)
        {
            Debug.LogError($"[VRMeetingNetworkCheckingManager][OnCheckMultipleLoginError] Error : {inError}");

            // UnAuthorized. Stop checking
            if (inError.Contains("401"))
            {
                StopCheckMultipleLogin();
            }

        }

        #endregion


        #region Private Function

        /// <summary>
        /// Publishes a failure event with the given message, then builds or reuses the menu; title,
        /// buttons, callbacks and Open are applied only when the controller is first fetched.
        /// </summary>
        void OpenNetworkErrorMessage(string message)
        {
            Debug.Log("[VRMeetingNetworkCheckingManager:OpenNetworkErrorMessage] Open");

            // External&internal network error
            // Trigger by network-check mechanism
            EventBus.TriggerEvent<NetworkCheckingEvent>(new NetworkCheckingEvent(false, message));
            // Set here so IsCheckedFailed reports failure from the moment the error is announced.
            isCheckedFailed = true;

            // Check if there's any generated instances
            if (MessageConfirmMenu == null)
            {
                // is null, instantiate it
                MessageConfirmMenu = Instantiate(
                    VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab,
                    MessageConfirmMenuAnchor);
            }

            var cameraRigTracker = MessageConfirmMenu.GetComponent<CameraRigTracker>();

            // A tracker would move the menu on its own, so it is turned off and the pose is zeroed
            // under the anchor before FaceToCameraRig is added.
            if (cameraRigTracker != null)
            {
                cameraRigTracker.enabled = false;

                var personalMenuTransform = MessageConfirmMenu.transform;
                personalMenuTransform.localPosition = Vector3.zero;
                personalMenuTransform.localRotation = Quaternion.identity;
                personalMenuTransform.localScale = Vector3.one;
            }


            var center = MessageConfirmMenu.AddComponent<FaceToCameraRig>();
            center.SetupDistance(2.0f, 1.6f, false);


            if (MessageConfirmMenuController == null)
            {
                MessageConfirmMenuController = MessageConfirmMenu.GetComponent<CommonConfirmMessageMenuController>();
                MessageConfirmMenuController.SetTitle("STRING_ErrorHandling_Network_Title_ServerDisconnection");
                MessageConfirmMenuController.SetMessage("STRING_ErrorHandling_Network_Message_UnableToConnectToServer", "");
                MessageConfirmMenuController.SetConfirmButtonText("STRING_MessageMenu_Button_ContinueAnyway");

                // Confirm closes the menu and asks the login UI to reset; cancel closes it and
                // quits the application.
                MessageConfirmMenuController.SetConfirmedCallback(
                    () =>
                    {
                        MessageConfirmMenuController.Close();
                        EventBus.TriggerEvent<VRMeeting.Events.UerLoginEvent.ResetViveportLoginUiEvent>(new VRMeeting.Events.UerLoginEvent.ResetViveportLoginUiEvent());
                    });

                MessageConfirmMenuController.SetCancelButtonText("STRING_MessageMenu_Button_Quit");

                MessageConfirmMenuController.SetCanceledCallback(
                    () =>
                    {
                        MessageConfirmMenuController.Close();
                        Application.Quit();
                    });

                MessageConfirmMenuController.Open();
            }
        }
        #endregion






        #region External Interface

        /// <summary>
        /// Rebuilds every record on each call, so a second call restarts with fresh counts and Init
        /// states. Late callbacks from an earlier run read the new records, because they index
        /// extUrlInformations when they fire.
        /// </summary>
        public void StartChecking()
        {
            Debug.Log("[VRMeetingNetworkCheckingManager:StartChecking]");
            prepareUrlInformation();
            SendExternalWebrequests();
        }

        /// <summary>
        /// Any running loop is stopped first, so only one poll loop is ever active.
        /// </summary>
        public void StartCheckMultipleLogin()
        {
            Debug.Log("[VRMeetingNetworkCheckingManager][StartCheckMultipleLogin]");

            // Stop Coroutine First
            if (checkMultipleLoginCoroutine != null)
            {
                StopCoroutine(checkMultipleLoginCoroutine);
                checkMultipleLoginCoroutine = null;
            }

            checkMultipleLoginCoroutine = StartCoroutine(CheckMultipleLoginCoroutine());


        }

        public void StopCheckMultipleLogin()
        {
            Debug.Log("[VRMeetingNetworkCheckingManager][StopCheckMultipleLogin]");

            if (checkMultipleLoginCoroutine != null)
            {
                StopCoroutine(checkMultipleLoginCoroutine);
                checkMultipleLoginCoroutine = null;
            }
        }
        #endregion

        #region Private Interface
        void prepareUrlInformation()
        {
            // The health URL is read from WebRequestManager at this moment, so a later change to
            // it is picked up only by the next StartChecking.
            vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();
            extUrlInformations = new UrlInformation[2];

            extUrlInformations[0] = new UrlInformation();
            extUrlInformations[0].TimeoutCount = 0;
            extUrlInformations[0].url = "https://www.google.com";
            extUrlInformations[0].webRequestAPI = new WebRequestAPI(vrMeetingWebServiceHelper.CheckGoogleRequest);
            extUrlInformations[0].inCb = new CallbackDefs.StringDelegate(OnCheckGoogleSuccess);
            extUrlInformations[0].inErrorCb = new CallbackDefs.StringDelegate(OnCheckGoogleFailed);
            extUrlInformations[0].checkingState = UrlInformation.CheckingState.Init;


            extUrlInformations[1] = new UrlInformation();
            extUrlInformations[1].TimeoutCount = 0;
            extUrlInformations[1].url = "https://www.baidu.com";
            extUrlInformations[1].webRequestAPI = new WebRequestAPI(vrMeetingWebServiceHelper.CheckBaiduRequest);
            extUrlInformations[1].inCb = new CallbackDefs.StringDelegate(OnCheckBaiduSuccess);
            extUrlInformations[1].inErrorCb = new CallbackDefs.StringDelegate(OnCheckBaiduFailed);
            extUrlInformations[1].checkingState = UrlInformation.CheckingState.Init;

            checkHealthInformation = new UrlInformation();
            checkHealthInformation.TimeoutCount = 0;
            checkHealthInformation.url = ManagerComponent<WebRequestManager>.Instance.MeetingAreaSelectorUrl;
            checkHealthInformation.webRequestAPI = new WebRequestAPI(vrMeetingWebServiceHelper.CheckHealthRequest);
            checkHealthInformation.inCb = new CallbackDefs.StringDelegate(OnCheckHealthSuccess);
            checkHealthInformation.inErrorCb = new CallbackDefs.StringDelegate(OnCheckHealthFailed);
            checkHealthInformation.checkingState = UrlInformation.CheckingState.Init;
        }

        #region WebRequest
        /// <summary>
        /// Both probes go out back to back without waiting; whichever answers first starts the
        /// health request.
        /// </summary>
        void SendExternalWebrequests()
        {
            foreach (UrlInformation urlInfo in extUrlInformations)
            {
                urlInfo.checkingState = UrlInformation.CheckingState.Checking;
                SendRequest(urlInfo);
            }
        }

        /// <summary>
        /// Returns true only when a request was actually sent, and callers add to TimeoutCount only
        /// in that case.
        /// </summary>
        bool SendRequest(UrlInformation urlInfo)
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:SendRequest] Url:{0} TimeoutCount:{1}", urlInfo.url, urlInfo.TimeoutCount);

            // With nMaxTimeoutRetry at 3, counts 0 to 3 each allow a send. That gives the first
            // request plus four resends; at count 4 this returns false and the target becomes
            // Failed.
            if (urlInfo.TimeoutCount <= nMaxTimeoutRetry)
            {
                urlInfo.webRequestAPI(urlInfo.inCb, urlInfo.inErrorCb);

                return true;
            }
            else
            {
                Debug.LogWarningFormat("[VRMeetingNetworkCheckingManager:SendRequest] TimeoutCount({0}) over {1} times", urlInfo.TimeoutCount, nMaxTimeoutRetry);
            }

            return false;
        }

        #region Check Google
        void OnCheckGoogleSuccess(string inData)
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:OnCheckGoogleSuccess] Response:{0}", inData);
            OnCheckExtSuccess(inData, extUrlInformations[0]);
        }


        void OnCheckGoogleFailed(string inData)
        {
            Debug.LogWarningFormat("[VRMeetingNetworkCheckingManager:OnCheckGoogleFailed] Response:{0}", inData);
            // The retry waits 0.3 s in a coroutine on this component, so it is dropped if the
            // object is disabled or destroyed first.
            StartCoroutine(DelayExecute(0.3f, () =>
            {
                OnCheckExtFailed(inData, extUrlInformations[0]);
            }));
        }

        #endregion

        #region Check Baidu
        void OnCheckBaiduSuccess(string inData)
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:OnCheckBaiduSuccess] Response:{0}", inData);
            OnCheckExtSuccess(inData, extUrlInformations[1]);
        }


        void OnCheckBaiduFailed(string inData)
        {
            Debug.LogWarningFormat("[VRMeetingNetworkCheckingManager:OnCheckBaiduFailed] Response:{0}", inData);
            StartCoroutine(DelayExecute(0.3f, () =>
            {
                OnCheckExtFailed(inData, extUrlInformations[1]);
            }));
        }
        #endregion
        /// <summary>
        /// One successful site is enough; a second success reaches SendCheckHealthRequest, which
        /// only logs that it is already checking.
        /// </summary>
        void OnCheckExtSuccess(string inData, UrlInformation urlInfo)
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:OnCheckExtSuccess] Url:{0} Response:{1}", urlInfo.url, inData);
            urlInfo.checkingState = UrlInformation.CheckingState.Success;
            SendCheckHealthRequest();
        }

        void OnCheckExtFailed(string inData, UrlInformation urlInfo)
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:OnCheckExtFailed] Url:{0} Response:{1}", urlInfo.url, inData);

            // Health check already started
            if (checkHealthInformation.checkingState != UrlInformation.CheckingState.Init)
            {
                return;
            }

            // Failed, resend if timeout
            if (SendRequest(urlInfo))
            {
                urlInfo.TimeoutCount++;
            }
            // Timeout limit, close
            else
            {
                urlInfo.checkingState = UrlInformation.CheckingState.Failed;

                // The menu shows only after every site has reached Failed. For example, with site
                // 0 Failed and site 1 still Checking, nothing is shown yet.
                if (CheckExtUrlAllFailed())
                {
                    OpenNetworkErrorMessage("Connect external network failed");
                }
            }
        }


        bool CheckExtUrlAllFailed()
        {
            foreach (UrlInformation urlInfo in extUrlInformations)
            {
                if (urlInfo.checkingState != UrlInformation.CheckingState.Failed)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// The Init guard sends the health request at most once per StartChecking, however many
        /// sites succeed.
        /// </summary>
        void SendCheckHealthRequest()
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:SendCheckHealthRequest] checkHealthState:{0}", checkHealthInformation.checkingState);

            if (checkHealthInformation.checkingState == UrlInformation.CheckingState.Init)
            {
                checkHealthInformation.checkingState = UrlInformation.CheckingState.Checking;
                SendRequest(checkHealthInformation);
            }
            else
            {
                Debug.LogFormat("[VRMeetingNetworkCheckingManager:SendCheckHealthRequest] Already checking");
            }
        }

        #region Check Health
        void OnCheckHealthSuccess(string inData)
        {
            Debug.LogFormat("[VRMeetingNetworkCheckingManager:OnCheckHealthSuccess] Response:{0}", inData);

            // A successful health check publishes the positive event but does not clear
            // isCheckedFailed.
            checkHealthInformation.checkingState = UrlInformation.CheckingState.Success;

            EventBus.TriggerEvent<NetworkCheckingEvent>(new NetworkCheckingEvent(true));
        }

        /// <summary>
        /// Unlike the external probes, health retries are sent at once, with no delay, under the
        /// same count limit.
        /// </summary>
        void OnCheckHealthFailed(string inData)
        {
            Debug.LogWarningFormat("[VRMeetingNetworkCheckingManager:OnCheckHealthFailed] Response:{0}", inData);

            // Failed, resend if timeout
            if (SendRequest(checkHealthInformation))
            {
                checkHealthInformation.TimeoutCount++;
            }
            // Timeout limit, close
            else
            {
                checkHealthInformation.checkingState = UrlInformation.CheckingState.Failed;
                Debug.LogError("[VRMeetingNetworkCheckingManager:OnCheckHealthFailed] Connect to sync server error");

                OpenNetworkErrorMessage("Connect SYNC server failed");
            }

            // Runs after every health failure, including those that led to a resend.
            AndroidIntentUtils.SendStopTransitionIntent();
        }
        #endregion Check Health
        #endregion WebRequest


        #region Others
        /// <summary>
        /// A negative delay is clamped to zero, and a null callback is skipped after the wait.
        /// </summary>
        IEnumerator DelayExecute(float inDelay, CallbackDefs.VoidDelegate inCb)
        {
            if (inDelay < 0.0f)
            {
                inDelay = 0.0F;
            }

            Debug.LogFormat("[VRMeetingNetworkCheckingManager:DelayExecute] inDelay : {0}", inDelay);
            yield return new WaitForSeconds(inDelay);

            if (inCb != null)
            {
                inCb();
            }
        }
        #endregion

        #endregion
    }
}

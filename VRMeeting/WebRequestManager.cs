/*
 * Sends HTTP calls to the server from a Unity singleton component, each one running inside a
 * coroutine. ExecuteWebRequest feeds a serial queue drained by ExecutingWebRequestCoroutine, which
 * retries non-401 HTTP errors by putting a copy back at the front. ExecuteImmediately, UploadFile,
 * GetContentLength and DownloadFileImmediately start their own coroutines at once, and
 * DownloadFile uses a second serial queue. Most failure paths share contErrorCounter, which raises
 * timeout or generic error events on the EventBus once three counted failures pile up; a success
 * in the request or upload paths resets it, and any 401 raises the multiple-device login event.
 * Base URLs start from built-in defaults that IpConfig.txt can override in Awake, and
 * SelectLoginServerUrl followed by ResetServerUrl picks the one used when a request has no m_Url.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Microsoft.Win32;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using RestSharp;
using UVC_VMS;
using CommonComponent;

namespace VRMeeting
{
public class WebRequestManager : CommonComponent.ManagerComponent<WebRequestManager>
{
    /// <summary>
    /// Each value below Max is an index into loginServerUrls, and Max doubles as the upper bound
    /// checked by SelectLoginServerUrl.
    /// </summary>
    public enum LoginServerLocation
    {
        LocalServer = 0,
        AwsDevServer = 1,
        AwsStgServer = 2,
        AwsPrdServer = 3,
        Max = 4,
    }

    /// <summary>
    /// Replaced by SelectLoginServerUrl, and copied into serverUrl only when ResetServerUrl runs.
    /// </summary>
    private string loginServerUrl = "http://localhost:21283/";
    /// <summary>
    /// These two are only exposed through their getters here; LoadIpConfigFile may replace them
    /// with the values from the JSON config.
    /// </summary>
    private string accessAvatarDataUrl = "https://meeting.example/api/meetingareaselector/v1/";
    private string cloudStorageStatusUrl = "https://meeting.example/api/meetingareaselector/v1/";

    private string meetingareaselectorUrl = "https://meeting.example/";

    /// <summary>
    /// FIFO of pending serial requests. Index 0 is sent next, and retries are inserted at index 0
    /// so they run before anything queued after the failed request.
    /// </summary>
    List<WebRequestData> m_queueData = new List<WebRequestData>();
    /// <summary>
    /// Indexed by LoginServerLocation, so the four entries must stay in enum order. The readonly
    /// only fixes the array reference; LoadIpConfigFile overwrites entries in place.
    /// </summary>
    readonly string[] loginServerUrls = new string[] {
        "http://lab-server.example:81/",        //local server   
        "https://dev.meeting.example/api/meetingareaselector/v1/",
        "https://stage.meeting.example/api/meetingareaselector/v1/", 
        "https://meeting.example/api/meetingareaselector/v1/"
    };
    private LoginServerLocation loginServerLocation;
    private string meetingStoragePrefix = "api/meetingroomstorage/v1/";
    /// <summary>
    /// Fallback base URL for any request whose m_Url is empty; it stays null until ResetServerUrl
    /// or the ServerUrl setter assigns it.
    /// </summary>
    private string serverUrl;

    /// <summary>
    /// AuthKey carries m_AuthToken, User-Agent is always sent as an empty string, and the device
    /// and app-type headers go on every request built below.
    /// </summary>
    const string HEADER_AUTHKEY_KEY = "AuthKey";
    const string HEADER_CONTENT_TYPE_KEY = "Content-Type";
    const string HEADER_CONTENT_TYPE_VALUE = "application/json;charset=utf-8";
    const string HEADER_ENC_TYPE_KEY = "enctype";
    const string HEADER_ENC_TYPE_VALUE = "multipart/form-data";
    const string HEADER_DEVICE_SN_KEY = "X-VSYNC-DEVICE-ID";
    const string HEADER_APP_TYPE_KEY = "X-Vsync-App-Type";
    const string HEADER_APP_TYPE_VALUE = "Sync_Business";
    const string HEADER_USER_AGENT_KEY = "User-Agent";

    /// <summary>
    /// True while ExecutingWebRequestCoroutine is draining m_queueData; ExecuteWebRequest only
    /// starts a new drain when it is false. isDownloadExecuting plays the same role for the
    /// download queue.
    /// </summary>
    bool m_isExecuting;
    bool isDownloadExecuting;
    Coroutine m_executingWebRequestCoroutine;

    /// <summary>
    /// Default limit in seconds for the WWW paths when a request's m_TimeOut is zero or less. It is
    /// enforced by summing frame times in the wait loops, not by WWW itself.
    /// </summary>
    const float timeout = 15.0f;
    /// <summary>
    /// Shared by all paths. Example: three timeouts in a row on non-exempt APIs make the third
    /// raise WebRequestTimeoutErrorEvent, and every later counted failure raises an event too,
    /// because the counter keeps growing past 3 until a success sets it back to 0.
    /// </summary>
    private int contErrorCounter;
    private const int maxContError = 3;

    /// <summary>
    /// Consecutive retries of the request now at the front of the serial queue. It lives here
    /// rather than on the request, so it carries over from each failed request to the copy that
    /// retries it, and it is cleared on timeout, success or final failure.
    /// </summary>
    private int httpErrorRetryCounter;
    /// <summary>
    /// Written into ClientVersionData.version before such a body is serialized, so SetAppVer must
    /// run before those requests are sent or the version goes out empty.
    /// </summary>
    private string appVer = string.Empty;
    /// <summary>
    /// Maps exact server error strings to localization keys; filled in Awake and read by
    /// GetErrorMsgL10nKey.
    /// </summary>
    private Dictionary<string, string> errorMsgVsL10nKeyTable = new Dictionary<string, string>();

    /// <summary>
    /// Failures of APIs whose lowercased path contains one of these entries never add to
    /// contErrorCounter. Only the API is lowercased before matching, so entries must be written in
    /// lowercase.
    /// </summary>
    private string[] exculsiveErrorMsgApis = new string[] {"health/checkspeed", "contentroom/syncdraw3ddata"};

    #region getter/setter

    public string LoginServerUrl
    {
        get { return loginServerUrl; }
    }

    public LoginServerLocation LoginServerDefinition
    {
        get { return loginServerLocation; }
    }

    /// <summary>
    /// Setting this directly skips the login server selection; the value is used for every later
    /// request without its own m_Url.
    /// </summary>
    public string ServerUrl
    {
        get { return serverUrl; }
        set { serverUrl = value; }
    }

    public string AccessAvatarDataUrl
    {
        get { return accessAvatarDataUrl; }
    }

    public string CloudStorageStatusUrl
    {
        get { return cloudStorageStatusUrl; }
    }

    public string MeetingAreaSelectorUrl
    {
        get { return meetingareaselectorUrl; }
    }

    public string MeetingStoragePrefix
    {
        get { return meetingStoragePrefix; }
    }

    // the http request method retry setting
    private int httpErrorRetryMaxNum = 10;
    /// <summary>
    /// Real-time wait between a failed serial request and its retry. The retry maximum above is
    /// overwritten from each dequeued request's m_Retry, so its initial value only matters before
    /// the first request.
    /// </summary>
    private float httpErrorRetryDelayPeriod = 0.5f;

    #endregion

    public void SetAppVer(string inVerStr)
    {
        appVer = inVerStr;
    }

    /// <summary>
    /// The config file is read first so the logged URLs and any later SelectLoginServerUrl call see
    /// the overrides. The error table is built here because GetErrorMsgL10nKey depends on it.
    /// </summary>
    void Awake()
    {
        LoadIpConfigFile();
        for(int i = 0; i < loginServerUrls.Length; i++)
        {
            Debug.Log("[WebRequestManager] Server url : " + loginServerUrls[i]);
        }
        GenerateErrMsgVsL10nKeyTable();
    }

    /// <summary>
    /// Requests added here are sent strictly one at a time, in order. An empty m_Url is filled from
    /// serverUrl at enqueue time, so changing serverUrl later does not change requests already
    /// queued. Any old drain handle is stopped before a new drain starts, so only one drain
    /// coroutine runs.
    /// </summary>
    public void ExecuteWebRequest(WebRequestData p_data)
    {
        if(string.IsNullOrEmpty(p_data.m_Url))
        {
            p_data.m_Url = serverUrl;
        }
        
        m_queueData.Add(p_data);
        
        if (!m_isExecuting)
        {
            if (m_executingWebRequestCoroutine != null)
            {
                StopCoroutine(m_executingWebRequestCoroutine);
                m_executingWebRequestCoroutine = null;
            }
            m_executingWebRequestCoroutine = StartCoroutine(ExecutingWebRequestCoroutine());
        }
    }

    /// <summary>
    /// Skips the queue: the request runs at once, alongside the queue and any other immediate
    /// requests, and it is never retried.
    /// </summary>
    public void ExecuteImmediately(WebRequestData p_data)
    {
        StartCoroutine(ExecuteImmediatelyCoroutine(p_data));    
    }
    
    private IEnumerator ExecuteImmediatelyCoroutine(WebRequestData p_data)
    {
        if (string.IsNullOrEmpty(p_data.m_Url))
        {
            p_data.m_Url = serverUrl;
        }
        Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] url : " + p_data.m_Url + ", api : " + p_data.m_Api);
        {
            WWW tempWww = null;
            // The multipart enctype header goes on every request, including JSON ones;
            // Content-Type is added only when m_UseJson is set.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(HEADER_ENC_TYPE_KEY, HEADER_ENC_TYPE_VALUE);

            if (!string.IsNullOrEmpty(p_data.m_AuthToken))
            {
                headers.Add(HEADER_AUTHKEY_KEY, p_data.m_AuthToken);
            }
            headers.Add(HEADER_USER_AGENT_KEY, "");

            if (!string.IsNullOrEmpty(BusinessProfileUtils.devId))
            {
                headers.Add(HEADER_DEVICE_SN_KEY, BusinessProfileUtils.devId);
            }
            headers.Add(HEADER_APP_TYPE_KEY, HEADER_APP_TYPE_VALUE);

            if (p_data.m_UseJson)
            {
                headers.Add(HEADER_CONTENT_TYPE_KEY, HEADER_CONTENT_TYPE_VALUE);
            }
            switch (p_data.m_Method)
            {
                case WEB_REQUEST_METHOD.Get:
                    tempWww = new WWW(p_data.m_Url + p_data.m_Api, null, headers);
                    break;
                case WEB_REQUEST_METHOD.Post:
                    if (p_data.m_UseJson)
                    {
                        // In this path the version is stamped only on JSON posts, while the queued
                        // path stamps any ClientVersionData body.
                        if(p_data.m_Data is ClientVersionData)
                        {
                            ClientVersionData clientVerData = p_data.m_Data as ClientVersionData;
                            if(clientVerData != null)
                            {
                                clientVerData.version = appVer;
                            }
                        }
                        string tempJsonStr = p_data.GetJsonStr();
                        byte[] tempPostBytes = new System.Text.UTF8Encoding().GetBytes(tempJsonStr);
                        tempWww = new WWW(p_data.m_Url + p_data.m_Api, tempPostBytes, headers);
                    }
                    else
                    {
                        // The form's own headers are merged in so its Content-Type, which carries
                        // the multipart boundary, reaches the server, and they override any
                        // existing key with the same name.
                        var tempForm = p_data.m_Data as WWWForm;
                        if(tempForm != null)
                        {
                            foreach (var formHeader in tempForm.headers)
                            {
                                headers[formHeader.Key] = formHeader.Value;
                            }
                            tempWww = new WWW(p_data.m_Url + p_data.m_Api, tempForm.data, headers);
                        }
                        else
                        {
                            // tempWww stays null, so nothing is sent and no callback of any kind
                            // runs for this request.
                            Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] the web form is null or empty");
                        }
                    }
                    break;
                default:
                    Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Unknown http method : " + p_data.m_Method.ToString());
                    break;
            }

            if (tempWww != null)
            {
                // The default is written back into p_data, so a caller who reuses the object will
                // see 15 there afterwards.
                if (p_data.m_TimeOut <= 0)
                {
                    p_data.m_TimeOut = (int)timeout;
                }
                
                // The timer adds unscaled frame time, so it keeps counting when Time.timeScale is
                // 0. A frame of one second or more counts only as 1/60 s, so a hitch or a suspend
                // does not end the wait at once. Example: with a 15 s limit at 60 fps the loop
                // runs about 900 frames, and a single 3 s stall adds only about 0.017 s.
                float tempTimer = 0.0f;
                bool tempTimeout = false;
                while (!tempWww.isDone && !tempTimeout)
                {
                    float tempDeltaTime = Time.unscaledDeltaTime;
                    if(tempDeltaTime >= 1.0f)
                    {
                        Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] unscaledDeltaTime is an unreasonable large value : " + tempDeltaTime.ToString() 
                            + ", reset it to 1/60, API : " + p_data.m_Api);
                        tempDeltaTime = 1.0f/60.0f;
                    }
                    tempTimer += tempDeltaTime;
                    if (tempTimer >= p_data.m_TimeOut)
                    {
                        Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Timeout, API" + p_data.m_Api + " time : " + tempTimer.ToString() + ", p_data.m_TimeOut : " + p_data.m_TimeOut.ToString());
                        tempTimeout = true;
                    }
                    yield return null;
                }
                
                // Unlike the queued path, the error callback here gets the raw "Request timeout"
                // text rather than its localization key.
                if (tempTimeout)
                {
                    // A failure counts only for non-exempt APIs and only when more than five
                    // seconds have passed since the app last resumed.
                    if(!IsErrorMsgExculsiveApi(p_data.m_Api)
                        && Time.realtimeSinceStartup - lastResumeTime > AppResumeErrorMessageProhibitionPeriod)
                    {
                        contErrorCounter++;
                        if (contErrorCounter >= maxContError)
                        {
                            Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Request failed, URL: " + p_data.m_Url + ", API : " + p_data.m_Api);
                            CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestTimeoutErrorEvent());
                        }
                    }

                    if (p_data.m_ErrorCb != null)
                    {
                        try
                        {
                            Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Try to execute error callback for request : " + p_data.m_Api);
                            p_data.m_ErrorCb("Request timeout");
                        }
                        catch(Exception e)
                        {
                            Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Execute error callback for request : " + p_data.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                    Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Http request timeout, url : " 
                        + p_data.m_Url + ", api : " + p_data.m_Api);
                }
                else if (!string.IsNullOrEmpty(tempWww.error))
                {
                    Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Http request return error(" + tempWww.error + "):" + tempWww.text);
                    if (tempWww.error.Contains("401"))
                    {
                        Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Request failed, error return : " + tempWww.error + ", API : " + p_data.m_Api);
                        CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestMultipleDeviceLoginErrorEvent());
                    }
                    else
                    {
                        if(!IsErrorMsgExculsiveApi(p_data.m_Api)
                            && Time.realtimeSinceStartup - lastResumeTime > AppResumeErrorMessageProhibitionPeriod)
                        {
                            contErrorCounter++;
                            if (contErrorCounter >= maxContError)
                            {
                                Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Request failed, API : " + p_data.m_Api);
                                CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestGenericErrorEvent());
                            }
                        }
                    }
                    if(p_data.m_ErrorCb != null)
                    {
                        try
                        {
                            Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Try to execute error callback for request : " + p_data.m_Api);
                            p_data.m_ErrorCb(tempWww.error);
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Execute error callback for request : " + p_data.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                }
                else
                {
                    // When versions are not ignored, the body is read as an envelope with version,
                    // data and error fields, and the success callback gets only the data field's
                    // JSON text.
                    if(!p_data.m_IgnoreVersion)
                    {
                        var tempJsonObj = new JSONObject(tempWww.text);
                        if(tempJsonObj == null)
                        {
                            Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Server return null or invalid data");
                            if(p_data.m_ErrorCb != null)
                            {
                                try
                                {
                                    Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Try to execute error callback for request : " + p_data.m_Api);
                                    p_data.m_ErrorCb("Server return null or invalid data : " + tempWww.text);
                                }
                                catch(Exception e)
                                {
                                    Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Execute error callback for request : " + p_data.m_Api 
                                        + ", exception : " + e.Message);
                                }
                            }
                            tempWww.Dispose();
                            yield break;
                        }

                        string tempVersion = string.Empty;
                        string tempData = string.Empty;
                        string tempError = string.Empty;

                        if(tempJsonObj.HasField("version"))
                        {
                            // Stripping the quotes turns a JSON string value into plain text that
                            // can be compared and looked up.
                            tempVersion = tempJsonObj.GetField("version").ToString().Replace("\"", "");
                        }
                        if(tempJsonObj.HasField("data"))
                        {
                            // The data field is kept as JSON, with quotes included when it is a
                            // string, so callbacks parse it themselves.
                            tempData = tempJsonObj.GetField("data").ToString();
                        }
                        if(tempJsonObj.HasField("error"))
                        {
                            tempError = tempJsonObj.GetField("error").ToString().Replace("\"", "");
                            // An empty error and the text "null" both count as no error; anything
                            // else ends the request through the error callback.
                            if(!string.IsNullOrEmpty(tempError) && "null" != tempError)
                            {
                                Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Server returns handled error");
                                if(p_data.m_ErrorCb != null)
                                {
                                    try
                                    {
                                        Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Try to execute error callback for request : " + p_data.m_Api);
                                        // Known server messages become localization keys; unknown
                                        // ones are passed on unchanged.
                                        p_data.m_ErrorCb(GetErrorMsgL10nKey(tempError));
                                    }
                                    catch(Exception e)
                                    {
                                        Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Execute error callback for request : " + p_data.m_Api 
                                            + ", exception : " + e.Message);
                                    }
                                }
                                tempWww.Dispose();
                                yield break;
                            }
                        }
                        // The shared failure count is cleared only after the envelope carries no
                        // error.
                        contErrorCounter = 0;
                        if (p_data.m_Cb != null)
                        {
                            try
                            {
                                Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Try to execute callback for request : " + p_data.m_Api);
                                // With m_withResponseTime the callback gets the elapsed seconds,
                                // then a '|', then the data, for example "0.4166667|{...}". The
                                // seconds come from the frame-summed timer, so they are
                                // approximate.
                                if (p_data.m_withResponseTime)
                                {
                                    p_data.m_Cb.Invoke(tempTimer.ToString() + "|" + tempData);
                                }
                                else
                                {
                                    p_data.m_Cb.Invoke(tempData);
                                }
                            }
                            catch(Exception e)
                            {
                                Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Execute callback for request : " + p_data.m_Api 
                                    + ", exception : " + e.Message);
                                Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Callback : " + p_data.m_Cb.ToString() + ", web request return raw data : " + tempWww.text);
                            }
                        }
                    }
                    else
                    {
                        // With m_IgnoreVersion the whole raw body goes to m_Cb without any
                        // envelope parsing.
                        contErrorCounter = 0;
                        try
                        {
                            Debug.Log("[WebRequestManager][ExecuteImmediatelyCoroutine] Try to execute callback for request : " + p_data.m_Api);
                            if (p_data.m_withResponseTime)
                            {
                                p_data.m_Cb(tempTimer.ToString() + "|" + tempWww.text);
                            }
                            else
                            {
                                p_data.m_Cb(tempWww.text);
                            }
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][ExecuteImmediatelyCoroutine] Execute callback for request : " + p_data.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                }
                // The WWW is disposed only after every callback has run, since the callbacks read
                // tempWww.text.
                tempWww.Dispose();
            }
        }
    }

    /// <summary>
    /// Drains m_queueData with one request in flight at a time, taking the front entry each pass,
    /// and clears m_isExecuting once the queue is empty.
    /// </summary>
    private IEnumerator ExecutingWebRequestCoroutine()
    {
        m_isExecuting = true;
        while (m_queueData != null && m_queueData.Count > 0)
        {
            WebRequestData tempData = m_queueData[0];
            m_queueData.RemoveAt(0);

            // The retry cap is set again for each request; a negative m_Retry becomes 10. Example:
            // m_Retry 2 allows two retries, and the third failed attempt goes to the error
            // callback because 2 < 2 is false.
            httpErrorRetryMaxNum = tempData.m_Retry;
            if(httpErrorRetryMaxNum < 0)
            {
                httpErrorRetryMaxNum = 10;
            }

            // Stamped for any ClientVersionData body, whether or not it is sent as JSON.
            if(tempData.m_Data is ClientVersionData)
            {
                ClientVersionData clientVerData = tempData.m_Data as ClientVersionData;
                if(clientVerData != null)
                {
                    clientVerData.version = appVer;
                }
            }
            
            WWW tempWww = null;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(HEADER_ENC_TYPE_KEY, HEADER_ENC_TYPE_VALUE);
            if(!string.IsNullOrEmpty(tempData.m_AuthToken))
            {
                headers.Add(HEADER_AUTHKEY_KEY, tempData.m_AuthToken);
            }
            headers.Add(HEADER_USER_AGENT_KEY, "");

            if (!string.IsNullOrEmpty(BusinessProfileUtils.devId))
            {
                headers.Add(HEADER_DEVICE_SN_KEY, BusinessProfileUtils.devId);
            }
            headers.Add(HEADER_APP_TYPE_KEY, HEADER_APP_TYPE_VALUE);
            
            if (tempData.m_UseJson)
            {
                headers.Add(HEADER_CONTENT_TYPE_KEY, HEADER_CONTENT_TYPE_VALUE);
            }
            switch(tempData.m_Method)
            {
                case WEB_REQUEST_METHOD.Get:
                    tempWww = new WWW(tempData.m_Url + tempData.m_Api, null, headers);
                    break;
                case WEB_REQUEST_METHOD.Post:
                    if(tempData.m_UseJson)
                    {
                        string tempJsonStr = tempData.GetJsonStr();
                        byte[] tempPostBytes = new System.Text.UTF8Encoding().GetBytes(tempJsonStr);

                        tempWww = new WWW(tempData.m_Url + tempData.m_Api, tempPostBytes, headers);
                    }
                    else
                    {
                        var tempForm = tempData.m_Data as WWWForm;
                        if(tempForm != null)
                        {
                            // Only the form's bytes are sent here; unlike
                            // ExecuteImmediatelyCoroutine, the form's own headers are not copied
                            // in.
                            tempWww = new WWW(tempData.m_Url + tempData.m_Api, tempForm.data, headers);
                        }
                        else
                        {
                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] the web form is null or empty");
                            // A post without a form is dropped without any callback, and the loop
                            // moves on to the next request.
                            continue;
                        }
                    }
                    break;
                default:
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Unknown http method: " + tempData.m_Method.ToString());
                    yield break;
            }

            // The limit defaults and is measured exactly as in ExecuteImmediatelyCoroutine.
            if(tempData.m_TimeOut <= 0)
            {
                tempData.m_TimeOut = (int)timeout;
            }
            float tempTimer = 0.0f;
            bool tempTimeout = false;
            while (!tempWww.isDone && !tempTimeout)
            {
                float tempDeltaTime = Time.unscaledDeltaTime;
                if(tempDeltaTime >= 1.0f)
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] unscaledDeltaTime is an unreasonable large value : " + tempDeltaTime.ToString() 
                        + ", reset it to 1/60, API : " + tempData.m_Api);
                    tempDeltaTime = 1.0f/60.0f;
                }
                tempTimer += tempDeltaTime;
                if (tempTimer >= tempData.m_TimeOut)
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Timeout, URL: " + tempData.m_Url + ", API: " + tempData.m_Api 
                        + " time : " + tempTimer.ToString());
                    tempTimeout = true;
                }
                yield return null;
            }
            
            // Timeouts are never retried, whatever m_Retry says, and the error callback receives
            // the localization key for "Request timeout".
            if (tempTimeout)
            {
                if(!IsErrorMsgExculsiveApi(tempData.m_Api)
                    && Time.realtimeSinceStartup - lastResumeTime > AppResumeErrorMessageProhibitionPeriod)
                {
                    contErrorCounter++;
                    if (contErrorCounter >= maxContError)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Request failed, API : " + tempData.m_Api);
                        CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestTimeoutErrorEvent());
                    }
                }

                // Cleared so the next request starts with a fresh retry count.
                httpErrorRetryCounter = 0;

                if (tempData.m_ErrorCb != null)
                {
                    try
                    {
                        Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                        tempData.m_ErrorCb(GetErrorMsgL10nKey("Request timeout"));
                    }
                    catch(Exception e)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api 
                            + ", exception : " + e.Message);
                    }
                }
                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Http request timeout");
            }
            else if (!string.IsNullOrEmpty(tempWww.error))
            {
                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Http request return error(" + tempWww.error + "):" + tempWww.text);
                if(tempWww.error.Contains("401"))
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Request failed, error return : " + tempWww.error + ", API : " + tempData.m_Api);
                    CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestMultipleDeviceLoginErrorEvent());
                }
                else
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] httpErrorRetryCounter : " + httpErrorRetryCounter.ToString());
                    // The retry is a copy put at the front, so it runs before any other queued
                    // request. The retry callback gets an empty string, and the loop waits half a
                    // second of real time before sending the copy.
                    if(httpErrorRetryCounter < httpErrorRetryMaxNum)
                    {
                        WebRequestData tempWebRequestData = new WebRequestData(tempData);
                        m_queueData.Insert(0, tempWebRequestData);
                        httpErrorRetryCounter++;
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Retry web API : " 
                            + tempData.m_Url + " " + tempWebRequestData.m_Api);
                        if(tempData.m_RetryCb != null)
                        {
                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Invoke retry callback");
                            tempData.m_RetryCb("");
                        }

                        // Real time is used so a timeScale of 0 does not stall the retry.
                        yield return new WaitForSecondsRealtime(httpErrorRetryDelayPeriod);
                        continue;
                    }

                    // Only a request that has used up all its retries counts toward
                    // contErrorCounter.
                    if(!IsErrorMsgExculsiveApi(tempData.m_Api)
                        && Time.realtimeSinceStartup - lastResumeTime > AppResumeErrorMessageProhibitionPeriod)
                    {
                        contErrorCounter++;
                        if (contErrorCounter >= maxContError)
                        {
                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Request failed, API : " + tempData.m_Api);
                            CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestGenericErrorEvent());
                        }
                    }

                    if(tempData.m_ErrorCb != null)
                    {
                        try
                        {
                            Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                            tempData.m_ErrorCb(tempWww.error);
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                    // Cleared so the next request gets its full retry budget.
                    httpErrorRetryCounter = 0;
                }
            }
            else
            {
                // On success the retry count is cleared even when the body later turns out to
                // carry an error.
                httpErrorRetryCounter = 0;
                
                // With no success callback the body is not parsed at all; only the download
                // callback below still applies.
                if (tempData.m_Cb != null)
                {
                    if(!tempData.m_IgnoreVersion)
                    {
                        var tempJsonObj = new JSONObject(tempWww.text);
                        if(tempJsonObj == null)
                        {
                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Server return null or invalid data");
                            if(tempData.m_ErrorCb != null)
                            {
                                try
                                {
                                    Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                                    tempData.m_ErrorCb("Server return null or invalid data : " + tempWww.text);
                                }
                                catch(Exception e)
                                {
                                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api 
                                        + ", exception : " + e.Message);
                                }
                            }
                            // Setting tempWww to null marks the request as handled, so the success
                            // callback and the later Dispose are skipped.
                            tempWww.Dispose();
                            tempWww = null;
                        }
                        else
                        {
                            string tempVersion = string.Empty;
                            string tempData2 = string.Empty;
                            string tempError = string.Empty;

                            if(tempJsonObj.HasField("version"))
                            {
                                tempVersion = tempJsonObj.GetField("version").ToString().Replace("\"", "");
                            }
                            if(tempJsonObj.HasField("data"))
                            {
                                tempData2 = tempJsonObj.GetField("data").ToString();
                            }
                            if(tempJsonObj.HasField("error"))
                            {
                                tempError = tempJsonObj.GetField("error").ToString().Replace("\"", "");
                                if(!string.IsNullOrEmpty(tempError) && "null" != tempError)
                                {
                                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Server returns handled error");
                                    if(tempData.m_ErrorCb != null)
                                    {
                                        try
                                        {
                                            Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                                            tempData.m_ErrorCb(GetErrorMsgL10nKey(tempError));
                                        }
                                        catch(Exception e)
                                        {
                                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api 
                                                + ", exception : " + e.Message);
                                        }
                                    }
                                    tempWww.Dispose();
                                    // As above, the null makes the check below skip the success
                                    // callback; contErrorCounter is still reset for an envelope
                                    // that carried an error.
                                    tempWww = null;
                                }
                            }
                            contErrorCounter = 0;
                            if (tempData.m_Cb != null)
                            {
                                if(tempWww != null)
                                {
                                    try
                                    {
                                        Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute callback for request : " + tempData.m_Api);
                                        if (tempData.m_withResponseTime)
                                        {
                                            tempData.m_Cb(tempTimer.ToString() + "|" + tempData2);
                                        }
                                        else
                                        {
                                            tempData.m_Cb(tempData2);
                                        }
                                    }
                                    catch(Exception e)
                                    {
                                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute callback for request : " + tempData.m_Api 
                                            + ", exception : " + e.Message);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if(tempWww != null)
                        {
                            contErrorCounter = 0;

                            try
                            {
                                Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute callback for request : " + tempData.m_Api);
                                if (tempData.m_withResponseTime)
                                {
                                    tempData.m_Cb(tempTimer.ToString() + "|" + tempWww.text);
                                }
                                else
                                {
                                    tempData.m_Cb(tempWww.text);
                                }
                            }
                            catch(Exception e)
                            {
                                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute callback for request : " + tempData.m_Api 
                                    + ", exception : " + e.Message);
                            }
                        }
                    }
                }

                // The download callback gets the WWW before it is disposed, so it can read the
                // bytes, or null when the envelope check released it.
                if (tempData.m_DownloadFileCb != null)
                {
                    tempData.m_DownloadFileCb(tempWww, tempData.m_DownloadFilePath);
                }
                if(tempWww != null)
                {
                    tempWww.Dispose();
                }
                tempWww = null;
            }
            tempWww = null;
        }
        m_isExecuting = false;
    }
    
    /// <summary>
    /// Returns the same value as the ServerUrl getter.
    /// </summary>
    public string GetBaseUrl()
    {
        return serverUrl;
    }

    /// <summary>
    /// Sends an error to the request's callback or, when the request has none, to
    /// CommonErrorCallback; exceptions thrown by the callback are caught and logged.
    /// </summary>
    void ErrorHandling(WebRequestData p_data, string p_errorMsg = "")
    {
        if(p_data.m_ErrorCb == null)
        {
            CommonErrorCallback(p_errorMsg);
        }
        else
        {
            try
            {
                Debug.Log("[WebRequestManager][ErrorHandling] Try to execute error callback for request : " + p_data.m_Api);
                p_data.m_ErrorCb(p_errorMsg);
            }
            catch(Exception e)
            {
                Debug.LogError("[WebRequestManager][ErrorHandling] Execute error callback for request : " + p_data.m_Api 
                    + ", exception : " + e.Message);
            }
        }
    }

    void CommonErrorCallback(string p_errorMsg = "")
    {

    }

    /// <summary>
    /// Drops all pending serial requests without calling any of their callbacks. Immediate, upload
    /// and download coroutines are not touched.
    /// </summary>
    public void StopAndClearAllRequest()
    {
        if (m_executingWebRequestCoroutine != null)
        {
            StopCoroutine(m_executingWebRequestCoroutine);
            m_executingWebRequestCoroutine = null;
        }
        m_isExecuting = false;
        m_queueData.Clear();
    }

    /// <summary>
    /// Only after this call does a SelectLoginServerUrl choice apply to requests without their own
    /// URL.
    /// </summary>
    public void ResetServerUrl()
    {
        serverUrl = loginServerUrl;
    }

    /// <summary>
    /// The location is stored even when it is out of range, but the URL changes only for a valid
    /// one. Example: (LoginServerLocation)7 logs an error and keeps the old URL, while
    /// LoginServerDefinition reports 7.
    /// </summary>
    public void SelectLoginServerUrl(LoginServerLocation inLocation)
    {
        loginServerLocation = inLocation;
        if(loginServerLocation < LoginServerLocation.Max && loginServerLocation >= LoginServerLocation.LocalServer)
        {
            loginServerUrl = loginServerUrls[(int)loginServerLocation];
        }
        else
        {
            Debug.LogError("Select an invalid server location: " + inLocation.ToString());
        }
    }

    public LoginServerLocation GetCurrentSelectedLoginServerLocation()
    {
        return loginServerLocation;
    }

    /// <summary>
    /// Runs at once, alongside all other traffic, with no queue, retry or timeout loop.
    /// </summary>
    public void UploadFile(WebRequestData inData)
    {
        StartCoroutine(UploadFileCoroutine(inData));
    }

    private IEnumerator UploadFileCoroutine(WebRequestData inData)
    {
        // An empty URL falls back to serverUrl, and m_Data is expected to be a WWWForm; any other
        // type reaches Post as null.
        if(string.IsNullOrEmpty(inData.m_Url))
        {
            inData.m_Url = serverUrl;
        }
        WWWForm tempForm = null;
        tempForm = inData.m_Data as WWWForm;
        UnityWebRequest tempRequest = UnityWebRequest.Post(inData.m_Url + inData.m_Api, tempForm);
        // Unlike the other paths, these headers are set without checking whether the token or
        // device id is empty.
        tempRequest.SetRequestHeader(HEADER_AUTHKEY_KEY, inData.m_AuthToken);
        tempRequest.SetRequestHeader(HEADER_USER_AGENT_KEY, "");
        tempRequest.SetRequestHeader(HEADER_DEVICE_SN_KEY, BusinessProfileUtils.devId);
        tempRequest.SetRequestHeader(HEADER_APP_TYPE_KEY, HEADER_APP_TYPE_VALUE);

        yield return tempRequest.SendWebRequest();

        string tempReturnMessage = "";
        bool tempErrorOccurred = false;
        // Transport and HTTP errors go to the error callback; a 401 also raises the login event,
        // but upload failures never add to contErrorCounter.
        if (tempRequest.isNetworkError || tempRequest.isHttpError)
        {
            Debug.LogError("[UploadFileCoroutine] Err: " + tempRequest.error);
            tempErrorOccurred = true;
            tempReturnMessage = tempRequest.error;

            if(tempRequest.error.Contains("401"))
            {
                Debug.LogError("[WebRequestManager][UploadFileCoroutine] Request failed, error return : " + tempRequest.error + ", API : " + inData.m_Api);
                CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestMultipleDeviceLoginErrorEvent());
            }
        }
        else
        {
            if(tempRequest.downloadHandler != null && !string.IsNullOrEmpty(tempRequest.downloadHandler.text))
            {
                Debug.Log("[UploadFileCoroutine] Upload complete! Return : " + tempRequest.downloadHandler.text);

                // The error text keeps its JSON quotes and is not looked up in the table, so
                // m_ErrorCb gets it as the server sent it.
                var tempJsonObj = new JSONObject(tempRequest.downloadHandler.text);
                if(tempJsonObj != null && tempJsonObj.HasField("error"))
                {
                    tempReturnMessage = tempJsonObj.GetField("error").ToString();
                    if(!string.IsNullOrEmpty(tempReturnMessage) && tempReturnMessage != "null")
                    {
                        tempErrorOccurred = true;
                    }
                }
            }
        }

        if(tempErrorOccurred == true)
        {
            if(inData.m_ErrorCb != null)
            {
                try
                {
                    Debug.Log("[WebRequestManager][UploadFileCoroutine] Try to execute error callback for request : " + inData.m_Api);
                    inData.m_ErrorCb(tempReturnMessage);
                }
                catch(Exception e)
                {
                    Debug.LogError("[WebRequestManager][UploadFileCoroutine] Execute error callback for request : " + inData.m_Api 
                        + ", exception : " + e.Message);
                }
            }
        }
        else
        {
            // A successful upload resets the shared failure count.
            contErrorCounter = 0;

            if (inData.m_Cb != null)
            {
                try
                {
                    Debug.Log("[WebRequestManager][UploadFileCoroutine] Try to execute callback for request : " + inData.m_Api);
                    // The callback gets the whole raw body, not just the data field, or an empty
                    // string when there is no body.
                    if(tempRequest.downloadHandler != null && !string.IsNullOrEmpty(tempRequest.downloadHandler.text))
                    {
                        inData.m_Cb(tempRequest.downloadHandler.text);
                        yield break;
                    }
                    else
                    {
                        inData.m_Cb("");
                    }
                }
                catch(Exception e)
                {
                    Debug.LogError("[WebRequestManager][UploadFileCoroutine] Try to execute callback for request : " + inData.m_Api 
                        + ", exception : " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Sends a HEAD request and returns the Content-Length. inCb gets -1 for an empty URL or a
    /// failed request, 0 when the header is missing or not a number, and otherwise the value; for
    /// example "1048576" gives 1048576.
    /// </summary>
    public void GetContentLength(string inUrl, Action<long> inCb)
    {
        WebRequestData tempData = new WebRequestData();
        tempData.m_Url = inUrl;

        GetContentLength(tempData, inCb);
    }

    public void GetContentLength(WebRequestData inData, Action<long> inCb)
    {
        StartCoroutine(GetContentLengthCoroutine(inData, inCb));
    }

    private IEnumerator GetContentLengthCoroutine(WebRequestData inData, Action<long> inCb)
    {
        if(string.IsNullOrEmpty(inData.m_Url))
        {
            Debug.LogError("[WebRequestManager][GetContentLengthCoroutine] The URL is null or empty");
            if(inCb != null)
            {
                inCb(-1);
            }
            yield break;
        }

        // The full URL is taken from m_Url alone; m_Api, serverUrl and the auth headers are not
        // used.
        UnityWebRequest tempRequest = UnityWebRequest.Head(inData.m_Url);
        yield return tempRequest.SendWebRequest();
        string tempContentLength = tempRequest.GetResponseHeader("Content-Length");

        if (tempRequest.isNetworkError || tempRequest.isHttpError)
        {
            Debug.LogError("[WebRequestManager][GetContentLengthCoroutine] err: " + tempRequest.error);
            if(inCb != null)
            {
                inCb(-1);
            }
        }
        else
        {
            if(inCb != null)
            {
                long tempLength = 0;
                // TryParse leaves tempLength at 0 when it fails, which is why a missing header
                // reports 0.
                long.TryParse(tempContentLength, out tempLength);
                inCb(tempLength);
            }
        }
    }

    /// <summary>
    /// Downloads get their own queue and retry state, so large files do not hold back API calls in
    /// m_queueData, or the other way round.
    /// </summary>
    List<WebRequestData> downloadFileQueueData = new List<WebRequestData>();
    Coroutine downloadFileCoroutine;
    int downloadRetryCounter;
    /// <summary>
    /// Set again from each queued download's m_Retry, and a negative value becomes 3, so by default
    /// a download makes up to four attempts.
    /// </summary>
    int downloadRetryMax = 3;
    const int downloadTimeout = 20;
    /// <summary>
    /// Handles from DownloadFileImmediately, kept so CancelDownloadFileCoroutine can check that a
    /// handle belongs to this manager. Entries are removed only when a download is cancelled.
    /// </summary>
    List<Coroutine> downloadFileImdCoroutines = new List<Coroutine>();
    /// <summary>
    /// Works like ExecuteWebRequest but with no serverUrl fallback, so m_Url must hold the full
    /// base URL.
    /// </summary>
    public void DownloadFile(WebRequestData inData)
    {
        downloadFileQueueData.Add(inData);
        
        if (!isDownloadExecuting)
        {
            if (downloadFileCoroutine != null)
            {
                StopCoroutine(downloadFileCoroutine);
                downloadFileCoroutine = null;
            }
            downloadFileCoroutine = StartCoroutine(DownloadFileCoroutine());
        }
    }

    private IEnumerator DownloadFileCoroutine()
    {
        isDownloadExecuting = true;

        while(downloadFileQueueData != null && downloadFileQueueData.Count > 0)
        {
            WebRequestData tempData = downloadFileQueueData[0];
            downloadFileQueueData.RemoveAt(0);

            downloadRetryMax = tempData.m_Retry;
            if(downloadRetryMax < 0)
            {
                downloadRetryMax = 3;
            }

            bool tempRequestErrorOccurred = false;

            string tempBodyJsonString = string.Empty;
            byte[] tempRequestBodyRaw = null;
            UnityWebRequest tempRequest;
            // Only Post sends POST; every other method value is sent as GET.
            if(tempData.m_Method == WEB_REQUEST_METHOD.Post)
            {
                tempRequest = new UnityWebRequest(tempData.m_Url + tempData.m_Api, "POST");
            }
            else
            {
                tempRequest = new UnityWebRequest(tempData.m_Url + tempData.m_Api, "GET");
            }

            // A JSON body is attached only for Post with m_UseJson. The common headers are set
            // again below for every request.
            if(tempData.m_UseJson && tempData.m_Method == WEB_REQUEST_METHOD.Post)
            {
                tempBodyJsonString = tempData.GetJsonStr();
                tempRequestBodyRaw = Encoding.UTF8.GetBytes(tempBodyJsonString);
                tempRequest.SetRequestHeader(HEADER_CONTENT_TYPE_KEY, HEADER_CONTENT_TYPE_VALUE);
                tempRequest.SetRequestHeader(HEADER_USER_AGENT_KEY, "");
                tempRequest.SetRequestHeader(HEADER_DEVICE_SN_KEY, BusinessProfileUtils.devId);
                tempRequest.SetRequestHeader(HEADER_APP_TYPE_KEY, HEADER_APP_TYPE_VALUE);
            }
            if(!string.IsNullOrEmpty(tempData.m_AuthToken))
            {
                tempRequest.SetRequestHeader(HEADER_AUTHKEY_KEY, tempData.m_AuthToken);
            }
            tempRequest.SetRequestHeader(HEADER_USER_AGENT_KEY, "");
            if (!string.IsNullOrEmpty(BusinessProfileUtils.devId))
            {
                tempRequest.SetRequestHeader(HEADER_DEVICE_SN_KEY, BusinessProfileUtils.devId);
            }
            tempRequest.SetRequestHeader(HEADER_APP_TYPE_KEY, HEADER_APP_TYPE_VALUE);

            if(!string.IsNullOrEmpty(tempBodyJsonString))
            {
                tempRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(tempRequestBodyRaw);
            }
            tempRequest.downloadHandler = new DownloadHandlerBuffer();
            // A negative timeout becomes 0, which UnityWebRequest treats as no timeout; since
            // m_TimeOut defaults to 0, downloads have no limit unless one is set.
            if(tempData.m_TimeOut < 0)
            {
                tempData.m_TimeOut = 0;
            }
            tempRequest.timeout = tempData.m_TimeOut;
            UnityWebRequestAsyncOperation tempAsyncOp = tempRequest.SendWebRequest();
            // Progress is reported every frame from downloadProgress in the range 0 to 1, and 1.0
            // is sent once the request finishes, even when it failed.
            while(!tempAsyncOp.isDone)
            {
                if(tempData.m_ProgressCb != null)
                {
                    tempData.m_ProgressCb(tempRequest.downloadProgress);
                }
                yield return null;
            }
            if(tempData.m_ProgressCb != null)
            {
                tempData.m_ProgressCb(1.0f);
            }
            
            if (tempRequest.isNetworkError || tempRequest.isHttpError)
            {
                tempRequestErrorOccurred = true;
                if(tempRequest.error.Contains("401"))
                {
                    Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Request failed, error return : " + tempRequest.error + ", API : " + tempData.m_Api);
                    CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestMultipleDeviceLoginErrorEvent());
                }
            }
            else
            {
                // A response without a transport error but with any code other than 200, such as
                // 204, is also handled as a failure and retried.
                if(200 != tempRequest.responseCode)
                {
                    Debug.LogError("Http Rsponse code : " + tempRequest.responseCode.ToString());
                    tempRequestErrorOccurred = true;
                }
            }
            
            if(!tempRequestErrorOccurred)
            {
                string errorMsg = "";
                // Even binary content is parsed as JSON to look for an error field. Unlike the
                // request paths, the quotes are kept in the error text here.
                var jsonObject = new JSONObject(tempRequest.downloadHandler.text);
                if(jsonObject != null && jsonObject.HasField("error"))
                {
                    errorMsg = jsonObject.GetField("error").ToString();
                }

                if(string.IsNullOrEmpty(errorMsg) || "null" == errorMsg)
                {
                    if (tempData.m_WebRequestDownloadComplete != null)
                    {
                        try
                        {
                            tempData.m_WebRequestDownloadComplete(tempRequest.downloadHandler.data, tempData.m_DownloadFilePath);
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute download complete callback for request : " + tempData.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                    if (tempData.m_DownloadFileCb != null)
                    {
                        tempData.m_DownloadFileCb(null, tempData.m_DownloadFilePath);
                    }
                }
                else
                {
                    if(tempData.m_ErrorCb != null)
                    {
                        try
                        {
                            Debug.Log("[WebRequestManager][DownloadFileCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                            tempData.m_ErrorCb(GetErrorMsgL10nKey(errorMsg));
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute error callback for request : " + tempData.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                }

                // Cleared after every response that arrives, whether or not its body held an
                // error, so only transport and status failures use the retry budget.
                downloadRetryCounter = 0;
            }
            else
            {
                // A failed download goes back to the front as a copy and is sent again on the next
                // pass, with no wait in between, unlike the half-second wait of the request queue.
                if(downloadRetryCounter < downloadRetryMax)
                {
                    WebRequestData tempWebRequestData = new WebRequestData(tempData);
                    downloadFileQueueData.Insert(0, tempWebRequestData);
                    downloadRetryCounter++;
                    Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Retry web API : " 
                        + tempData.m_Url + " " + tempWebRequestData.m_Api + ", downloadRetryCounter : " + downloadRetryCounter.ToString());
                    try
                    {
                        if(tempData.m_RetryCb != null)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Invoke retry callback");
                            tempData.m_RetryCb("");
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute retry callback for request : " + tempData.m_Api 
                            + ", exception : " + e.Message);
                    }
                }
                else
                {
                    if(tempData.m_ErrorCb != null)
                    {
                        try
                        {
                            Debug.Log("[WebRequestManager][DownloadFileCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                            tempData.m_ErrorCb(tempRequest.error);
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute error callback for request : " + tempData.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                    downloadRetryCounter = 0;
                }
            }
            
            // Each attempt's request is disposed here before the next item is taken.
            tempRequest.Dispose();
        }

        isDownloadExecuting = false;
    }

    /// <summary>
    /// Only handles returned by DownloadFileImmediately and not yet cancelled are recognized; any
    /// other handle just logs an error.
    /// </summary>
    public void CancelDownloadFileCoroutine(Coroutine inCoroutine)
    {
        Debug.Log("[WebRequestManager][CancelDownloadFileCoroutine]");
        if(inCoroutine == null)
        {
            Debug.LogError("[WebRequestManager][CancelDownloadFileCoroutine] Input is null, early return");
            return;
        }
        if(downloadFileImdCoroutines.Contains(inCoroutine))
        {
            StopCoroutine(inCoroutine);
            downloadFileImdCoroutines.Remove(inCoroutine);
            inCoroutine = null;
            Debug.Log("[WebRequestManager][CancelDownloadFileCoroutine] Stop download coroutine successfully");
        }
        else
        {
            Debug.LogError("[WebRequestManager][CancelDownloadFileCoroutine] Unable to find download coroutine to stop");
        }
    }

    /// <summary>
    /// Returns the handle that CancelDownloadFileCoroutine needs. With saveToFile and a path the
    /// body streams to disk, otherwise it is kept in memory.
    /// </summary>
    public Coroutine DownloadFileImmediately(WebRequestData inData, bool saveToFile)
    {
        Debug.Log("[WebRequestManager][DownloadFileImmediately]");
        Coroutine tempCoroutine = StartCoroutine(DownloadFileImmediatelyCoroutine(inData, saveToFile));
        downloadFileImdCoroutines.Add(tempCoroutine);
        return tempCoroutine;
    }

    /// <summary>
    /// Retries inside one coroutine instead of requeueing. m_Retry is used as is, so the default -1
    /// makes any failure go straight to the error path on the first attempt.
    /// </summary>
    private IEnumerator DownloadFileImmediatelyCoroutine(WebRequestData inData, bool saveToFile)
    {
        bool tempNeedDownloadRetry = false;
        int tempRetryCounter = 0;
        int tempMaxRetryNum = inData.m_Retry;
        float tempRetryPeriod = 0.5f;

        do
        {
            Debug.Log("[DownloadFileImmediatelyCoroutine]");
            bool tempRequestErrorOccurred = false;

            string tempBodyJsonString = string.Empty;
            byte[] tempRequestBodyRaw = null;
            UnityWebRequest tempRequest;
            if(inData.m_Method == WEB_REQUEST_METHOD.Post)
            {
                tempRequest = new UnityWebRequest(inData.m_Url + inData.m_Api, "POST");
            }
            else
            {
                tempRequest = new UnityWebRequest(inData.m_Url + inData.m_Api, "GET");
            }

            if(inData.m_UseJson && inData.m_Method == WEB_REQUEST_METHOD.Post)
            {
                tempBodyJsonString = inData.GetJsonStr();
                tempRequestBodyRaw = Encoding.UTF8.GetBytes(tempBodyJsonString);
                tempRequest.SetRequestHeader(HEADER_CONTENT_TYPE_KEY, HEADER_CONTENT_TYPE_VALUE);
            }
            tempRequest.SetRequestHeader(HEADER_USER_AGENT_KEY, "");
            if(!string.IsNullOrEmpty(inData.m_AuthToken))
            {
                tempRequest.SetRequestHeader(HEADER_AUTHKEY_KEY, inData.m_AuthToken);
            }
            if (!string.IsNullOrEmpty(BusinessProfileUtils.devId))
            {
                tempRequest.SetRequestHeader(HEADER_DEVICE_SN_KEY, BusinessProfileUtils.devId);
            }
            tempRequest.SetRequestHeader(HEADER_APP_TYPE_KEY, HEADER_APP_TYPE_VALUE);

            if(!string.IsNullOrEmpty(tempBodyJsonString))
            {
                tempRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(tempRequestBodyRaw);
            }
            // DownloadHandlerFile writes to m_DownloadFilePath as data arrives; with no path the
            // bytes are buffered even when saveToFile is set.
            if(saveToFile && !string.IsNullOrEmpty(inData.m_DownloadFilePath))
            {
                tempRequest.downloadHandler = new DownloadHandlerFile(inData.m_DownloadFilePath);
            }
            else
            {
                tempRequest.downloadHandler = new DownloadHandlerBuffer();
            }
            if(inData.m_TimeOut < 0)
            {
                inData.m_TimeOut = 0;
            }
            tempRequest.timeout = inData.m_TimeOut;
            UnityWebRequestAsyncOperation tempAsyncOp = tempRequest.SendWebRequest();
            while(!tempAsyncOp.isDone)
            {
                if(inData.m_ProgressCb != null)
                {
                    inData.m_ProgressCb(tempRequest.downloadProgress);
                }
                yield return null;
            }
            if(inData.m_ProgressCb != null)
            {
                inData.m_ProgressCb(1.0f);
            }
            
            if (tempRequest.isNetworkError || tempRequest.isHttpError)
            {
                tempRequestErrorOccurred = true;
                if(tempRequest.error.Contains("401"))
                {
                    Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Request failed, error return : " + tempRequest.error + ", API : " + inData.m_Api);
                    CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestMultipleDeviceLoginErrorEvent());
                }
            }
            else
            {
                if(200 != tempRequest.responseCode)
                {
                    Debug.LogError("Http Rsponse code : " + tempRequest.responseCode.ToString());
                    tempRequestErrorOccurred = true;
                }
            }
            
            Debug.Log("[DownloadFileImmediatelyCoroutine] tempRequestErrorOccurred : " + tempRequestErrorOccurred.ToString());
            if(!tempRequestErrorOccurred)
            {
                string errorMsg = "";

                if(string.IsNullOrEmpty(errorMsg))
                {
                    Debug.Log("[DownloadFileImmediatelyCoroutine] No error message");
                    tempNeedDownloadRetry = false;
                    if (inData.m_WebRequestDownloadComplete != null)
                    {
                        // When the body went to a file the callback gets null bytes and must read
                        // the file from the path.
                        inData.m_WebRequestDownloadComplete(saveToFile ? null : tempRequest.downloadHandler.data, inData.m_DownloadFilePath);
                    }
                    if (inData.m_DownloadFileCb != null)
                    {
                        inData.m_DownloadFileCb(null, inData.m_DownloadFilePath);
                    }
                }
                else
                {
                    Debug.LogError("[DownloadFileImmediatelyCoroutine] Download request has error message : " + errorMsg 
                        + ", counter : " + tempRetryCounter.ToString());

                    tempNeedDownloadRetry = true;
                    if(tempRetryCounter >= tempMaxRetryNum)
                    {
                        if(!IsErrorMsgExculsiveApi(inData.m_Api)
                            && Time.realtimeSinceStartup - lastResumeTime > AppResumeErrorMessageProhibitionPeriod)
                        {
                            contErrorCounter++;
                            if (contErrorCounter >= maxContError)
                            {
                                Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Request failed, API : " + inData.m_Api);
                                CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestGenericErrorEvent());
                            }
                        }

                        if(inData.m_ErrorCb != null)
                        {
                            Debug.LogError("[DownloadFileImmediatelyCoroutine] Invoke error callback");
                            try
                            {
                                Debug.Log("[WebRequestManager][DownloadFileImmediatelyCoroutine] Try to execute error callback for request : " + inData.m_Api);
                                inData.m_ErrorCb(GetErrorMsgL10nKey(errorMsg));
                            }
                            catch(Exception e)
                            {
                                Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Execute error callback for request : " + inData.m_Api 
                                    + ", exception : " + e.Message);
                            }
                        }
                    }
                    else
                    {
                        tempRetryCounter++;
                        if(inData.m_RetryCb != null)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Invoke retry callback");
                            inData.m_RetryCb("");
                        }
                        yield return new WaitForSecondsRealtime(tempRetryPeriod);
                    }
                }
            }
            else
            {
                Debug.LogError("[DownloadFileImmediatelyCoroutine] HTTP error, response code : " + tempRequest.responseCode.ToString() 
                    + ", error : " + tempRequest.error + ", counter : " + tempRetryCounter.ToString());

                // Timeouts are not retried: forcing the counter to the maximum makes the error
                // path below run at once. Example: with m_Retry 3, a timeout on the first attempt
                // reaches the error callback without any retry.
                if(tempRequest.error.ToLower().Contains("timeout"))
                {
                    tempNeedDownloadRetry = false;
                    tempRetryCounter = tempMaxRetryNum;
                }
                else
                {
                    tempNeedDownloadRetry = true;
                }

                // After the retries are used up the failure is counted, skipped for an empty
                // m_Api, and it raises WebRequestTimeoutErrorEvent for any transport error, not
                // only for timeouts.
                if(tempRetryCounter >= tempMaxRetryNum)
                {
                    if(!string.IsNullOrEmpty(inData.m_Api) 
                        && !IsErrorMsgExculsiveApi(inData.m_Api)
                        && Time.realtimeSinceStartup - lastResumeTime > AppResumeErrorMessageProhibitionPeriod)
                    {
                        contErrorCounter++;
                        if (contErrorCounter >= maxContError)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Request failed, API : " + inData.m_Api);
                            CommonComponent.EventBus.TriggerEvent(new Events.WebRequest.WebRequestTimeoutErrorEvent());
                        }
                    }

                    if(inData.m_ErrorCb != null)
                    {
                        Debug.LogError("[DownloadFileImmediatelyCoroutine] Invoke error callback");
                        try
                        {
                            Debug.Log("[WebRequestManager][DownloadFileImmediatelyCoroutine] Try to execute error callback for request : " + inData.m_Api);
                            inData.m_ErrorCb(tempRequest.error);
                        }
                        catch(Exception e)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Execute error callback for request : " + inData.m_Api 
                                + ", exception : " + e.Message);
                        }
                    }
                }
                else
                {
                    // The counter goes up before the half-second real-time wait, and the loop
                    // condition then decides whether another attempt is made.
                    tempRetryCounter++;
                    if(inData.m_RetryCb != null)
                    {
                        Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Invoke retry callback");
                        inData.m_RetryCb("");
                    }
                    yield return new WaitForSecondsRealtime(tempRetryPeriod);
                }
            }

            // Each attempt's request is disposed before the loop decides whether to try again.
            tempRequest.Dispose();
        }while(tempNeedDownloadRetry && tempRetryCounter < tempMaxRetryNum);
    }

    /// <summary>
    /// Reads IpConfig.txt from persistentDataPath. A JSON file may set WebServers, AvatarDataServer
    /// and CloudStorageStatusServer; when FromJson yields null the file is read again as one URL
    /// per line. Example: a file with two lines replaces entries 0 and 1 of loginServerUrls and
    /// keeps entries 2 and 3.
    /// </summary>
    private void LoadIpConfigFile()
    {
        string tempConfigPath = Application.persistentDataPath + "/IpConfig.txt";
        Debug.Log("[WebRequestManager][LoadIpConfigFile] Try to access IP config file path : " + tempConfigPath);
        if(!File.Exists(tempConfigPath))
        {
            Debug.LogWarning("[LoadIpConfigFile] IP config file does not exist");
            return;
        }
        string tempContents = File.ReadAllText(tempConfigPath);
        IpConfig tempIpConfig = JsonUtility.FromJson<IpConfig>(tempContents);
        if(tempIpConfig == null)
        {
            Debug.LogError("[LoadIpConfigFile] The format of the IpConfig.txt file is invalid, try to load line by line, suggest to use the new format, see the \"IpConfig_Example.txt\" file");
            List<string> tempLines = new List<string>();
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader(tempConfigPath, Encoding.UTF8);
                string tempLine = null;
                using (file)
                {
                    do
                    {
                        tempLine = file.ReadLine();
                        if (tempLine != null)
                        {
                            tempLines.Add(tempLine);
                        }
                    } while (tempLine != null);
                    file.Close();
                }

                if(tempLines != null && tempLines.Count > 0)
                {
                    // Extra lines beyond the four locations are ignored, and lines are used as
                    // they are, blank ones included.
                    int maxserverNum = loginServerUrls.Length;
                    if(maxserverNum > tempLines.Count)
                    {
                        maxserverNum = tempLines.Count;
                    }
                    for(int i = 0; i < maxserverNum; i++)
                    {
                        loginServerUrls[i] = tempLines[i];
                    }
                }
            }
            catch
            {
                Debug.LogError("[LoadIpConfigFile] Native Exception");
            }
        }
        else
        {
            if(tempIpConfig.WebServers != null && tempIpConfig.WebServers.Length > 0)
            {
                // Only the first min(4, n) WebServers entries are used, and an empty entry keeps
                // the built-in URL at that index.
                int maxserverNum = loginServerUrls.Length;
                if(maxserverNum > tempIpConfig.WebServers.Length)
                {
                    maxserverNum = tempIpConfig.WebServers.Length;
                }

                for(int i = 0; i < maxserverNum; i++)
                {
                    if(!string.IsNullOrEmpty(tempIpConfig.WebServers[i]))
                    {
                        loginServerUrls[i] = tempIpConfig.WebServers[i];
                    }
                    else
                    {
                        Debug.LogError("[LoadIpConfigFile] The web server URL is null or empty, index : " + i.ToString());
                    }
                }
            }
            // The avatar and cloud storage URLs can only be overridden by the JSON form, not by
            // the line-by-line form.
            if(!string.IsNullOrEmpty(tempIpConfig.AvatarDataServer))
            {
                accessAvatarDataUrl = tempIpConfig.AvatarDataServer;
            }
            else
            {
                Debug.LogError("[LoadIpConfigFile] AvatarDataServer is null or empty");
            }
            if(!string.IsNullOrEmpty(tempIpConfig.CloudStorageStatusServer))
            {
                cloudStorageStatusUrl = tempIpConfig.CloudStorageStatusServer;
            }
            else
            {
                Debug.LogError("[LoadIpConfigFile] CloudStorageStatusServer is null or empty");
            }
        }
    }

    /// <summary>
    /// Substring match against the lowercased API. Example: "ContentRoom/SyncDraw3DData?id=1"
    /// lowercases to text containing "contentroom/syncdraw3ddata", so the result is true. An empty
    /// or null API gives false.
    /// </summary>
    private bool IsErrorMsgExculsiveApi(string inApi)
    {
        for(int i = 0; i < exculsiveErrorMsgApis.Length; i++)
        {
            if(exculsiveErrorMsgApis[i] != null && !string.IsNullOrEmpty(inApi) && inApi.ToLower().Contains(exculsiveErrorMsgApis[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each server message may appear only once,
    /// though two messages may share a localization key.
    /// </summary>
    private void GenerateErrMsgVsL10nKeyTable()
    {
        errorMsgVsL10nKeyTable.Clear();
        errorMsgVsL10nKeyTable.Add("Request timeout", "STRING_Web_Request_Error_Request_Timeout");
        errorMsgVsL10nKeyTable.Add("Invalid request", "STRING_Web_Request_Error_Invalid_Request");
        errorMsgVsL10nKeyTable.Add("Invalid version", "STRING_Web_Request_Error_Invalid_Version");
        errorMsgVsL10nKeyTable.Add("Invalid token", "STRING_Web_Request_Error_Invalid_Token");
        errorMsgVsL10nKeyTable.Add("The meeting room is expired", "STRING_Web_Request_Error_MeetingRoom_Expired");
        errorMsgVsL10nKeyTable.Add("Unable to find this annotation", "STRING_Web_Request_Error_Annotation_Not_Found");
        errorMsgVsL10nKeyTable.Add("File not found", "STRING_Web_Request_Error_File_Not_Found");
        errorMsgVsL10nKeyTable.Add("Info Json file not found", "STRING_Web_Request_Error_File_Info_Not_Found");
        errorMsgVsL10nKeyTable.Add("The page index is invalid", "STRING_Web_Request_Error_Page_Index_Invalid");
        errorMsgVsL10nKeyTable.Add("Pdf page image not found", "STRING_Web_Request_Error_Pdf_Page_Image_Not_Found");
        errorMsgVsL10nKeyTable.Add("MeetingRoomNotStart", "STRING_Web_Request_Error_MeetingRoom_NotStart");
        errorMsgVsL10nKeyTable.Add("MeetingRoomExpired", "STRING_Web_Request_Error_MeetingRoom_Expired");
    }

    /// <summary>
    /// The lookup is an exact, case-sensitive match. Example: "Invalid token" gives its key, while
    /// "invalid token" is returned unchanged.
    /// </summary>
    public string GetErrorMsgL10nKey(string inWebRequestErrMsg)
    {
        if(errorMsgVsL10nKeyTable.ContainsKey(inWebRequestErrMsg))
        {
            return errorMsgVsL10nKeyTable[inWebRequestErrMsg];
        }
        else
        {
            return inWebRequestErrMsg;
        }
    }

    /// <summary>
    /// Stops the serial request drain and the download queue. Immediate, upload and content-length
    /// coroutines end when Unity destroys this component.
    /// </summary>
    void OnDestroy()
    {
        StopAndClearAllRequest();
        if (downloadFileCoroutine != null)
        {
            StopCoroutine(downloadFileCoroutine);
            downloadFileCoroutine = null;
        }
    }

    /// <summary>
    /// For five seconds after a resume, failures do not add to contErrorCounter, so requests cut
    /// off by the suspend do not raise error events. lastResumeTime starts at 0, so the first five
    /// seconds after startup are excluded as well.
    /// </summary>
    const float AppResumeErrorMessageProhibitionPeriod = 5.0f;
    float lastResumeTime;
    /// <summary>
    /// Only a resume (pause false) records the time; pausing changes nothing.
    /// </summary>
    protected void OnApplicationPause(bool pause)
    {
        if (!pause) {
            lastResumeTime = Time.realtimeSinceStartup;
        }
    }
}
}

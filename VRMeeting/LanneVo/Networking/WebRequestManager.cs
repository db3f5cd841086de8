/*
 * Runs the app's HTTP calls through one persistent component with two independent serial queues.
 * ExecuteWebRequest appends to the API queue, whose coroutine sends one request at a time and
 * polls its own timeout. It retries transport and HTTP errors by putting a copy back at the head
 * and unwraps the server's JSON envelope into the success or error callback. DownloadFile feeds a
 * second queue that buffers response bodies, and DownloadFileImmediately runs a standalone
 * coroutine with its own retry loop. Error counting is shared between the queue paths.
 */
namespace LanneVo.Networking
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using LanneVo;
    using System;
    using System.Text;
    using UnityEngine.Networking;

    using LanneVo.JsonObject;

    using ItSeez3D.SimpleJSON;
    using LanneVo.Avatar;

    public class WebRequestManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Instance; Awake and the Instance getter both set it.
        /// </summary>
        private static WebRequestManager s_instance = null;

        /// <summary>
        /// Base address used for any request whose m_Url is empty when it is queued.
        /// </summary>
        private string serverUrl = null;     // valid server url
        private bool m_isExecuting = false;  // True when HTTPcoroutine is runnning
        private bool isDownloadExecuting = false;  // True when HTTP download file coroutine is runnning

        /// <summary>
        /// FIFO of pending API requests: index 0 runs next, and retries go back in at index 0,
        /// ahead of later requests.
        /// </summary>
        private List<WebRequestData> m_queueData = new List<WebRequestData>(); // the queue for HTTP request data
        /// <summary>
        /// Failures within 5 seconds after this time, measured on realtimeSinceStartup, are not
        /// added to contErrorCounter.
        /// </summary>
        private float lastResumeTime = 0;
        private Coroutine m_executingWebRequestCoroutine = null;
        /// <summary>
        /// Copied into ClientVersionData bodies just before they are sent.
        /// </summary>
        private string appVer = string.Empty;

        // Http retry setting
        private int httpErrorRetryMaxNum = 10;
        private float httpErrorRetryDelayPeriod = 0.5f;
        /// <summary>
        /// Retries used so far by the failing request; it is cleared on success, on timeout and
        /// when the limit is reached.
        /// </summary>
        private int httpErrorRetryCounter = 0;
        /// <summary>
        /// Default timeout in seconds for queued requests without a positive m_TimeOut.
        /// </summary>
        private const float timeout = 30;

        /// <summary>
        /// Consecutive counted failures; from maxContError (3) upward a failure line is logged, and
        /// any parsed or raw response resets it to 0.
        /// </summary>
        private int contErrorCounter = 0;
        private const int maxContError = 3;

        /// <summary>
        /// Api paths whose failures never add to contErrorCounter, matched as substrings of the
        /// lowercased api.
        /// </summary>
        private string[] exculsiveErrorMsgApis = new string[] {
            "health/checkspeed",
            "contentroom/syncdraw3ddata"
        };

        /// <summary>
        /// Body of the last HTTP error response from the API queue; it is set to empty as each
        /// request starts and read through GetLastErrorDetail.
        /// </summary>
        private string lastErrorDetail = null;

        /// <summary>
        /// Separate FIFO for DownloadFile, so downloads do not wait behind API calls.
        /// </summary>
        private List<WebRequestData> downloadFileQueueData = new List<WebRequestData>();
        private Coroutine downloadFileCoroutine = null;

        /// <summary>
        /// Body type whose version field is filled from appVer just before sending.
        /// </summary>
        [System.Serializable]
        public class ClientVersionData
        {
            public string version;
        }

        /// <summary>
        /// Outcome passed to the callback of DownloadFileImmediately.
        /// </summary>
        public enum RequestResult
        {
            Success = 0,
            GeneralError = 1,
            Timeout = 2
        }

        #region properties

        /// <summary>
        /// Lazily finds an existing component in the scene or creates a new GameObject that carries
        /// one.
        /// </summary>
        public static WebRequestManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<WebRequestManager>();

                    if (s_instance == null)
                    {
                        s_instance = new GameObject(typeof(WebRequestManager).FullName).AddComponent<WebRequestManager>();
                    }
                }

                return s_instance;
            }
        }

        public string ServerUrl
        {
            get
            {
                return this.serverUrl;
            }
            set
            {
                this.serverUrl = value;
            }
        }
        #endregion

        #region instance methods

        /// <summary>
        /// A second component destroys only itself, not its GameObject, so one instance remains.
        /// </summary>
        private void Awake()
        {
            if (s_instance != null && s_instance != this)
            {
                Destroy(this);
                return;
            }

            s_instance = this;
        }

        /// <summary>
        /// A request with an empty m_Url gets ServerUrl when it is queued, so changing ServerUrl
        /// later does not alter requests already queued.
        /// </summary>
        public void ExecuteWebRequest(WebRequestData p_data)
        {
            if (string.IsNullOrEmpty(p_data.m_Url))
            {
                p_data.m_Url = this.serverUrl;
            }
            this.m_queueData.Add(p_data);
            // A new loop starts only when none is running; a running loop takes new items because
            // it checks the queue again after each request.
            if (!this.m_isExecuting)
            {
                // Any stale handle is stopped first, so only one loop reads the queue.
                if (this.m_executingWebRequestCoroutine != null)
                {
                    StopCoroutine(this.m_executingWebRequestCoroutine);
                    this.m_executingWebRequestCoroutine = null;
                }
                this.m_executingWebRequestCoroutine = StartCoroutine(ExecutingWebRequestCoroutine());
            }
        }

        private void SetHeaders(Dictionary<string, string> headers, UnityWebRequest tempWww)
        {
            foreach (KeyValuePair<string, string> pair in headers)
            {
                tempWww.SetRequestHeader(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Drains m_queueData one request at a time. For each request it resolves the retry limit,
        /// fills version data, builds the headers and the UnityWebRequest, and waits on its own
        /// unscaled timer. It then routes to timeout, 401, retry or success handling. A retry puts
        /// a copy at the head, so the while loop runs it next.
        /// </summary>
        private IEnumerator ExecutingWebRequestCoroutine()
        {
            this.m_isExecuting = true;

            while (this.m_queueData != null && this.m_queueData.Count > 0)
            {
                // Taken off the front before sending, so a request runs once unless a copy is put
                // back for a retry.
                WebRequestData tempData = this.m_queueData[0];
                this.m_queueData.RemoveAt(0);
                // Example: m_Retry -1, the default, gives a limit of 10, and m_Retry 0 allows no
                // retries.
                this.httpErrorRetryMaxNum = tempData.m_Retry;
                if (this.httpErrorRetryMaxNum < 0)
                {
                    this.httpErrorRetryMaxNum = 10;
                }
                this.lastErrorDetail = "";
                // Runs before CreateRequest because the body is serialized there.
                SetupWebRequestDataVersion(tempData);

                Dictionary<string, string> tempHeader = CreateHeader(tempData);
                UnityWebRequest tempWww = CreateRequest(tempData, tempHeader);

                // if request is not created, exit
                if (tempWww == null)
                {
                    // CreateRequest gives null for an unknown method or for a non-JSON post whose
                    // body is not a WWWForm.
                    tempData.m_ErrorCb?.Invoke("Unsupported Request Type");
                    this.m_isExecuting = false;
                    yield break;
                }

                // The default is written back into the request data, so a retry copy inherits 30
                // rather than 0.
                if (tempData.m_TimeOut <= 0)
                {
                    tempData.m_TimeOut = (int)timeout;
                }
                // Measured with unscaledDeltaTime, so a zero timeScale does not stop it; e.g. with
                // m_TimeOut 30 at 90 frames per second, about 2700 frames pass before the timeout
                // branch.
                float tempTimer = 0;
                bool tempTimeout = false;
                tempWww.SendWebRequest();
                while (!tempWww.isDone && !tempTimeout)
                {
                    tempTimer += Time.unscaledDeltaTime;
                    if (tempTimer >= tempData.m_TimeOut)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Timeout, URL: " + tempData.m_Url + ", API: " + tempData.m_Api +
                            " time : " + (tempTimer).ToString());
                        tempTimeout = true;
                    }
                    yield return null;
                }

                // Branch order: this loop's own timeout first, then any error text, then success.
                if (tempTimeout)
                {
                    ResetErrorCounterAndNotRetryForTimeout(tempData);
                }
                else if (!string.IsNullOrEmpty(tempWww.error))
                {   //失敗
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Http request return error(" + tempWww.error +
                        "):" + tempWww.downloadHandler.text);
                    // Saved before the 401 check, so it also holds the body of 401 and retried
                    // failures.
                    this.lastErrorDetail = tempWww.downloadHandler.text;
                    // if 401, say maybe the idPacket error or something, then callback error
                    // Normally, this condition should not occured
                    if (tempWww.error.Contains("401"))
                    {
                        // A 401 is not retried: the error callback gets the raw error text, and
                        // any exception it throws is logged.
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Request failed, error return : " + tempWww.error
                                            + ", API : " + tempData.m_Api);
                        try
                        {
                            tempData.m_ErrorCb?.Invoke(tempWww.error);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                        }
                    }
                    else
                    {
                        // else if occured error, then retry
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] httpErrorRetryCounter : " + httpErrorRetryCounter);
                        // Yielding the nested coroutine makes this loop wait out the retry delay
                        // before it takes the next item, which is the copy put back at the head.
                        yield return SetupRetryForHttpError(tempWww, tempData);
                    }
                }
                else
                {
                    // tempTimer is passed on so callbacks that ask for the response time get the
                    // seconds this request waited.
                    HandleResponse(tempTimer, tempWww, tempData);
                }
            }

            this.m_isExecuting = false;
        }

        /// <summary>
        /// Delivers a completed response. By default the body must be a JSON object: its "data"
        /// member goes to m_Cb as JSON text, and a non-null "error" member goes to m_ErrorCb
        /// instead. With m_IgnoreVersion the raw body goes to m_Cb unparsed. The download callback
        /// runs after both cases, then the request is disposed.
        /// </summary>
        private void HandleResponse(float tempTimer, UnityWebRequest tempWww, WebRequestData tempData)
        {
            //Request success reset http error retry counter
            this.httpErrorRetryCounter = 0;
            // With no success callback nothing is parsed or called back, but m_DownloadFileCb
            // still gets the request.
            if (tempData.m_Cb != null)
            {
                if (!tempData.m_IgnoreVersion)
                {
                    string tempResponseStr = UnityWebRequestExtension.Text(tempWww);
                    // A body that does not parse to a JSON object is treated as invalid data
                    // below.
                    ItSeez3D.SimpleJSON.JSONObject resJSON = JSON.Parse(tempResponseStr).AsObject;

                    if (null == resJSON)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Server return null or invalid data");

                        if (tempData.m_ErrorCb != null)
                        {
                            try
                            {
                                Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                                tempData.m_ErrorCb("Server return null or invalid data : " + tempResponseStr);
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                            }
                        }

                        // Disposing and nulling the local request stops the success callback and
                        // the final Dispose for this response, and m_DownloadFileCb then gets
                        // null.
                        tempWww.Dispose();
                        tempWww = null;
                    }
                    else
                    {
                        string tempData_m_Str = string.Empty;
                        string tempError = string.Empty;
                        if (resJSON.HasKey("data"))
                        {
                            // The data member is handed on as JSON text for the callback to parse.
                            tempData_m_Str = resJSON["data"].ToString();
                        }
                        if (resJSON.HasKey("error"))
                        {
                            // Quotes are stripped, so the error "E1" becomes E1; the code reads
                            // the text null as no error.
                            tempError = resJSON["error"].ToString().Replace("\"", "");
                            if (!string.IsNullOrEmpty(tempError) && tempError != "null")
                            {
                                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Server returns handled error");

                                if (tempData.m_ErrorCb != null)
                                {
                                    try
                                    {
                                        Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                                        tempData.m_ErrorCb(tempError);
                                    }
                                    catch (Exception ex)
                                    {
                                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                                    }
                                }

                                tempWww.Dispose();
                                tempWww = null;
                            }
                        }

                        // Any parsed response, even one with an error member, resets the
                        // consecutive failure count.
                        this.contErrorCounter = 0;

                        if (tempData.m_Cb != null && tempWww != null)
                        {
                            try
                            {
                                // try issue of call back, the more log for more clue
                                Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute callback for request : " + tempData.m_Api);
                                // With m_withResponseTime the callback gets the seconds waited, a
                                // bar, then the data, e.g. "0.42|{...}", so the receiver must
                                // split at the first bar.
                                if (tempData.m_withResponseTime)
                                {
                                    tempData.m_Cb(tempTimer.ToString() + "|" + tempData_m_Str);
                                }
                                else
                                {
                                    tempData.m_Cb(tempData_m_Str);
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.LogException(ex);
                                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                                // An exception from the success callback is passed to the error
                                // callback as its message.
                                tempData.m_ErrorCb?.Invoke(ex.Message);
                            }
                        }
                    }
                }
                else if (tempWww != null)
                {
                    // Raw mode: the body text goes to the callback as received, with the same
                    // optional time prefix.
                    this.contErrorCounter = 0;
                    try
                    {
                        // try issue of call back, the more log for more clue
                        Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute callback for request : " + tempData.m_Api);
                        if (tempData.m_withResponseTime)
                        {
                            tempData.m_Cb(tempTimer.ToString() + "|" + UnityWebRequestExtension.Text(tempWww));
                        }
                        else
                        {
                            tempData.m_Cb(UnityWebRequestExtension.Text(tempWww));
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                    }
                }
            }

            // Runs after the success handling with whatever request is left, which is null if it
            // was disposed above.
            if (tempData.m_DownloadFileCb != null)
            {
                tempData.m_DownloadFileCb.Invoke(tempWww, tempData.m_DownloadFilePath);
            }

            if (tempWww != null)
            {
                tempWww.Dispose();
            }

            tempWww = null;
        }

        /// <summary>
        /// Timeouts are never retried: the retry counter is cleared and the error callback gets the
        /// RequestTimeout name. For an api outside the exempt list, more than 5 seconds after
        /// lastResumeTime, the failure also adds to contErrorCounter and is logged from 3 upward.
        /// </summary>
        private void ResetErrorCounterAndNotRetryForTimeout(WebRequestData tempData)
        {
            if (!IsErrorMsgExculsiveApi(tempData.m_Api) &&
                Time.realtimeSinceStartup - this.lastResumeTime > 5.0f)
            {
                this.contErrorCounter++;
                if (this.contErrorCounter >= WebRequestManager.maxContError)
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Request failed, API : " + tempData.m_Api);
                }
            }

            // Timeout case we do not retry.
            this.httpErrorRetryCounter = 0;
            if (tempData.m_ErrorCb != null)
            {
                try
                {
                    // try issue of call back, the more log for more clue
                    Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                    tempData.m_ErrorCb(WebRequestError.RequestTimeout.ToString());
                }
                catch (Exception ex)
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                }
            }

            Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Http request timeout");
        }

        /// <summary>
        /// Either puts a copy of the request at the head of the queue and waits
        /// httpErrorRetryDelayPeriod (0.5 s of real time), or, once the counter reaches the limit,
        /// reports the error and clears the counter. Example: with the default limit 10, the first
        /// attempt and 10 retries run, and the 11th failure goes to m_ErrorCb.
        /// </summary>
        private IEnumerator SetupRetryForHttpError(UnityWebRequest tempWww, WebRequestData tempData)
        {
            if (httpErrorRetryCounter < httpErrorRetryMaxNum)
            {
                // The copy keeps every callback and the timeout written back earlier.
                WebRequestData tempQueueData = new WebRequestData(tempData);

                // Retry action here : Re-insert the data to the execution queue and increase the Retry counter.
                this.m_queueData.Insert(0, tempQueueData);
                httpErrorRetryCounter++;
                Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Retry web API : " + tempData.m_Url + " " + tempQueueData.m_Api);

                // Invoke the call back with retry then enter the wait, hope for the retry continue
                if (tempData.m_RetryCb != null)
                {
                    Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Invoke retry callback");
                    // The retry callback gets an empty string and fires before the delay.
                    tempData.m_RetryCb("");
                }

                // Make retry a bit delay. to next retry
                yield return new WaitForSecondsRealtime(httpErrorRetryDelayPeriod);
            }
            else
            {
                // not a exclusive API, it might be error if we reach the max retry num, we attempt to count this to error counter
                if (!IsErrorMsgExculsiveApi(tempData.m_Api) &&
                    Time.realtimeSinceStartup - this.lastResumeTime > 5.0f)
                {
                    this.contErrorCounter++;
                    if (this.contErrorCounter >= WebRequestManager.maxContError)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Request failed, API : " + tempData.m_Api);
                        tempData.m_ErrorCb?.Invoke(tempWww.error);
                    }
                }

                if (tempData.m_ErrorCb != null)
                {
                    try
                    {
                        Debug.Log("[WebRequestManager][ExecutingWebRequestCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                        tempData.m_ErrorCb(tempWww.error);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                    }
                }

                // Cleared so the next request starts with its full set of retries.
                httpErrorRetryCounter = 0;
            }
        }

        /// <summary>
        /// Only ClientVersionData bodies are touched, and their version is set in place, so the
        /// caller's object changes too.
        /// </summary>
        private void SetupWebRequestDataVersion(WebRequestData tempData)
        {
            if (tempData.m_Data is ClientVersionData)
            {
                ClientVersionData tempVersionData = tempData.m_Data as ClientVersionData;
                if (tempVersionData != null)
                {
                    tempVersionData.version = this.appVer;
                }
            }
        }

        /// <summary>
        /// Only the api is lowercased before the substring test, so "Health/CheckSpeed?x=1" matches
        /// "health/checkspeed".
        /// </summary>
        private bool IsErrorMsgExculsiveApi(string inApi)
        {
            for (int idx = 0, len = exculsiveErrorMsgApis.Length; idx < len; idx++)
            {
                if (exculsiveErrorMsgApis[idx] != null && !string.IsNullOrEmpty(inApi) &&
                    inApi.ToLower().Contains(exculsiveErrorMsgApis[idx]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same start logic as ExecuteWebRequest but on the download queue; m_Url is used as given,
        /// with no ServerUrl fallback.
        /// </summary>
        public void DownloadFile(WebRequestData inData)
        {
            this.downloadFileQueueData.Add(inData);

            if (!this.isDownloadExecuting)
            {
                if (this.downloadFileCoroutine != null)
                {
                    StopCoroutine(this.downloadFileCoroutine);
                    this.downloadFileCoroutine = null;
                }
                this.downloadFileCoroutine = StartCoroutine(DownloadFileCoroutine());
            }
        }

        /// <summary>
        /// Drains the download queue one item at a time, buffering each response in memory.
        /// Transport or HTTP errors, and any status other than 200, go to m_ErrorCb with no retry.
        /// A 200 body is checked for a JSON "error" field; if there is none,
        /// m_WebRequestDownloadComplete gets the bytes and m_DownloadFileCb gets null and the path.
        /// </summary>
        private IEnumerator DownloadFileCoroutine()
        {
            this.isDownloadExecuting = true;

            while (this.downloadFileQueueData != null && this.downloadFileQueueData.Count > 0)
            {
                WebRequestData tempData = this.downloadFileQueueData[0];
                this.downloadFileQueueData.RemoveAt(0);

                bool tempRequestErrorOccurred = false;
                string tempBodyJsonString = string.Empty;
                byte[] tempBodyRaw = null;

                UnityWebRequest tempRequest;
                if (tempData.m_Method == WEB_REQUEST_METHOD.Post)
                {
                    tempRequest = new UnityWebRequest(tempData.m_Url + tempData.m_Api, "POST");
                }
                else
                {
                    tempRequest = new UnityWebRequest(tempData.m_Url + tempData.m_Api, "GET");
                }

                SetHeaders(CreateHeader(tempData), tempRequest);

                // A body is attached only for posts with m_UseJson.
                if (tempData.m_UseJson && tempData.m_Method == WEB_REQUEST_METHOD.Post)
                {
                    tempBodyJsonString = tempData.GetJsonStr();
                    tempBodyRaw = Encoding.UTF8.GetBytes(tempBodyJsonString);
                }
                if (!string.IsNullOrEmpty(tempBodyJsonString))
                {
                    tempRequest.uploadHandler = new UploadHandlerRaw(tempBodyRaw);
                }

                tempRequest.downloadHandler = new DownloadHandlerBuffer();
                // Negative timeouts are clamped to 0, which UnityWebRequest treats as no timeout,
                // so the default m_TimeOut of 0 lets a download run until it ends.
                if (tempData.m_TimeOut < 0)
                {
                    tempData.m_TimeOut = 0;
                }
                tempRequest.timeout = tempData.m_TimeOut;
                var tempAsyncOp = tempRequest.SendWebRequest();
                // Progress is reported once per frame while waiting, then a final 1 after
                // completion, even on failure.
                while (!tempAsyncOp.isDone)
                {
                    if (tempData.m_ProgressCb != null)
                    {
                        tempData.m_ProgressCb(tempRequest.downloadProgress);
                    }

                    yield return null;
                }

                if (tempData.m_ProgressCb != null)
                {
                    tempData.m_ProgressCb(1);
                }

                if (tempRequest.isNetworkError || tempRequest.isHttpError)
                {
                    tempRequestErrorOccurred = true;

                    // if 401, say maybe the idPacket error or something.
                    // Normally, this condition should not occured
                    if (tempRequest.error.Contains("401"))
                    {
                        Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Request failed, error return : " + tempRequest.error
                                            + ", API : " + tempData.m_Api);
                    }
                }
                else
                {
                    // Any code other than 200 that is not an HTTP error, e.g. 204, also counts as
                    // failure.
                    if (200 != tempRequest.responseCode)
                    {
                        Debug.LogError("Http Rsponse code : " + tempRequest.responseCode);
                        tempRequestErrorOccurred = true;
                    }
                }

                if (!tempRequestErrorOccurred)
                {
                    // Parsing for error message
                    string tempError = "";
                    // The body is scanned only for an "error" field; a missing field or the text
                    // null means success.
                    LanneVo.JsonObject.JSONObject json = new LanneVo.JsonObject.JSONObject(tempRequest.downloadHandler.text);
                    if (json != null)
                    {
                        if (json.HasField("error"))
                        {
                            tempError = json.GetField("error").ToString();
                        }
                    }

                    if (string.IsNullOrEmpty(tempError) || tempError == "null")
                    {
                        if (tempData.m_WebRequestDownloadComplete != null)
                        {
                            try
                            {
                                tempData.m_WebRequestDownloadComplete(tempRequest.downloadHandler.data, tempData.m_DownloadFilePath);
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute download complete callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                            }
                        }

                        if (tempData.m_DownloadFileCb != null)
                        {
                            // The file callback gets null instead of the request, which is
                            // disposed right after.
                            tempData.m_DownloadFileCb(null, tempData.m_DownloadFilePath);
                        }
                    }
                    else
                    {
                        if (tempData.m_ErrorCb != null)
                        {
                            try
                            {
                                Debug.Log("[WebRequestManager][DownloadFileCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                                tempData.m_ErrorCb(tempError);
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                            }
                        }
                    }
                }
                else
                {
                    if (tempData.m_ErrorCb != null)
                    {
                        try
                        {
                            Debug.Log("[WebRequestManager][DownloadFileCoroutine] Try to execute error callback for request : " + tempData.m_Api);
                            tempData.m_ErrorCb(tempRequest.error);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileCoroutine] Execute error callback for request : " + tempData.m_Api + ", exception : " + ex.Message);
                        }
                    }
                }

                tempRequest.Dispose();
            }
            this.isDownloadExecuting = false;
        }

        /// <summary>
        /// Runs at once in its own coroutine, outside both queues, so it can overlap queued
        /// requests; the returned Coroutine can be yielded on to wait for it.
        /// </summary>
        public Coroutine DownloadFileImmediately(WebRequestData inData, bool saveToFile, Action<RequestResult, string> callback = null)
        {
            return StartCoroutine(DownloadFileImmediatelyCoroutine(inData, saveToFile, callback));
        }

        /// <summary>
        /// Each attempt builds a fresh request. An error whose text contains "timeout" is reported
        /// at once as RequestResult.Timeout; other errors wait 0.5 s of real time and try again
        /// while the counter is below m_Retry. With the default m_Retry of -1, or with 0, the first
        /// failure is reported at once.
        /// </summary>
        private IEnumerator DownloadFileImmediatelyCoroutine(WebRequestData inData, bool saveToFile, Action<RequestResult, string> callback)
        {
            bool tempNeedDownloadRetry = false;
            int tempRetryCounter = 0;
            int tempMaxRetryNum = inData.m_Retry;
            float tempRetryPeriod = 0.5f;

            do
            {
                UnityEngine.Debug.Log("[DownloadFileImmediatelyCoroutine]");

                bool tempRequestErrorOccurred = false;
                string tempBodyJsonString = string.Empty;

                UnityWebRequest tempRequest;
                if (inData.m_Method == WEB_REQUEST_METHOD.Post)
                {
                    tempRequest = new UnityWebRequest(inData.m_Url + inData.m_Api, "POST");
                }
                else
                {
                    tempRequest = new UnityWebRequest(inData.m_Url + inData.m_Api, "GET");
                }

                SetHeaders(CreateHeader(inData), tempRequest);
                if (inData.m_UseJson && inData.m_Method == WEB_REQUEST_METHOD.Post)
                {
                    tempBodyJsonString = inData.GetJsonStr();
                    tempRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(tempBodyJsonString));
                }
                // With saveToFile and a path the body goes straight to disk and the completion
                // callback gets null bytes; otherwise the body is buffered.
                if (saveToFile && !string.IsNullOrEmpty(inData.m_DownloadFilePath))
                {
                    tempRequest.downloadHandler = new DownloadHandlerFile(inData.m_DownloadFilePath);
                }
                else
                {
                    tempRequest.downloadHandler = new DownloadHandlerBuffer();
                }
                if (inData.m_TimeOut < 0)
                {
                    inData.m_TimeOut = 0;
                }
                tempRequest.timeout = inData.m_TimeOut;
                var tempAsyncOp = tempRequest.SendWebRequest();

                while (!tempAsyncOp.isDone)
                {
                    if (inData.m_ProgressCb != null)
                    {
                        inData.m_ProgressCb(tempRequest.downloadProgress);
                    }

                    yield return null;
                }

                if (inData.m_ProgressCb != null)
                {
                    inData.m_ProgressCb(1);
                }
                if (tempRequest.isNetworkError || tempRequest.isHttpError)
                {
                    tempRequestErrorOccurred = true;

                    // if 401, say maybe the idPacket error or something.
                    // Normally, this condition should not occured
                    if (tempRequest.error.Contains("401"))
                    {
                        Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Request failed, error return : " + tempRequest.error
                                            + ", API : " + inData.m_Api);
                    }
                }
                else
                {
                    if (200 != tempRequest.responseCode)
                    {
                        Debug.LogError("Http Rsponse code : " + tempRequest.responseCode);
                        tempRequestErrorOccurred = true;
                    }
                }
                Debug.Log("[DownloadFileImmediatelyCoroutine] tempRequestErrorOccurred : " + tempRequestErrorOccurred);
                if (!tempRequestErrorOccurred)
                {
                    Debug.Log("[DownloadFileImmediatelyCoroutine] No error message");
                    tempNeedDownloadRetry = false;
                    if (inData.m_WebRequestDownloadComplete != null)
                    {
                        inData.m_WebRequestDownloadComplete(saveToFile ? null : tempRequest.downloadHandler.data, inData.m_DownloadFilePath);
                    }

                    if (inData.m_DownloadFileCb != null)
                    {
                        inData.m_DownloadFileCb(null, inData.m_DownloadFilePath);
                    }

                    callback?.Invoke(RequestResult.Success, "");
                }
                else
                {
                    Debug.LogError("[DownloadFileImmediatelyCoroutine] HTTP error, response code : " +
                                 tempRequest.responseCode + ", error : " + tempRequest.error + ", counter : " + tempRetryCounter);

                    // Timeout errors are not retried: the counter is set to the limit so the
                    // report branch below runs.
                    if (tempRequest.error.ToLower().Contains("timeout"))
                    {
                        tempNeedDownloadRetry = false;
                        tempRetryCounter = tempMaxRetryNum;
                    }
                    else
                    {
                        tempNeedDownloadRetry = true;
                    }

                    if (tempRetryCounter >= tempMaxRetryNum)  // request error - report this error
                    {
                        if (!string.IsNullOrEmpty(inData.m_Api) && !IsErrorMsgExculsiveApi(inData.m_Api) &&
                            Time.realtimeSinceStartup - this.lastResumeTime > 5.0f)
                        {
                            this.contErrorCounter++;
                            if (this.contErrorCounter >= WebRequestManager.maxContError)
                            {
                                Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Request failed, API : " + inData.m_Api);
                            }
                        }

                        // The callback gets Timeout or GeneralError with an empty message, before
                        // m_ErrorCb gets the raw error text.
                        callback?.Invoke(tempRequest.error.ToLower().Contains("timeout") ? RequestResult.Timeout : RequestResult.GeneralError, "");

                        if (inData.m_ErrorCb != null)
                        {
                            Debug.LogError("[DownloadFileImmediatelyCoroutine] Invoke error callback");
                            inData.m_ErrorCb(tempRequest.error);
                        }                        
                    }
                    else   // request error, but still have chance to retry.
                    {
                        tempRetryCounter++;
                        if (inData.m_RetryCb != null)
                        {
                            Debug.LogError("[WebRequestManager][DownloadFileImmediatelyCoroutine] Invoke retry callback");
                            inData.m_RetryCb("");
                        }

                        yield return new WaitForSecondsRealtime(tempRetryPeriod);
                    }
                }

                tempRequest.Dispose();
            } while (tempNeedDownloadRetry && tempRetryCounter < tempMaxRetryNum);
        }

        /// <summary>
        /// Body of the last HTTP error from the API queue; null before any API request has run.
        /// </summary>
        public string GetLastErrorDetail()
        {
            return this.lastErrorDetail;
        }

        /// <summary>
        /// Every request gets the enctype and user-agent headers; the auth header is added only for
        /// a non-empty token, and the JSON content type only when m_UseJson is set.
        /// </summary>
        private Dictionary<string, string> CreateHeader(WebRequestData tempData)
        {
            // Set header ...
            Dictionary<string, string> tempHeader = new Dictionary<string, string>();
            tempHeader.Add(HEADER_ENC_TYPE_KEY, HEADER_ENC_TYPE_VALUE);
            if (!string.IsNullOrEmpty(tempData.m_AuthToken))
            {
                tempHeader.Add(HEADER_AUTHKEY_KEY, tempData.m_AuthToken);
            }

            tempHeader.Add(HEADER_USER_AGENT_KEY, "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:87.0) Gecko/20100101 Firefox/87.0");

            if (tempData.m_UseJson)
            {
                tempHeader.Add(HEADER_CONTENT_TYPE_KEY, HEADER_CONTENT_TYPE_VALUE);
            }

            return tempHeader;
        }

        /// <summary>
        /// Builds a request without sending it: GET uses UnityWebRequest.Get, a JSON POST sends a
        /// raw UTF-8 body and buffers the reply, and any other POST needs m_Data to be a WWWForm.
        /// Returns null when no request can be built.
        /// </summary>
        private UnityWebRequest CreateRequest(WebRequestData tempData, Dictionary<string, string> tempHeader)
        {
            // Assemble web request header/data and send ...
            UnityWebRequest tempWww = null;
            void SetupHeader()
            {
                foreach (KeyValuePair<string, string> pair in tempHeader)
                {
                    tempWww.SetRequestHeader(pair.Key, pair.Value);
                }
            }
            string tempRequestUrl = tempData.m_Url + tempData.m_Api;
            switch (tempData.m_Method)
            {
                case WEB_REQUEST_METHOD.Get:
                    tempWww = UnityWebRequest.Get(tempRequestUrl);
                    SetupHeader();
                    break;
                case WEB_REQUEST_METHOD.Post:
                    if (tempData.m_UseJson)
                    {
                        string tempBodyJsonString = tempData.GetJsonStr();
                        tempWww = new UnityWebRequest(tempRequestUrl, "POST");
                        SetupHeader();
                        byte[] tempBodyRaw = new UTF8Encoding().GetBytes(tempBodyJsonString);
                        tempWww.uploadHandler = new UploadHandlerRaw(tempBodyRaw);
                        tempWww.downloadHandler = new DownloadHandlerBuffer();
                        // Replaces the Content-Type set by SetupHeader, so JSON posts send
                        // application/json without the charset.
                        tempWww.SetRequestHeader(HEADER_CONTENT_TYPE_KEY, "application/json");
                    }
                    else
                    {
                        var tempForm = tempData.m_Data as WWWForm;
                        if (tempForm != null)
                        {
                            // UnityWebRequest.Post encodes the form itself, and the custom headers
                            // are set afterwards.
                            tempWww = UnityWebRequest.Post(tempRequestUrl, tempForm);
                            SetupHeader();
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] the web form is null or empty");
                        }
                    }

                    break;
                default:
                    UnityEngine.Debug.LogError("[WebRequestManager][ExecutingWebRequestCoroutine] Unknown http method: " + tempData.m_Method.ToString());

                    return null;
            }

            return tempWww;
        }

        #endregion
        #region static methods
        #endregion

        #region HTTP header keys/values
        /// <summary>
        /// Header names and values used by CreateHeader.
        /// </summary>
        private const string HEADER_AUTHKEY_KEY = "AuthKey";
        private const string HEADER_CONTENT_TYPE_KEY = "Content-Type";
        private const string HEADER_CONTENT_TYPE_VALUE = "application/json;charset=utf-8";
        private const string HEADER_ENC_TYPE_KEY = "enctype";
        private const string HEADER_ENC_TYPE_VALUE = "multipart/form-data";
        private const string HEADER_DEVICE_SN_KEY = "X-MIVATOR-DEVICE-ID";
        private const string HEADER_APP_TYPE_KEY = "X-Mivator-App-Type";
        private const string HEADER_APP_TYPE_VALUE = "Sync_Business";
        private const string HEADER_USER_AGENT_KEY = "User-Agent";
        #endregion
    }

    /// <summary>
    /// Returns the response body as text, or an empty string when the request has no download
    /// handler.
    /// </summary>
    public static class UnityWebRequestExtension
    {
        public static string Text(this UnityWebRequest request)
        {
            if(request.downloadHandler != null)
            {
                return request.downloadHandler.text;
            }

            return "";
        }
    }
}

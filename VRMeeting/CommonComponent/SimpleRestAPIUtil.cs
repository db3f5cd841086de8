/*
 * Sends one REST request described by a RestAPIData and returns the answer as a JSONObject with an
 * added integer field sruCode. The code is 0 for a success status, 1 for an error status (with the
 * error body parsed if present) and 2 when HttpClient throws HttpRequestException. Construction
 * fixes the data, the method name and the body format. SendRequest picks Post, Get or Delete by
 * that name, and each builds a new client and request, adds headers, awaits the response and
 * disposes both. Null means no method matched or another exception was only logged.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// 簡易REST API函式處理輔助類別
    /// </summary>
    public class SimpleRestAPIUtil
    {
        /// <summary>
        /// Read at send time rather than copied, so changes to the RestAPIData after construction
        /// still affect the request.
        /// </summary>
        protected RestAPIData m_apiData = null;
        protected string m_szMethod = null;
        /// <summary>
        /// Only Post uses this; Get and Delete never send a body.
        /// </summary>
        protected eRestAPIContent m_eContentType = eRestAPIContent.Jason;


        /// <summary>
        /// SimpleRestAPIUtil
        /// </summary>
        /// <param name="restAPIData">Rest API 輸入資料物件</param>
        /// <param name="szMethod">method ex: POST, GET</param>
        /// <param name="eContentType">傳送資料格式 default : Jason</param>
        public SimpleRestAPIUtil(RestAPIData restAPIData, string szMethod = "POST", eRestAPIContent eContentType = eRestAPIContent.Jason)
        {
            m_apiData = restAPIData;
            m_szMethod = szMethod;
            m_eContentType = eContentType;
        }




        /// <summary>
        /// 傳送REST API異步方法
        /// call api and Get response jsonobj async
        /// </summary>
        /// <returns>Rest API 回覆 Jason 物件 or null</returns>
        public async Task<JSONObject> SendRequest()
        {
            // Stays null when the method is none of POST, GET or DELETE; matching is exact and
            // case-sensitive, so "post" sends nothing.
            JSONObject job = null;
            Debug.Log("[SimpleRestAPIUtil:SendRequest] Start..");
            if (m_szMethod.Equals("POST"))
            {
                job = await Post();
            }
            else if (m_szMethod.Equals("GET"))
            {
                job = await Get();
            }
            // A separate if, but the three names are exclusive, so at most one request is sent.
            if (m_szMethod.Equals("DELETE"))
            {
                job = await Delete();
            }
            return job;
        }

        /// <summary>
        /// HttpClient POST Method
        /// </summary>
        /// <returns>Rest API 回覆 Jason 物件 or null</returns>
        public async Task<JSONObject> Post()
        {
            string uriAdr = m_apiData.m_szUrl + m_apiData.m_szApi;
            JSONObject jsonObj = null;
            string szFunc = "[SimpleRestAPIUtil:Post]";
            Debug.LogFormat("{0} endPoint:{1}", szFunc, uriAdr);

            // A new client per call: nothing is kept between requests, and disposing it here
            // releases its handler and connections.
            using (var m_httpClient = new HttpClient())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, uriAdr))
                {
                    // The body depends on m_eContentType; with Jason and no payload, the POST goes
                    // out with no body.
                    if (m_eContentType == eRestAPIContent.Jason)
                    {
                        if (m_apiData.m_joPayload != null)
                        {
                            string JsonContent = m_apiData.m_joPayload.ToString();
                            request.Content = new StringContent(JsonContent, Encoding.UTF8);
                            // Set afterwards as the bare media type, replacing the text/plain with
                            // charset that StringContent gives by default.
                            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                        }
                    }
                    else if (m_eContentType == eRestAPIContent.FormUrlEnocded)
                    {
                        // Fields are encoded as key=value pairs joined by '&', so a=1 and b="x y"
                        // become a=1&b=x+y.
                        request.Content = new FormUrlEncodedContent(m_apiData.m_ContentKeyVal);
                    }
                    else if (m_eContentType == eRestAPIContent.FormData)
                    {
                        // Each field becomes its own multipart section, named by its key.
                        MultipartFormDataContent postData = new MultipartFormDataContent();
                        foreach (KeyValuePair<string, string> item in m_apiData.m_ContentKeyVal)
                        {
                            postData.Add(new StringContent(item.Value), item.Key);
                        }
                        request.Content = postData;
                    }

                    if (m_apiData.m_HeaderKeyVal != null)
                    {
                        foreach (var item in m_apiData.m_HeaderKeyVal)
                        {
                            // Added to the request's own headers, not to the content headers.
                            request.Headers.Add(item.Key, item.Value);
                        }
                    }

                    try
                    {
                        using(var response = await m_httpClient.SendAsync(request))
                        {
                            // The body is read before the status check so that both branches can
                            // use it.
                            string ResponseString = await response.Content.ReadAsStringAsync();

                            // IsSuccessStatusCode is true only for statuses 200 to 299, so a 404
                            // or a 500 takes the error branch with sruCode 1.
                            if (response.IsSuccessStatusCode)
                            {
                                Debug.LogFormat("{0} Response OK.", szFunc);
                                // A success body is parsed to the caller's m_nParseLevel depth.
                                jsonObj = new JSONObject(ResponseString, m_apiData.m_nParseLevel);

                                // An array answer is wrapped so that a field can be added: [1,2]
                                // becomes {"ExList":[1,2]} and then {"ExList":[1,2],"sruCode":0}.
                                if (jsonObj.IsArray)
                                {
                                    var list = jsonObj.list;
                                    JSONObject tmpJo = new JSONObject();
                                    tmpJo.AddField(RestAPIData.ExListKey, jsonObj);
                                    jsonObj = tmpJo;
                                }
                                jsonObj.AddField("sruCode", 0); // 0: SimpleRestAPIUtil code OK
                            }
                            else
                            {
                                Debug.LogWarningFormat("{0} Request response failed status: {1}",szFunc, response.StatusCode);
                                // An error body is parsed only one level deep, and an empty one
                                // gives a bare object, so sruCode can always be added.
                                jsonObj = (string.IsNullOrEmpty(ResponseString) == true) ? new JSONObject() : new JSONObject(ResponseString, 1);
                                jsonObj.AddField("sruCode", 1); // 1: SimpleRestAPIUtil Response ERROR
                            }
                        }
                    }
                    catch (HttpRequestException httpReqExp)
                    {
                        // Transport failures such as an unreachable host still return an object
                        // with a code, unlike other exceptions.
                        jsonObj = new JSONObject();
                        jsonObj.AddField("sruCode", 2); // 2: SimpleRestAPIUtil http Exception ERROR
                        // The inner exception is logged first when present; the outer message and
                        // stack trace follow.
                        if (httpReqExp.InnerException != null && httpReqExp.InnerException.Message != null)
                        {
                            Debug.LogErrorFormat("{0} http inner exception msg: {1}", szFunc, httpReqExp.InnerException.Message);
                        }
                        Debug.LogErrorFormat("{0} http exception msg: {1}, {2}", szFunc, httpReqExp.Message, httpReqExp.StackTrace.ToString());
                    }
                    catch (System.Exception ex)
                    {
                        // Any other exception is only logged; if it came before a result was
                        // built, the method returns null.
                        Debug.LogErrorFormat("{0} exception: {1}", szFunc, ex.StackTrace.ToString());
                    }
                }
            }
            return jsonObj;
        }

        /// <summary>
        /// HttpClient GET Method
        /// </summary>
        /// <returns>Rest API 回覆 Jason 物件 or null</returns>
        public async Task<JSONObject> Get()
        {
            // GET carries no body; the address, the parsing and the sruCode results match Post.
            string uriAdr = m_apiData.m_szUrl + m_apiData.m_szApi;
            JSONObject jsonObj = null;
            string szFunc = "[SimpleRestAPIUtil:Get]";
            Debug.LogFormat("{0} endPoint:{1}", szFunc, uriAdr);

            using (var m_httpClient = new HttpClient())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, uriAdr))
                {
                    if (m_apiData.m_HeaderKeyVal != null)
                    {
                        // Unlike in Post, a header that cannot be added is logged and ends the
                        // loop, and the request still goes out with only the headers added before
                        // it.
                        try
                        {
                            foreach (var item in m_apiData.m_HeaderKeyVal)
                            {
                                request.Headers.Add(item.Key, item.Value);
                            }
                        }
                        catch (System.Exception excp)
                        {
                            Debug.LogErrorFormat("{0} exception-> {1}", szFunc, excp.StackTrace.ToString());
                        }
                    }

                    try
                    {
                        using(var response = await m_httpClient.SendAsync(request))
                        {
                            string ResponseString = await response.Content.ReadAsStringAsync();
                        
                            if (response.IsSuccessStatusCode)
                            {
                                Debug.LogFormat("{0} Response OK.", szFunc);
                                jsonObj = new JSONObject(ResponseString, m_apiData.m_nParseLevel);

                                if (jsonObj.IsArray)
                                {
                                    var list = jsonObj.list;
                                    JSONObject tmpJo = new JSONObject();
                                    tmpJo.AddField(RestAPIData.ExListKey, jsonObj);
                                    jsonObj = tmpJo;
                                }
                                
                                jsonObj.AddField("sruCode", 0); // 0: SimpleRestAPIUtil code OK
                                
                            }
                            else
                            {
                                Debug.LogWarningFormat("{0} Request response failed status: {1}",szFunc, response.StatusCode);
                                jsonObj = (string.IsNullOrEmpty(ResponseString) == true) ? new JSONObject() : new JSONObject(ResponseString, 1);
                                jsonObj.AddField("sruCode", 1); // 1: SimpleRestAPIUtil Response ERROR
                            }
                        }
                    }
                    catch (HttpRequestException httpReqExp)
                    {
                        jsonObj = new JSONObject();
                        jsonObj.AddField("sruCode", 2); // 2: SimpleRestAPIUtil http Exception ERROR
                        if (httpReqExp.InnerException != null && httpReqExp.InnerException.Message != null)
                        {
                            Debug.LogErrorFormat("{0} http inner exception msg: {1}", szFunc, httpReqExp.InnerException.Message);
                        }
                        Debug.LogErrorFormat("{0} http exception msg: {1}, {2}", szFunc, httpReqExp.Message, httpReqExp.StackTrace.ToString());
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogErrorFormat("{0}  exception: {1}", szFunc, ex.StackTrace.ToString());
                    }
                }
            }
            return jsonObj;
        }

        /// <summary>
        /// HttpClient DELETE Method
        /// </summary>
        /// <returns>Rest API 回覆 Jason 物件 or null</returns>
        public async Task<JSONObject> Delete()
        {
            string uriAdr = m_apiData.m_szUrl + m_apiData.m_szApi;
            JSONObject jsonObj = null;
            string szFunc = "[SimpleRestAPIUtil:Delete]";
            Debug.LogFormat("{0} endPoint:{1}", szFunc, uriAdr);
            // A using declaration: the client lives until the method returns, so it is disposed
            // only after the response has been read.
            using var m_httpClient = new HttpClient();
            using (var request = new HttpRequestMessage(HttpMethod.Delete, uriAdr))
            {
                if (m_apiData.m_HeaderKeyVal != null)
                {
                    try
                    {
                        // As in Get, a failed header is logged and the request still goes out with
                        // the headers added before it.
                        foreach (var item in m_apiData.m_HeaderKeyVal)
                        {
                            request.Headers.Add(item.Key, item.Value);
                        }
                    }
                    catch (System.Exception excp)
                    {
                        Debug.LogErrorFormat("{0} exception-> {1}", szFunc, excp.StackTrace.ToString());
                    }
                }


                try
                {
                    using(var response = await m_httpClient.SendAsync(request))
                    {
                        string ResponseString = await response.Content.ReadAsStringAsync();
                    
                        if (response.IsSuccessStatusCode)
                        {
                            Debug.LogFormat("{0} Response OK.", szFunc);
                            // Unlike in Post and Get, an empty success body gives a bare object
                            // instead of being parsed, and an array answer is not wrapped under
                            // ExListKey.
                            jsonObj = (string.IsNullOrEmpty(ResponseString) == true) ? new JSONObject() : new JSONObject(ResponseString, m_apiData.m_nParseLevel);
                            jsonObj.AddField("sruCode", 0); // 0: SimpleRestAPIUtil code OK
                            
                        }
                        else
                        {
                            Debug.LogWarningFormat("{0} Request response failed status: {1}",szFunc, response.StatusCode);
                            // Error bodies here use m_nParseLevel rather than depth 1.
                            jsonObj = (string.IsNullOrEmpty(ResponseString) == true) ? new JSONObject() : new JSONObject(ResponseString, m_apiData.m_nParseLevel);
                            jsonObj.AddField("sruCode", 1); // 1: SimpleRestAPIUtil Response ERROR
                        }
                    }
                }
                catch (HttpRequestException httpReqExp)
                {
                    jsonObj = new JSONObject();
                    jsonObj.AddField("sruCode", 2); // 2: SimpleRestAPIUtil http Exception ERROR
                    if (httpReqExp.InnerException != null && httpReqExp.InnerException.Message != null)
                    {
                        Debug.LogErrorFormat("{0} http inner exception msg: {1}", szFunc, httpReqExp.InnerException.Message);
                    }
                    Debug.LogErrorFormat("{0} http exception msg: {1}, {2}", szFunc, httpReqExp.Message, httpReqExp.StackTrace.ToString());
                }
                catch (System.Exception ex)
                {
                    Debug.LogErrorFormat("{0}  exception: {1}", szFunc, ex.StackTrace.ToString());
                }
            }
            // Null only when an exception other than HttpRequestException was caught before a
            // result was built.
            return jsonObj;
        }
        
    }
}

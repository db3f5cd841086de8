/*
 * Sends each Agora request as a JSON post to the web service's base url, authorized with the token
 * that the input data carries. All three requests share Send and differ only in the API path and
 * input type. Answers and errors go straight to the caller's callbacks as text.
 */
using CommonComponent;
using VRMeeting.Data;

namespace VRMeeting
{
    /// <summary>
    /// Web service requests for the Agora app id and the RTM access token of the room joined.
    /// </summary>
    public class VrMeetingWebServiceHelperForAgoraToken
    {
        /// <summary>
        /// These are relative paths, joined to the base url that is read from WebRequestManager at
        /// send time.
        /// </summary>
        private const string GET_APP_ID_WEB_API = "agoratoken/getappid";
        private const string GET_RTM_ACCESS_TOKEN_WEB_API = "agoratoken/getrtmaccesstoken";
        private const string GET_ACCESS_TOKEN_WEB_API = "agoratoken/getaccesstoken";

        public void GetAppIdRequest(AgoraRequestAppIdInputData inData, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrorCb)
        {
            Send(GET_APP_ID_WEB_API, inData, inData.token, inCb, inErrorCb);
        }

        public void GetRTMAccessTokenRequest(AgoraRTMRequestAccessTokenInputData inData, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrorCb)
        {
            Send(GET_RTM_ACCESS_TOKEN_WEB_API, inData, inData.token, inCb, inErrorCb);
        }

        public void GetAccessTokenRequest(AgoraRequestAccessTokenInputData inData, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrorCb)
        {
            Send(GET_ACCESS_TOKEN_WEB_API, inData, inData.token, inCb, inErrorCb);
        }

        private void Send(string api, object body, string roomToken, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrorCb)
        {
            var data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.GetBaseUrl();
            data.m_Api = api;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            // The room token goes in the request's auth token, apart from the body, which is still
            // sent whole as JSON even though it also holds the token.
            data.m_AuthToken = roomToken;
            data.m_Data = body;
            data.m_Cb = inCb;
            data.m_ErrorCb = inErrorCb;
            WebRequestManager.Instance.ExecuteWebRequest(data);
        }
    }
}

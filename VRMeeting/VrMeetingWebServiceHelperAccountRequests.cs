/*
 * Builds the account-side web requests and hands each to WebRequestManager. Leaving a file room,
 * reading and writing personal data, and the login check go through PostContentRoomRequest, which
 * posts JSON with the token that GetAuthToken reads off the signed-in user's profile. The
 * reachability probes build their own WebRequestData with no token and always run through
 * ExecuteImmediately. CheckCloudStorageAccessRequest is the only one here that parses its answer,
 * and it stores its callback in a field before posting.
 */
using CommonComponent;
using VRMeeting.Session;

namespace VRMeeting
{
    /// <summary>
    /// The web service requests of sign-in, lobby and personal data: leave a room, personal saved data, the
    /// multiple-login check, speed and health checks.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        /// <summary>
        /// Walks the data manager's chain down to the user's profile and returns null as soon as
        /// any link is missing, so a request built before sign-in carries a null token rather than
        /// throwing.
        /// </summary>
        private static string GetAuthToken()
        {
            if (null != VRMeetingDataManager.instance &&
                null != VRMeetingDataManager.instance.UsersData &&
                null != VRMeetingDataManager.instance.UsersData.Me &&
                VRMeetingDataManager.instance.UsersData.Me.Profile != null)
            {
                return VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            }
            return null;
        }

        /// <summary>
        /// Parses a file-room answer and passes it to m_joinFileRoomRequestCb; the callback
        /// receives null when the answer is empty, the text "null", or not a JSON object.
        /// </summary>
        private void OnJoinFileRoomComplete(string inData)
        {
            FileRoomData tempRoomData = FromJsonOrNull<FileRoomData>(inData);
            if (m_joinFileRoomRequestCb != null)
            {
                m_joinFileRoomRequestCb(tempRoomData);
            }
        }

        public void LeaveFileRoomRequest(LeaveContentRoomData p_data, CallbackDefs.StringDelegate p_cb = null, CallbackDefs.StringDelegate p_errorCb = null)
        {
            PostContentRoomRequest(LEAVE_FILEROOM_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void GetPersonalDataRequest(RetrievePersonalInfoInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_PERSONAL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void SetPersonalDataRequest(SetPersonalInfoData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_PERSONAL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void CheckValidateLoginRequest(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(CHECK_VALIDATE_LOGIN_WEB_API, new ClientVersionData(), p_cb, p_errorCb, false);
        }

        public void CheckSpeedRequest(string p_url, CheckSpeedInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            var data = new WebRequestData();
            data.m_Url = p_url;
            data.m_Api = CHECK_SPEED_WEB_API;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            data.m_Data = p_data;
            // Unlike the login-server posts, this one goes to the caller's p_url with no token,
            // asks for the response time and sets no retries.
            data.m_withResponseTime = true;
            data.m_Retry = 0;
            data.m_Cb = p_cb;
            data.m_ErrorCb = p_errorCb;
            WebRequestManager.Instance.ExecuteImmediately(data);
        }

        public void CheckHealthRequest(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            CheckUrlRequest(WebRequestManager.Instance.MeetingAreaSelectorUrl, CHECK_HEALTH_WEB_API, p_cb, p_errorCb);
        }

        public void CheckGoogleRequest(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // Passes an empty API name, unlike CheckHealthRequest, which names
            // CHECK_HEALTH_WEB_API.
            CheckUrlRequest(EXTERNAL_GOOGLE_URL, "", p_cb, p_errorCb);
        }

        public void CheckBaiduRequest(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            CheckUrlRequest(EXTERNAL_BAIDU_URL, "", p_cb, p_errorCb);
        }

        private static void CheckUrlRequest(string p_url, string p_api, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            var data = new WebRequestData();
            data.m_Url = p_url;
            data.m_Api = p_api;
            data.m_Method = WEB_REQUEST_METHOD.Get;
            // Sets m_IgnoreVersion and no token or body, so each probe is a bare GET of the URL
            // plus p_api.
            data.m_IgnoreVersion = true;
            data.m_Cb = p_cb;
            data.m_ErrorCb = p_errorCb;
            WebRequestManager.Instance.ExecuteImmediately(data);
        }

        /// <summary>Asks whether the user's cloud storage can be reached; the answer's data is true or false.</summary>
        public void CheckCloudStorageAccessRequest(RetrievePersonalInfoInputData p_data, CheckCloudStorageAccessDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // The callback is kept in a field, so a second call before the first answer arrives
            // replaces the callback that answer will reach.
            checkCloudStorageAccessDelegate = p_cb;
            PostContentRoomRequest(CHECK_CLOUD_STORAGE_ACCESS_WEB_API, p_data, delegate (string inData)
            {
                bool canAccess;
                // TryParse leaves canAccess false on text it cannot read, so an answer of "True"
                // gives true but an empty or quoted answer gives false.
                bool.TryParse(inData, out canAccess);
                if (checkCloudStorageAccessDelegate != null)
                {
                    checkCloudStorageAccessDelegate(canAccess);
                }
            }, p_errorCb, false);
        }
    }
}

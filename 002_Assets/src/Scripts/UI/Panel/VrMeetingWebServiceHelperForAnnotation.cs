namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The annotation requests to the meeting web service: the text of a private annotation file of the user's cloud
    /// storage comes back as {contents} to the caller.
    /// </summary>
    public class VrMeetingWebServiceHelperForAnnotation
    {
        private const string GET_PRIVATE_ANNOTATION_TXT_WEB_API = "fileoperation/getprivateannotationtxt";

        public void GetPrivateAnnotationTxtRequest(GetAnnotationTxtInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            var data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = GET_PRIVATE_ANNOTATION_TXT_WEB_API;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            if (null != VRMeetingDataManager.instance &&
                null != VRMeetingDataManager.instance.UsersData &&
                null != VRMeetingDataManager.instance.UsersData.Me &&
                VRMeetingDataManager.instance.UsersData.Me.Profile != null)
            {
                data.m_AuthToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            }
            data.m_Data = p_data;
            data.m_Cb = p_cb;
            data.m_ErrorCb = p_errorCb;
            WebRequestManager.Instance.ExecuteWebRequest(data);
        }
    }
}

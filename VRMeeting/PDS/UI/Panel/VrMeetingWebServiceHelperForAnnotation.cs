/*
 * Wraps one call: the caller's input data is posted through the shared helper to a fixed relative
 * endpoint.
 */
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
            // The raw reply or error text goes straight to the given callbacks.
            VrMeetingWebServiceHelper.PostContentRoomRequest(GET_PRIVATE_ANNOTATION_TXT_WEB_API, p_data, p_cb, p_errorCb, false);
        }
    }
}

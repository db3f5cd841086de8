/*
 * Both version requests post an empty ClientVersionData through PostContentRoomRequest with
 * immediately false and hand the answer text to the caller unparsed.
 */
using CommonComponent;

namespace VRMeeting
{
    /// <summary>
    /// The web service requests of the version check: the server's version, and the server's with the latest client's.
    /// The answer is the server's envelope as text.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        public void GetServerVersion(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // A fresh ClientVersionData is the whole body, so nothing the caller holds goes into
            // this request.
            PostContentRoomRequest(GET_SERVER_VERSION_WEB_API, new ClientVersionData(), p_cb, p_errorCb, false);
        }

        public void GetServerAndLatestClientVersions(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_SERVER_AND_LATEST_CLIENT_VERSIONS_WEB_API, new ClientVersionData(), p_cb, p_errorCb, false);
        }
    }
}

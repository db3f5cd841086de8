/*
 * Forwards each published-window request to PostContentRoomRequest with its own web API path, so
 * the four calls differ only in the path and the input type. Reads never send immediately;
 * updates, deletes and owner changes pass the caller's p_immediately through, which is false by
 * default.
 */
namespace VRMeeting
{
    /// <summary>
    /// Published content window requests: the windows published to the room (the owner's window data: type, file,
    /// transform, co-owners) kept by the meeting web service, so that the others and late joiners get them
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        // Answers the room's published windows as ContentWindowsInRoom JSON
        public void GetContentWindowDataRequest(GetContentWindowsInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_PUBLISHED_CONTENT_WINDOWS_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        // Adds the window to the room (by its guid) or replaces its data
        public void UpdateContentWindowDataRequest(UpdatePublishedContentWindowInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            PostContentRoomRequest(UPDATE_PUBLISHED_CONTENT_WINDOWS_DATA_WEB_API, p_data, p_cb, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Deletion takes the same input type as an update, so the same built data can be sent to
        /// either path.
        /// </summary>
        public void DeleteContentWindowDataRequest(UpdatePublishedContentWindowInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            PostContentRoomRequest(DELETE_PUBLISHED_CONTENT_WINDOWS_DATA_WEB_API, p_data, p_cb, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Owner changes have their own path and input type instead of going through a full window
        /// update.
        /// </summary>
        public void UpdateContentWindowOwnerIdRequest(UpdateContentWindowOwnerIdInputData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            PostContentRoomRequest(UPDATE_PUBLISHED_CONTENT_WINDOW_OWNER_ID_WEB_API, p_data, p_cb, p_errorCb, p_immediately);
        }
    }
}

namespace VRMeeting
{
    /// <summary>
    /// The 3D model a user adds to the room (the room keeps every shared model; the answer gives the model its id).
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        public void AddContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(ADD_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }
    }
}

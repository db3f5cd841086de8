/*
 * Each table request saves its callback in its own field, then posts through
 * PostContentRoomRequest with immediately false. The answer is a JSON string, so its surrounding
 * quotes are trimmed before the callback gets it.
 */
using VRMeeting.Table;

namespace VRMeeting
{
    /// <summary>
    /// The meeting table requests: share the room's table, close it, enter and leave one of its seats. Each callback
    /// gets the answer's text ("OK"), or the error.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        public void ShareTableRequest(MeetingTableInputModel p_data, TableRequestCallbackDef.TableShareCallback p_cb)
        {
            tableShareCb = p_cb;
            // Trim('"') turns the quoted answer "OK" into OK. Error text is passed unchanged, so
            // the callback tells success from failure only by the text. Because the callback lives
            // in a field, a newer call takes over any earlier answer.
            PostContentRoomRequest(SHARE_TABLE_WEB_API, p_data, delegate (string inData) { tableShareCb(inData.Trim('"')); }, delegate (string inError) { tableShareCb(inError); }, false);
        }

        public void CloseTableRequest(MeetingTableInputModel p_data, TableRequestCallbackDef.TableCloseCallback p_cb)
        {
            closeTableCb = p_cb;
            PostContentRoomRequest(CLOSE_TABLE_WEB_API, p_data, delegate (string inData) { closeTableCb(inData.Trim('"')); }, delegate (string inError) { closeTableCb(inError); }, false);
        }

        public void EnterSeatOfTableRequest(MeetingTableInputModel p_data, TableRequestCallbackDef.EnterSeatCallback p_cb)
        {
            enterSeatCb = p_cb;
            PostContentRoomRequest(ENTER_SEAT_OF_TABLE_WEB_API, p_data, delegate (string inData) { enterSeatCb(inData.Trim('"')); }, delegate (string inError) { enterSeatCb(inError); }, false);
        }

        public void LeaveSeatOfTableRequest(MeetingTableInputModel p_data, TableRequestCallbackDef.LeaveSeatCallback p_cb)
        {
            leaveSeatCb = p_cb;
            PostContentRoomRequest(LEAVE_SEAT_OF_TABLE_WEB_API, p_data, delegate (string inData) { leaveSeatCb(inData.Trim('"')); }, delegate (string inError) { leaveSeatCb(inError); }, false);
        }
    }
}

/*
 * Posts the host's checks and settings to the meeting web service, each through
 * PostContentRoomRequest with immediately false. Most calls hand the answer's text to the caller
 * unchanged. Only the tables request parses the answer, into TableData with Newtonsoft, and
 * reports a result code instead of raw text; its callback sits in a field that is read when the
 * answer arrives.
 */
using Newtonsoft.Json;
using VRMeeting.Table;

namespace VRMeeting
{
    /// <summary>
    /// Host control requests: the host code check, the room-wide host control settings and the individual locks
    /// (mute, teleport, share, seat) the meeting web service keeps for the room, and the room's meeting tables.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        // Answers true or false
        public void CheckHostCodeValidRequest(CheckHostCodeModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // The answer text is passed to the caller as it is, not parsed into a bool here.
            PostContentRoomRequest(CHECK_HOST_CODE_VALID_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        // Answers HostControlServerData, or null when nothing is saved
        public void GetHostControlDataRequest(GetHostControlInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_HOST_CONTROL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void SetHostControlDataRequest(SetHostControlInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_HOST_CONTROL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        // Answers null once cleared
        public void ClearHostControlDataRequest(SetHostControlInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(CLEAR_HOST_CONTROL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        /// <summary>
        /// The four individual locks share one input type and differ only in their API path; their
        /// answers come back as text for the caller to read.
        /// </summary>
        public void SetHostControlIndividualUserMute(SetHostControlIndividualInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_HOST_CONTROL_INDIVIDUAL_USER_MUTE_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void SetHostControlIndividualUserLockTeleport(SetHostControlIndividualInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_HOST_CONTROL_INDIVIDUAL_USER_LOCK_TELEPORT_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void SetHostControlIndividualUserLockShare(SetHostControlIndividualInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_HOST_CONTROL_INDIVIDUAL_USER_LOCK_SHARE_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void SetHostControlIndividualUserLockToSeat(SetHostControlIndividualInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_HOST_CONTROL_INDIVIDUAL_USER_LOCK_TO_SEAT_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        // Answers HostControlAllIndUserStatusData
        public void GetHostControlIndividualUserLockStatus(GetHostControleIndividualInputModel p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_HOST_CONTROL_INDIVIDUAL_USER_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        // Hands the room's tables to the callback (OK), or none with Failed when the request or its answer fails
        public void GetTablesDataRequest(GetMeetingTablesInputModel p_data, TableRequestCallbackDef.GetTablesDataCallback p_cb)
        {
            // Stored in a field and read when the answer or error arrives, so a newer call before
            // the answer replaces the callback that both answers reach.
            getTablesDataCb = p_cb;
            PostContentRoomRequest(GET_TABLES_DATA_WEB_API, p_data, delegate (string inData)
            {
                TableData[] tables = null;
                // A malformed answer throws JsonException, which is swallowed and leaves tables
                // null, so the callback gets Failed rather than an exception.
                try
                {
                    tables = JsonConvert.DeserializeObject<TableData[]>(inData);
                }
                catch (JsonException)
                {
                }
                if (getTablesDataCb != null)
                {
                    // The code depends only on null. An answer of [] gives an empty array and OK,
                    // while an answer of null deserializes to null and gives Failed.
                    getTablesDataCb(tables, tables == null ? TableRequestCallbackDef.TableSharingControlCode.Failed : TableRequestCallbackDef.TableSharingControlCode.OK);
                }
            }, delegate (string inError)
            {
                // The error text is dropped; the callback only learns Failed, with no tables.
                if (getTablesDataCb != null)
                {
                    getTablesDataCb(null, TableRequestCallbackDef.TableSharingControlCode.Failed);
                }
            }, false);
        }
    }
}

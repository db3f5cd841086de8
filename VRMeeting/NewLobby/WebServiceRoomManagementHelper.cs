/*
 * Every call becomes a JSON POST to the login server's URL with one of the API paths below,
 * authorized with the profile's token. Send turns both the success and the error reply into an
 * AccountBaseResult and passes it to the callback. The two room-list calls stamp the creator and
 * owner name from the profile; the office list adds a country code and the meeting list adds a
 * time range.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using Newtonsoft.Json;
using UnityEngine;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// Room management requests of the lobby: the meetings booked in a time range, the user's personal office, and
    /// the office owner's name. Answers come back as AccountBaseResult (1 = success, the rooms as the result object).
    /// </summary>
    public class WebServiceRoomManagementHelper
    {
        private const string GET_MEETING_ROOM_LIST_WEB_API = "roommanagement/getmeetingroomlist";
        private const string GET_PERSONAL_OFFICE_LIST_WEB_API = "roommanagement/getpersonalofficelist";
        private const string UPDATE_ROOM_OWNER_NAME_WEB_API = "roommanagement/updateroomownername";
        /// <summary>
        /// These are the codes callers check in nResultCode; every successful reply counts as
        /// ResultSuccess, and every error reply as ResultFailed.
        /// </summary>
        private const int ResultSuccess = 1;
        private const int ResultFailed = 2;

        /// <summary>
        /// The field names are the names sent. Each call fills only the fields it needs, and the
        /// rest keep their default values.
        /// </summary>
        [Serializable]
        private class RoomListInputData
        {
            public string creator;
            public string ownerName;
            public string countryCode;
            public long startTime;
            public long endTime;
        }

        [Serializable]
        private class OwnerNameInputData
        {
            public string ownerName;
            public string token;
        }

        public void GetMeetingRoomList(long startTime, long endTime, AccountHelperCallBack callback)
        {
            RoomListInputData input = NewRoomListInput();
            input.startTime = startTime;
            input.endTime = endTime;
            Send(GET_MEETING_ROOM_LIST_WEB_API, input, callback, true);
        }

        public void GetPersonalOfficeList(string countryCode, AccountHelperCallBack callback)
        {
            RoomListInputData input = NewRoomListInput();
            input.countryCode = countryCode;
            Send(GET_PERSONAL_OFFICE_LIST_WEB_API, input, callback, true);
        }

        public void UpdateRoomOwnerName(string ownerName, string token, AccountHelperCallBack callback)
        {
            OwnerNameInputData input = new OwnerNameInputData();
            input.ownerName = ownerName;
            input.token = token;
            Send(UPDATE_ROOM_OWNER_NAME_WEB_API, input, callback, false);
        }

        private static RoomListInputData NewRoomListInput()
        {
            RoomListInputData input = new RoomListInputData();
            input.creator = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            input.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
            return input;
        }

        /// <summary>
        /// returnsRooms is false only for the owner-name update. Its result carries no result
        /// object, so callers of that update read only the code.
        /// </summary>
        private static void Send(string api, object input, AccountHelperCallBack callback, bool returnsRooms)
        {
            WebRequestData data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = api;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            data.m_AuthToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            data.m_Data = input;
            data.m_Cb = (string inData) =>
            {
                AccountBaseResult result = new AccountBaseResult();
                result.nResultCode = ResultSuccess;
                result.szMsg = "Success";
                if (returnsRooms)
                {
                    // A body that deserializes to null becomes an empty list, so callers always
                    // get a list object, though it may hold no rooms.
                    result.SetResultObj(JsonConvert.DeserializeObject<List<MeetingRoomInfo>>(inData) ?? new List<MeetingRoomInfo>());
                }
                callback?.Invoke(result);
            };
            // The error text is logged with the API path and also passed to the callback as szMsg.
            data.m_ErrorCb = (string inError) =>
            {
                Debug.LogError("[WebServiceRoomManagementHelper] " + api + " failed: " + inError);
                AccountBaseResult result = new AccountBaseResult();
                result.nResultCode = ResultFailed;
                result.szMsg = inError;
                callback?.Invoke(result);
            };
            WebRequestManager.Instance.ExecuteWebRequest(data);
        }
    }
}

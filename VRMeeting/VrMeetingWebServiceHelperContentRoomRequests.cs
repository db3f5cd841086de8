/*
 * Every method here funnels into PostContentRoomRequest, which builds a JSON POST to the login
 * server through LoginServerJsonPost and runs it through ExecuteImmediately or ExecuteWebRequest.
 * Methods with a typed callback first store it in a field of their own. They then hand the
 * service's text to an anonymous method that parses it with ToRoomData, FromJsonOrNull or a
 * Newtonsoft array wrapper, and calls whatever that field holds at that moment. The multiple-model
 * and PPT HLS status calls skip both steps and pass the raw text straight to the caller.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Session;

namespace VRMeeting
{
    /// <summary>
    /// Content-room requests of the multiplayer part: the room's shared content states (presentation, picture, movie,
    /// 3D models, public note, Draw3D lines, presenters, PDF) saved to and read from the meeting web service, so that a
    /// late joiner finds the room as the others see it. Each posts its body as JSON with the user's token and hands the
    /// answer's data to the caller, parsed into the callback's shape.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        /// <summary>
        /// Reads the room's base data; the answer reaches the callback as a RequestRoomDataEvent
        /// built by ToRoomData, never null, with success false and the error "empty answer" when
        /// the service sent nothing parseable.
        /// </summary>
        public void GetContentRoomDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // Stored before the post because the anonymous method reads the field, not p_cb, when
            // the answer arrives; a second call of this method before then makes both answers go
            // to the newer callback.
            getRoomDataRequestCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_DATA_WEB_API, p_data, delegate (string inData)
            {
                // A null p_cb leaves the field null, and the answer is then dropped without being
                // parsed.
                if (getRoomDataRequestCb != null)
                {
                    getRoomDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        /// <summary>
        /// Setters take p_immediately, false by default: true sends the request through
        /// ExecuteImmediately, false through ExecuteWebRequest; the getters always pass false.
        /// </summary>
        public void SetContentRoomDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomDataRequestCb != null)
                {
                    setRoomDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Model data has its own callback field, so a pending room-data setter and a model setter
        /// do not replace each other's callback.
        /// </summary>
        public void SetContentRoomModelDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomModelDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_MODEL_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomModelDataRequestCb != null)
                {
                    setRoomModelDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Movie reads and writes use separate fields, getRoomMovieDataRequestCb and
        /// setRoomMovieDataRequestCb, so a get and a set may be pending at once.
        /// </summary>
        public void GetContentRoomMovieDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getRoomMovieDataRequestCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_MOVIE_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (getRoomMovieDataRequestCb != null)
                {
                    getRoomMovieDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        public void SetContentRoomMovieDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomMovieDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_MOVIE_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomMovieDataRequestCb != null)
                {
                    setRoomMovieDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        public void GetContentRoomMovieHlsDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getRoomMovieHlsDataRequestCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_MOVIE_HLS_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (getRoomMovieHlsDataRequestCb != null)
                {
                    getRoomMovieHlsDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        /// <summary>
        /// The per-screen HLS answer still goes through ToRoomData as one object, unlike the
        /// presenter and PDF screen reads, which wrap an array.
        /// </summary>
        public void GetContentRoomMovieHlsDataScreensRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getRoomMovieHlsDataRequestScreensCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_MOVIE_HLS_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (getRoomMovieHlsDataRequestScreensCb != null)
                {
                    getRoomMovieHlsDataRequestScreensCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        public void SetContentRoomMovieHlsDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            // HLS movie data has single and per-screen variants with four distinct callback
            // fields, so all four requests can be pending together.
            setRoomMovieHlsDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_MOVIE_HLS_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomMovieHlsDataRequestCb != null)
                {
                    setRoomMovieHlsDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        public void SetContentRoomMovieHlsDataScreensRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomMovieHlsDataRequestScreensCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_MOVIE_HLS_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomMovieHlsDataRequestScreensCb != null)
                {
                    setRoomMovieHlsDataRequestScreensCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Picture reads exist only in the per-screen form; the setters below come in both the
        /// single and per-screen forms.
        /// </summary>
        public void GetContentRoomPicDataScreensRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getRoomPicDataScreensRequestCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_PIC_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (getRoomPicDataScreensRequestCb != null)
                {
                    getRoomPicDataScreensRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        public void SetContentRoomPicDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomPicDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_PIC_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomPicDataRequestCb != null)
                {
                    setRoomPicDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        public void SetContentRoomPicDataScreensRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomPicDataScreensRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_PIC_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomPicDataScreensRequestCb != null)
                {
                    setRoomPicDataScreensRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        public void GetContentRoomNoteDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getRoomNoteDataRequestCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_NOTE_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (getRoomNoteDataRequestCb != null)
                {
                    getRoomNoteDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        public void SetContentRoomNoteDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomNoteDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_NOTE_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomNoteDataRequestCb != null)
                {
                    setRoomNoteDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Draw3D data is the only room content here with clear and delete requests besides get and
        /// set.
        /// </summary>
        public void GetContentRoomDraw3DDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getRoomDraw3DDataRequestCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_DRAW_3D_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (getRoomDraw3DDataRequestCb != null)
                {
                    getRoomDraw3DDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        public void SetContentRoomDraw3DDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setRoomDraw3DDataRequestCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_DRAW_3D_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setRoomDraw3DDataRequestCb != null)
                {
                    setRoomDraw3DDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Clear and delete of Draw3D data post to different APIs with the same body type and
        /// answer shape; neither offers p_immediately.
        /// </summary>
        public void ClearContentRoomDraw3DDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            clearRoomDraw3DDataRequestCb = p_cb;
            PostContentRoomRequest(CLEAR_CONTENT_ROOM_DRAW_3D_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (clearRoomDraw3DDataRequestCb != null)
                {
                    clearRoomDraw3DDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        public void DeleteContentRoomDraw3DDataRequest(object p_data, AccessRoomDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            deleteRoomDraw3DDataRequestCb = p_cb;
            PostContentRoomRequest(DELETE_CONTENT_ROOM_DRAW_3D_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (deleteRoomDraw3DDataRequestCb != null)
                {
                    deleteRoomDraw3DDataRequestCb(ToRoomData(inData));
                }
            }, p_errorCb, false);
        }

        /// <summary>
        /// Presenter answers are parsed straight into PrenseterAndWebViewOwnerData by
        /// FromJsonOrNull, so unlike room data the callback can get null, for an empty answer, the
        /// text "null", or one that does not start with '{'.
        /// </summary>
        public void GetContentRoomPresenterDataRequest(object p_data, AccessRoomPrenseterDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getContentRoomPresenterDataCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_PRESENTER_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (getContentRoomPresenterDataCb != null)
                {
                    getContentRoomPresenterDataCb(FromJsonOrNull<PrenseterAndWebViewOwnerData>(inData));
                }
            }, p_errorCb, false);
        }

        public void GetContentRoomPresenterDataScreensRequest(object p_data, AccessRoomPrenseterDatasRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getContentRoomPresenterDatasScreensCb = p_cb;
            PostContentRoomRequest(GET_CONTENT_ROOM_PRESENTER_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (getContentRoomPresenterDatasScreensCb != null)
                {
                    // The service's array answer is wrapped into an object with a screens field
                    // before Newtonsoft parses it, e.g. [{...},{...}] becomes
                    // {"screens":[{...},{...}]}; an empty answer becomes {"screens":[]}, giving an
                    // empty screens collection rather than null, while the text "null" gives
                    // {"screens":null}. FromJsonOrNull would reject this answer, since it starts
                    // with '['.
                    getContentRoomPresenterDatasScreensCb(JsonConvert.DeserializeObject<PrenseterAndWebViewOwnerDatas>("{\"screens\":" + (string.IsNullOrEmpty(inData) ? "[]" : inData) + "}"));
                }
            }, p_errorCb, false);
        }

        /// <summary>
        /// Presenter setters share the getter's parsing but store into
        /// setContentRoomPresenterDataCb, a separate field from the getter's.
        /// </summary>
        public void SetContentRoomPresenterDataRequest(object p_data, AccessRoomPrenseterDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setContentRoomPresenterDataCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_PRESENTER_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setContentRoomPresenterDataCb != null)
                {
                    setContentRoomPresenterDataCb(FromJsonOrNull<PrenseterAndWebViewOwnerData>(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// Despite its per-screen API, this setter answers with a single
        /// PrenseterAndWebViewOwnerData, parsed the same way as the plain setter.
        /// </summary>
        public void SetContentRoomPresenterDataScreensRequest(object p_data, AccessRoomPrenseterDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setContentRoomPresenterDataScreensCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_PRESENTER_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (setContentRoomPresenterDataScreensCb != null)
                {
                    setContentRoomPresenterDataScreensCb(FromJsonOrNull<PrenseterAndWebViewOwnerData>(inData));
                }
            }, p_errorCb, p_immediately);
        }

        /// <summary>
        /// The web-view owner is written through the same presenter data shape and callback type as
        /// the presenter setters.
        /// </summary>
        public void SetContentRoomWebOwnerDataRequest(object p_data, AccessRoomPrenseterDataRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately = false)
        {
            setContentRoomWebOwnerDataCb = p_cb;
            PostContentRoomRequest(SET_CONTENT_ROOM_WEBOWNER_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (setContentRoomWebOwnerDataCb != null)
                {
                    setContentRoomWebOwnerDataCb(FromJsonOrNull<PrenseterAndWebViewOwnerData>(inData));
                }
            }, p_errorCb, p_immediately);
        }

        public void GetContentRoomPdfDataRequest(object p_data, GetContentRoomPdfCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getContentRoomPdfCb = p_cb;
            PostContentRoomRequest(GET_PDF_DATA_WEB_API, p_data, delegate (string inData)
            {
                if (getContentRoomPdfCb != null)
                {
                    // A PDF answer that is not a JSON object reaches the callback as null.
                    getContentRoomPdfCb(FromJsonOrNull<PdfFileData>(inData));
                }
            }, p_errorCb, false);
        }

        public void GetContentRoomPdfDataScreensRequest(object p_data, GetContentRoomPdfWithScreenIndexCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            getContentRoomPdfScreensCb = p_cb;
            PostContentRoomRequest(GET_PDF_DATA_SCREENS_WEB_API, p_data, delegate (string inData)
            {
                if (getContentRoomPdfScreensCb != null)
                {
                    // Same wrapping as the presenter screens read: the array answer becomes the
                    // screens field of PdfFileDataForAllScreens, with [] standing in for an empty
                    // answer.
                    getContentRoomPdfScreensCb(JsonConvert.DeserializeObject<PdfFileDataForAllScreens>("{\"screens\":" + (string.IsNullOrEmpty(inData) ? "[]" : inData) + "}"));
                }
            }, p_errorCb, false);
        }

        /// <summary>
        /// The PPT HLS status calls keep no callback field and parse nothing; p_cb receives the
        /// service's text as is.
        /// </summary>
        public void GetPptHlsStatus(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_CONTENT_ROOM_PPT_HLS_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void GetPptHlsStatusScreens(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_CONTENT_ROOM_PPT_HLS_SCREENS_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        /// <summary>
        /// The multiple-model calls pass p_cb through untouched, so each call keeps its own
        /// callback and the caller parses the raw answer.
        /// </summary>
        public void GetContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void UpdateContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(UPDATE_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void RemoveContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(REMOVE_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        public void ForceRemoveContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(FORCE_REMOVE_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        /// <summary>
        /// Ownership updates of multiple models take the same pass-through path as the data
        /// updates.
        /// </summary>
        public void UpdateContentRoomMultipleModelOwnerRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(UPDATE_CONTENT_ROOM_MULTIPLE_MODEL_OWNER_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        /// <summary>
        /// Static, needing no instance; p_cb and p_errorCb are set on the request as given, so a
        /// null callback is passed on as null.
        /// </summary>
        internal static void PostContentRoomRequest(string p_api, object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb, bool p_immediately)
        {
            var data = LoginServerJsonPost(p_api, p_data);
            // Set after LoginServerJsonPost returns, since that helper fills only the address,
            // method, JSON flag, token and body.
            data.m_Cb = p_cb;
            data.m_ErrorCb = p_errorCb;

            // p_immediately only chooses between the manager's two entry points; the request is
            // built the same way either way.
            if (p_immediately)
                WebRequestManager.Instance.ExecuteImmediately(data);
            else
                WebRequestManager.Instance.ExecuteWebRequest(data);
        }

        // A POST of p_data as JSON with the user's token to the login server's p_api (the download posts use it too).
        private static WebRequestData LoginServerJsonPost(string p_api, object p_data)
        {
            var data = new WebRequestData();
            // Always the login server's URL from WebRequestManager, unlike the check requests,
            // which target a caller-given or fixed URL.
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = p_api;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            // Read anew for each request, so a request built after the profile changes carries the
            // new token.
            data.m_AuthToken = GetAuthToken();
            data.m_Data = p_data;
            return data;
        }

        // Room-data answers carry {success, data, error, utcTime, screenIndex}.
        private static RequestRoomDataEvent ToRoomData(string inData)
        {
            RequestRoomDataEvent tempData = FromJsonOrNull<RequestRoomDataEvent>(inData);
            // Stands in for an unparseable answer so callbacks always get an event: success false,
            // no data, the error "empty answer", utcTime and screenIndex 0.
            return tempData ?? new RequestRoomDataEvent(false, null, "empty answer", 0, 0);
        }

        /// <summary>
        /// Filters out answers JsonUtility is not given: null or empty text, the literal "null",
        /// and anything whose first non-blank character is not '{', such as an array "[1,2]" or a
        /// plain "true".
        /// </summary>
        private static T FromJsonOrNull<T>(string inData) where T : class
        {
            // TrimStart lets an answer with leading blanks or a newline before '{' through;
            // trailing text is not checked.
            if (string.IsNullOrEmpty(inData) || inData == "null" || !inData.TrimStart().StartsWith("{"))
                return null;
            // Text that starts with '{' but is malformed is passed to JsonUtility.FromJson as is;
            // no exception is caught here.
            return JsonUtility.FromJson<T>(inData);
        }
    }
}

/*
 * One part of the partial web-service helper: relative API paths for the login server, fields that
 * hold callers' callbacks, and two file-room join calls. Both joins fill a WebRequestData with the
 * login server URL from WebRequestManager, an API path, POST with a JSON-flagged payload, the
 * current user's profile token when the whole profile chain exists, and callbacks, then pass it to
 * WebRequestManager.Instance.ExecuteWebRequest. The caller's success callback waits in
 * m_joinFileRoomRequestCb while the request itself completes into OnJoinFileRoomComplete; the
 * error callback goes into the request unchanged.
 */
using CommonComponent;
//using HTC.UnityPlugin.Vive;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using PortableHLS;
using RestSharp;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
//using VRMeeting.API;
//using VRMeeting.AvatarTpose;
//using VRMeeting.Chat;
//using VRMeeting.Collabo;
//using VRMeeting.Console;
//using VRMeeting.ContentRoom;
//using VRMeeting.Draw3D;
//using VRMeeting.Equipment;
//using VRMeeting.Log;
//using VRMeeting.MeetingCommon;
//using VRMeeting.Music;
//using VRMeeting.Note;
//using VRMeeting.Object;
//using VRMeeting.Object.MirrorObject;
//using VRMeeting.PersonalInfo;
//using VRMeeting.PPT;
//using VRMeeting.Recording;
using VRMeeting.Session;
using VRMeeting.Table;
//using VRMeeting.WebBrowser;
//using VRMeeting.Whiteboard;
using VRText;

namespace VRMeeting
{
    public partial class VrMeetingWebServiceHelper
    {
        /// <summary>
        /// Relative API paths, passed as m_Api beside the login server URL in m_Url. Each string
        /// must match its server route character for character, so keep spellings and case exactly
        /// as written.
        /// </summary>
        private const string JOIN_FILEROOM_WEB_API = "meetingarea/joinroom";
        private const string JOIN_FILEROOM_BY_TOKEN_WEB_API = "meetingarea/joinroombytoken";
        private const string LEAVE_FILEROOM_WEB_API = "meetingarea/leaveroom";
        /// <summary>
        /// Joining and leaving a file room and setting its custom scene share the meetingarea
        /// segment; the join methods below choose between the two join routes above.
        /// </summary>
        private const string SET_CUSTOM_SCENE_WEB_API = "meetingarea/setcustomescene";
        /// <summary>
        /// Storage routes for the user's account storage: listing, uploading with a token,
        /// downloading with a token, and downloading the logo image.
        /// </summary>
        private const string GET_FILE_LIST_WEB_API = "meetingroom/getfilelistuseraccstorage";
        private const string UPLOAD_FILE_WEB_API = "meetingroom/uploadwithtokenuseraccstorage";
        private const string DOWNLOAD_FILE_WEB_API = "meetingroom/downloadwithtoken";
        private const string DOWNLOAD_LOGO_IMAGE_FILE_WEB_API = "meetingroom/downloadlogofile";
        /// <summary>
        /// PPT actions exist in several forms, each a separate server route: plain, _rtsp, _hls and
        /// _hlsscreens. A single action, such as showing a page index, therefore appears once per
        /// form.
        /// </summary>
        private const string OPEN_PPT_FILE_WEB_API = "fileoperation/openpptwithtokenanduid";
        private const string OPEN_PPT_FILE_RTSP_WEB_API = "fileoperation/openpptwithtokenanduid_rtsp";
        private const string CLOSE_PPT_FILE_RTSP_WEB_API = "fileoperation/close";
        private const string OP_PPT_FILE_PAGE_INDEX_WITH_UID_WEB_API = "fileoperation/showpptpageindexuid";
        private const string OP_PPT_FILE_PAGE_INDEX_WEB_API = "fileoperation/showpptpageindex";
        /// <summary>
        /// The total-pages route has only the plain form.
        /// </summary>
        private const string OP_PPT_FILE_TOTAL_PAGE_WEB_API = "fileoperation/ppttotalpages";
        private const string OP_PPT_SHOW_PAGE_INDEX_RTSP_WEB_API = "fileoperation/showpptpageindexuid_rtsp";
        private const string OPEN_PPT_FILE_HLS_WEB_API = "fileoperation/openpptwithtokenanduid_hls";
        private const string OPEN_PPT_FILE_HLS_SCREENS_WEB_API = "fileoperation/openpptwithtokenanduid_hlsscreens";
        private const string GET_PPT_FILE_HLS_DATA_WEB_API = "fileoperation/getppthlsdata";
        private const string OP_PPT_SHOW_PAGE_INDEX_HLS_WEB_API = "fileoperation/showpptpageindexuid_hls";
        private const string OP_PPT_SHOW_PAGE_INDEX_HLS_SCREENS_WEB_API = "fileoperation/showpptpageindexuid_hlsscreens";
        /// <summary>
        /// The PPT HLS data can also be read through the contentroom segment, with its own screens
        /// form, besides the fileoperation route above.
        /// </summary>
        private const string GET_CONTENT_ROOM_PPT_HLS_WEB_API = "contentroom/getppthlsdata";
        private const string GET_CONTENT_ROOM_PPT_HLS_SCREENS_WEB_API = "contentroom/getppthlsdatascreens";
        /// <summary>
        /// Unsharing exists only for the two HLS forms.
        /// </summary>
        private const string UNSHARE_PPT_FILE_HLS_WEB_API = "fileoperation/unshareppt_hls";
        private const string UNSHARE_PPT_FILE_HLS_SCREENS_WEB_API = "fileoperation/unshareppt_hlsscreens";
        /// <summary>
        /// Content-room state is read and written per kind: the whole room, models, movies, movie
        /// HLS, pictures, notes, 3D drawings, and presenter or web owner. Many kinds add a separate
        /// screens route beside the plain one.
        /// </summary>
        private const string GET_CONTENT_ROOM_DATA_WEB_API = "meetingroom/getcontentroomdata";
        private const string SET_CONTENT_ROOM_DATA_WEB_API = "meetingroom/setcontentroomdata";
        private const string SET_CONTENT_ROOM_DATA_SCREENS_WEB_API = "meetingroom/setcontentroomdatascreens";
        private const string GET_CONTENT_ROOM_MODEL_DATA_WEB_API = "meetingroom/getcontentroommodeldata";
        private const string SET_CONTENT_ROOM_MODEL_DATA_WEB_API = "meetingroom/setcontentroommodeldata";
        /// <summary>
        /// Movie data has a single read but both a plain and a screens write, while movie HLS data
        /// has reads and writes in both plain and screens form.
        /// </summary>
        private const string GET_CONTENT_ROOM_MOVIE_DATA_WEB_API = "meetingroom/getcontentroommoviedata";
        private const string SET_CONTENT_ROOM_MOVIE_DATA_WEB_API = "meetingroom/setcontentroommoviedata";
        private const string SET_CONTENT_ROOM_MOVIE_DATA_SCREENS_WEB_API = "meetingroom/setcontentroommoviedatascreens";
        private const string GET_CONTENT_ROOM_MOVIE_HLS_DATA_WEB_API = "meetingroom/getcontentroommoviehlsdata";
        private const string GET_CONTENT_ROOM_MOVIE_HLS_DATA_SCREENS_WEB_API = "meetingroom/getcontentroommoviehlsdatascreens";
        private const string SET_CONTENT_ROOM_MOVIE_HLS_DATA_WEB_API = "meetingroom/setcontentroommoviehlsdata";
        private const string SET_CONTENT_ROOM_MOVIE_HLS_DATA_SCREENS_WEB_API = "meetingroom/setcontentroommoviehlsdatascreens";
        /// <summary>
        /// Pictures sit under contentroom rather than meetingroom, with plain and screens forms for
        /// both read and write.
        /// </summary>
        private const string GET_CONTENT_ROOM_PIC_DATA_WEB_API = "contentroom/getpicdata";
        private const string GET_CONTENT_ROOM_PIC_DATA_SCREENS_WEB_API = "contentroom/getpicdatascreens";
        private const string SET_CONTENT_ROOM_PIC_DATA_WEB_API = "contentroom/setpicdata";
        private const string SET_CONTENT_ROOM_PIC_DATA_SCREENS_WEB_API = "contentroom/setpicdatascreens";
        /// <summary>
        /// Notes have only a plain read and write.
        /// </summary>
        private const string GET_CONTENT_ROOM_NOTE_DATA_WEB_API = "contentroom/getnotedata";
        private const string SET_CONTENT_ROOM_NOTE_DATA_WEB_API = "contentroom/setnotedata";
        /// <summary>
        /// 3D drawings do not follow get/set: reading goes through a sync route and writing through
        /// an add route, with separate clear and delete routes.
        /// </summary>
        private const string GET_CONTENT_ROOM_DRAW_3D_DATA_WEB_API = "contentroom/syncdraw3ddata";
        private const string SET_CONTENT_ROOM_DRAW_3D_DATA_WEB_API = "contentroom/adddraw3ddata";
        private const string CLEAR_CONTENT_ROOM_DRAW_3D_DATA_WEB_API = "contentroom/cleardraw3ddata";
        private const string DELETE_CONTENT_ROOM_DRAW_3D_DATA_WEB_API = "contentroom/deletedraw3ddata";
        /// <summary>
        /// Presenter routes cover the presenter, the web owner alone, or presenter and web owner in
        /// one call, and each also comes in a screens form.
        /// </summary>
        private const string GET_CONTENT_ROOM_PRESENTER_DATA_WEB_API = "contentroom/getpresenterdata";
        private const string GET_CONTENT_ROOM_PRESENTER_DATA_SCREENS_WEB_API = "contentroom/getpresenterdatascreens";
        private const string SET_CONTENT_ROOM_PRESENTER_DATA_WEB_API = "contentroom/setpresenterdata";
        private const string SET_CONTENT_ROOM_PRESENTER_DATA_SCREENS_WEB_API = "contentroom/setpresenterdatascreens";
        private const string SET_CONTENT_ROOM_PRESENTER_AND_WEBOWNER_DATA_WEB_API = "contentroom/setpresenterandwebownerdata";
        private const string SET_CONTENT_ROOM_PRESENTER_AND_WEBOWNER_DATA_SCREENS_WEB_API = "contentroom/setpresenterandwebownerdatascreens";
        private const string SET_CONTENT_ROOM_WEBOWNER_DATA_WEB_API = "contentroom/setwebownerdata";
        private const string SET_CONTENT_ROOM_WEBOWNER_DATA_SCREENS_WEB_API = "contentroom/setwebownerdatascreens";
        /// <summary>
        /// Opening a movie file has an RTSP and an HLS route; the HLS one is the only path here
        /// with an uppercase letter, which is kept as written.
        /// </summary>
        private const string OPEN_MOVIE_FILE_WEB_API = "fileoperation/openmoviefilewithtokenanduid_rtsp";
        private const string OPEN_HLS_MOVIE_FILE_WEB_API = "fileoperation/openmoviefilewithtokenandUid_hls";
        /// <summary>
        /// Clearing content covers all of it, one content type, or one content type on a given
        /// screen index.
        /// </summary>
        private const string CLEAR_ALL_CONTENT_DATA_WEB_API = "contentroom/clearallcontentdata";
        private const string CLEAR_SPECIFIC_CONTENT_DATA_WEB_API = "contentroom/clearcontenttypedata";
        private const string CLEAR_SPECIFIC_CONTENT_DATA_WITH_SCREEN_INDEX_WEB_API = "contentroom/clearcontenttypedatawithscreenindex";
        /// <summary>
        /// Version queries return the server version alone, or the server version together with the
        /// latest client version.
        /// </summary>
        private const string GET_SERVER_VERSION_WEB_API = "meetingarea/getserverversion";
        private const string GET_SERVER_AND_LATEST_CLIENT_VERSIONS_WEB_API = "meetingarea/getserverandlatestclientversions";
        /// <summary>
        /// Account-level queries under meetingarea: private special rooms and the uploaded size.
        /// </summary>
        private const string RETRIEVE_PRIVATE_SPECIAL_ROOMS_WEB_API = "meetingarea/retrieveprivatespecialrooms";
        private const string GET_UPLOADED_SIZE_WEB_API = "meetingarea/getuploadedsize";

        /// <summary>
        /// Each callback field holds one delegate, so storing a new one replaces the previous one.
        /// With one field per request kind, two calls of the same kind before the first completes
        /// leave only the second caller's callback.
        /// </summary>
        private JoinFileRoomRequestCb m_joinFileRoomRequestCb;
        private CallbackDefs.StringDelegate setCustomSceneRequestCb;
        private GetFileListRequestCb m_getFileListRequestCb;
        private CallbackDefs.StringDelegate m_uploadFileWithTokenRequestCb;
        /// <summary>
        /// The room-data requests share the AccessRoomDataRequestCb type, so separate fields keep
        /// the get, set and screens callbacks of each kind from replacing one another.
        /// </summary>
        private AccessRoomDataRequestCb getRoomDataRequestCb;
        private AccessRoomDataRequestCb setRoomDataRequestCb;
        private AccessRoomDataRequestCb setRoomDataRequestScreensCb;
        private AccessRoomDataRequestCb getRoomModelDataRequestCb;
        private AccessRoomDataRequestCb setRoomModelDataRequestCb;
        private AccessRoomDataRequestCb getRoomPicDataRequestCb;
        private AccessRoomDataRequestCb getRoomPicDataScreensRequestCb;
        private AccessRoomDataRequestCb setRoomPicDataRequestCb;
        private AccessRoomDataRequestCb setRoomPicDataScreensRequestCb;
        private AccessRoomDataRequestCb getRoomMovieDataRequestCb;
        private AccessRoomDataRequestCb setRoomMovieDataRequestCb;
        private AccessRoomDataRequestCb setRoomMovieDataRequestScreensCb;
        private AccessRoomDataRequestCb getRoomMovieHlsDataRequestCb;
        private AccessRoomDataRequestCb getRoomMovieHlsDataRequestScreensCb;
        private AccessRoomDataRequestCb setRoomMovieHlsDataRequestCb;
        private AccessRoomDataRequestCb setRoomMovieHlsDataRequestScreensCb;
        private AccessRoomDataRequestCb getRoomNoteDataRequestCb;
        private AccessRoomDataRequestCb setRoomNoteDataRequestCb;
        private AccessRoomDataRequestCb getRoomDraw3DDataRequestCb;
        private AccessRoomDataRequestCb setRoomDraw3DDataRequestCb;
        private AccessRoomDataRequestCb clearRoomDraw3DDataRequestCb;
        private AccessRoomDataRequestCb deleteRoomDraw3DDataRequestCb;
        /// <summary>
        /// Presenter callbacks use AccessRoomPrenseterDataRequestCb, except the screens read, which
        /// uses AccessRoomPrenseterDatasRequestCb.
        /// </summary>
        private AccessRoomPrenseterDataRequestCb getContentRoomPresenterDataCb;
        private AccessRoomPrenseterDatasRequestCb getContentRoomPresenterDatasScreensCb;
        private AccessRoomPrenseterDataRequestCb setContentRoomPresenterDataCb;
        private AccessRoomPrenseterDataRequestCb setContentRoomPresenterDataScreensCb;
        private AccessRoomPrenseterDataRequestCb setContentRoomPresenterAndWebOwnerDataCb;
        private AccessRoomPrenseterDataRequestCb setContentRoomPresenterAndWebOwnerDataScreensCb;
        private AccessRoomPrenseterDataRequestCb setContentRoomWebOwnerDataCb;
        private AccessRoomPrenseterDataRequestCb setContentRoomWebOwnerDataScreensCb;
        private AccessRoomDataRequestCb clearAllRoomDataRequestCb;
        private AccessRoomDataRequestCb clearSpeficiRoomDataRequestCb;
        /// <summary>
        /// The version callbacks use CallbackDefs.StringDelegate, as the upload and scene callbacks
        /// do.
        /// </summary>
        private CallbackDefs.StringDelegate getServerVersionCb;
        private CallbackDefs.StringDelegate getVersionsCb;
        private RetrievePrivateSpecialRoomsCb m_retrievePrivateSpecialRoomsCb;
        private GetUploadedSizeDelegate getUploadedSizeCb;

        /// <summary>
        /// Older avatar-setting routes: data and face texture looked up either through the account
        /// or by avatar key, updates and clears in both styles, snapshot downloads, and registering
        /// or unregistering a key.
        /// </summary>
        private const string GET_AVATAR_DATA_WEB_API = "avatarsetting/getavatardata";
        private const string DOWNLOAD_AVATAR_FACE_TEXTURE = "avatarsetting/downloadavatarfacetexture";
        private const string GET_AVATAR_DATA_BY_KEY_WEB_API = "avatarsetting/getavatardatabykey";
        private const string DOWNLOAD_AVATAR_FACE_TEXTURE_BY_KEY = "avatarsetting/downloadavatarfacetexturebykey";
        private const string UPDATE_AVATAR_DATA_BY_VIVEPORT_WEB_API = "avatarsetting/updateavatardatabyviveport";
        private const string UPDATE_AVATAR_DATA_BY_AVATAR_KEY_WEB_API = "avatarsetting/updateavatardata";
        private const string CLEAR_AVATAR_DATA_WEB_API = "avatarsetting/clearavatardata";
        private const string CLEAR_AVATAR_DATA_BY_VIVEPORT_WEB_API = "avatarsetting/clearavatardatabyviveport";
        private const string DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE = "avatarsetting/downloadavatarsnapshottexture";
        private const string REGISTER_AVATAR_KEY_AND_VIVEPORT_WEB_API = "avatarsetting/registeravatarkeyjson";
        private const string UPDATE_PRESET_AVATAR_DATA_BY_AVATAR_KEY_WEB_API = "avatarsetting/updatepresetavatardata";
        private const string UNREGISTER_AVATAR_KEY_AND_VIVEPORT_WEB_API = "avatarsetting/unregisteravatarkeyjson";
        private const string DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE_BY_KEY = "avatarsetting/downloadavatarsnapshottexturebykey";
        /// <summary>
        /// One field per lookup style, both of type AvatarDataAndKeyDelegate, so an account lookup
        /// and a key lookup in flight keep separate callbacks.
        /// </summary>
        private AvatarDataAndKeyDelegate GetAvatarDataByViveportDelegate;
        private AvatarDataAndKeyDelegate GetAvatarDataByKeyDelegate;

        /// <summary>
        /// Big-screen routes come in a plain and a webview form, each with a get and a set, and
        /// each of those also has a screens route.
        /// </summary>
        private const string GET_BIGSCREEN_DATA_WEB_API = "contentroom/getbigscreendata";
        private const string SET_BIGSCREEN_DATA_WEB_API = "contentroom/setbigscreendata";
        private const string GET_BIGSCREEN_DATA_SCREENS_WEB_API = "contentroom/getbigscreendatascreens";
        private const string SET_BIGSCREEN_DATA_SCREENS_WEB_API = "contentroom/setbigscreendatascreens";
        private const string GET_WEBVIEW_BIGSCREEN_DATA_WEB_API = "contentroom/getwebviewbigscreendata";
        private const string SET_WEBVIEW_BIGSCREEN_DATA_WEB_API = "contentroom/setwebviewbigscreendata";
        private const string GET_WEBVIEW_BIGSCREEN_DATA_SCREENS_WEB_API = "contentroom/getwebviewbigscreendatascreens";
        private const string SET_WEBVIEW_BIGSCREEN_DATA_SCREENS_WEB_API = "contentroom/setwebviewbigscreendatascreens";
        /// <summary>
        /// The screens read uses the plural GetContentRoomBigScreensCb, while the Extra reads and
        /// all the writes reuse one delegate type for both forms.
        /// </summary>
        private GetContentRoomBigScreenCb getContentRoomBigScreenCb;
        private GetContentRoomBigScreensCb getContentRoomBigScreenScreensCb;
        private SetContentRoomBigScreenCb setContentRoomBigScreenCb;
        private SetContentRoomBigScreenCb setContentRoomBigScreenScreensCb;
        private GetContentRoomExtraBigScreenCb getContentRoomExtraBigScreenCb;
        private GetContentRoomExtraBigScreenCb getContentRoomExtraBigScreenScreensCb;
        private SetContentRoomExtraBigScreenCb setContentRoomExtraBigScreenCb;
        private SetContentRoomExtraBigScreenCb setContentRoomExtraBigScreenScreensCb;

        /// <summary>
        /// Personal bookmarks: read, add, update, remove, and reset to defaults.
        /// </summary>
        private const string GET_BOOK_MARK_DATA_WEB_API = "personalbookmark/getbookmarkdata";
        private const string ADD_BOOK_MARK_DATA_WEB_API = "personalbookmark/addbookmarkdata";
        private const string UPDATE_BOOK_MARK_DATA_WEB_API = "personalbookmark/updatebookmarkdata";
        private const string REMOVE_BOOK_MARK_DATA_WEB_API = "personalbookmark/removebookmarkdata";
        private const string RESET_DEFAULT_BOOK_MARK_DATA_WEB_API = "personalbookmark/resetdefaultbookmarkdata";
        /// <summary>
        /// A login-validity check under the multiple-login segment, and a cloud-storage access
        /// check.
        /// </summary>
        private const string CHECK_VALIDATE_LOGIN_WEB_API = "multiplelogincheck/checkvalidlogin";
        private const string CHECK_CLOUD_STORAGE_ACCESS_WEB_API = "cloudstorage/checkcloudstorageaccess";
        private CheckCloudStorageAccessDelegate checkCloudStorageAccessDelegate;

        /// <summary>
        /// Published content windows: read all, read specific ones, update, delete, and change the
        /// owner id.
        /// </summary>
        private const string GET_PUBLISHED_CONTENT_WINDOWS_DATA_WEB_API = "publishedcontentwindow/getcontentwindowsdata";
        private const string GET_SPECIFIC_PUBLISHED_CONTENT_WINDOW_DATA_WEB_API = "publishedcontentwindow/getspecificcontentwindowsdata";
        private const string UPDATE_PUBLISHED_CONTENT_WINDOWS_DATA_WEB_API = "publishedcontentwindow/updatecontentwindowdata";
        private const string DELETE_PUBLISHED_CONTENT_WINDOWS_DATA_WEB_API = "publishedcontentwindow/deletecontentwindowdata";
        private const string UPDATE_PUBLISHED_CONTENT_WINDOW_OWNER_ID_WEB_API = "publishedcontentwindow/updatecontentwindowownerid";
        /// <summary>
        /// Free-user usage: read the remaining amount, or consume some.
        /// </summary>
        private const string GET_USER_REMAINING_USAGE_WEB_API = "freeuserusage/getuserremainginusage";
        private const string CONSUME_USER_USAGE_WEB_API = "freeuserusage/consumeuserusage";
        /// <summary>
        /// The same delegate type sits in two fields, so a read and a consume in flight keep
        /// separate callbacks.
        /// </summary>
        private FreeUserRemainingUsageDelegate remainingUsageCb;
        private FreeUserRemainingUsageDelegate consumeUsageCb;

        /// <summary>
        /// Health routes: a speed check and a selector check; the second has no segment separator,
        /// unlike every other path here.
        /// </summary>
        private const string CHECK_SPEED_WEB_API = "health/checkspeed";
        private const string CHECK_HEALTH_WEB_API = "health_vsync_meetingareaselector";
        /// <summary>
        /// Public absolute URLs of outside sites, unlike the relative server paths around them.
        /// </summary>
        public const string EXTERNAL_GOOGLE_URL = "https://www.google.com";
        public const string EXTERNAL_BAIDU_URL = "https://www.baidu.com";

        /// <summary>
        /// Host control: room-wide data read, write and clear; per-user mute and locks on teleport,
        /// sharing and seat; per-user status read; and a host-code check.
        /// </summary>
        private const string GET_HOST_CONTROL_DATA_WEB_API = "hostcontrol/gethostcontroldata";
        private const string SET_HOST_CONTROL_DATA_WEB_API = "hostcontrol/sethostcontroldata";
        private const string CLEAR_HOST_CONTROL_DATA_WEB_API = "hostcontrol/clearhostcontroldata";
        private const string SET_HOST_CONTROL_INDIVIDUAL_USER_MUTE_WEB_API = "hostcontrol/setusersmute";
        private const string SET_HOST_CONTROL_INDIVIDUAL_USER_LOCK_TELEPORT_WEB_API = "hostcontrol/setuserslockteleport";
        private const string SET_HOST_CONTROL_INDIVIDUAL_USER_LOCK_SHARE_WEB_API = "hostcontrol/setuserslockshare";
        private const string SET_HOST_CONTROL_INDIVIDUAL_USER_LOCK_TO_SEAT_WEB_API = "hostcontrol/setuserslocktoseat";
        private const string GET_HOST_CONTROL_INDIVIDUAL_USER_DATA_WEB_API = "hostcontrol/getindividualuserlockstatus";
        private const string CHECK_HOST_CODE_VALID_WEB_API = "hostcontrol/gethostcodevalid";

        /// <summary>
        /// The media token request has separate fields for its success and error callbacks.
        /// </summary>
        private const string GET_MEDIA_TOKEN_WEB_API = "meetingroom/getmediatoken";
        private CallbackDefs.StringDelegate getMediaTokenRequestCb;
        private CallbackDefs.StringDelegate getMediaTokenRequestErrorCb;

        /// <summary>
        /// Meeting minutes: set and read the status, and upload an audio recording.
        /// </summary>
        private const string SET_MEETING_MINUTES_STATUS_WEB_API = "meetingminutes/setmeetingminutesstatus";
        private const string GET_MEETING_MINUTES_STATUS_WEB_API = "meetingminutes/getmeetingminutesstatus";
        private const string UPLOAD_AUDIO_RECORDING_WEB_API = "meetingminutes/uploadaudiorecording";

        /// <summary>
        /// Multiple models in a content room: read, add, update, remove, force remove, and change
        /// the owner id.
        /// </summary>
        private const string GET_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API = "meetingroom/getcontentroommultiplemodeldata";
        private const string ADD_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API = "meetingroom/addcontentroommultiplemodeldata";
        private const string UPDATE_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API = "meetingroom/updatecontentroommultiplemodeldata";
        private const string REMOVE_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API = "meetingroom/removecontentroommultiplemodeldata";
        private const string FORCE_REMOVE_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API = "meetingroom/forceremovecontentroommultiplemodeldata";
        private const string UPDATE_CONTENT_ROOM_MULTIPLE_MODEL_OWNER_WEB_API = "meetingroom/updatecontentroommultiplemodelowneriddata";

        /// <summary>
        /// Personal playlists: read all, read by category, add, update, remove, and reset.
        /// </summary>
        private const string GET_MUSIC_PLAYLIST_DATA_WEB_API = "personalplaylist/getplaylistdata";
        private const string GET_MUSIC_PLAYLIST_DATA_BY_CATEGORY_WEB_API = "personalplaylist/retrieveplaylistdatabycategory";
        private const string ADD_MUSIC_PLAYLIST_DATA_WEB_API = "personalplaylist/addplaylistdata";
        private const string UPDATE_MUSIC_PLAYLIST_DATA_WEB_API = "personalplaylist/updateplaylistdata";
        private const string REMOVE_MUSIC_PLAYLIST_DATA_WEB_API = "personalplaylist/removeplaylistdata";
        private const string RESET_DEFAULT_MUSIC_PLAYLIST_DATA_WEB_API = "personalplaylist/resetplaylistdata";

        /// <summary>
        /// Newer avatar routes under newgenavatar. Some names resemble older constants:
        /// GET_NEW_GEN_AVATAR_DATA_WEB_API and GET_AVATAR_DATA_WEB_API both end in getavatardata
        /// but sit under different segments, and DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API differs
        /// from DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE.
        /// </summary>
        private const string GET_AVATAR_LIST_WEB_API = "newgenavatar/getavatarlist";
        private const string UPDATE_AVATAR_CUSTOM_DATA_WEB_API = "newgenavatar/updateavatarcustomdata";
        private const string UPDATE_AVATAR_BINARY_DATA_WEB_API = "newgenavatar/updateavatarbinarydata";
        private const string DELETE_AVATAR_DATA_WEB_API = "newgenavatar/deleteavatardata";
        private const string GET_NEW_GEN_AVATAR_DATA_WEB_API = "newgenavatar/getavatardata";
        private const string SET_CURRENT_AVATAR_ACTIVATE_BY_ID_WEB_API = "newgenavatar/setcurrentavataractivatebyid";
        private const string UPLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API = "newgenavatar/uploadavatarsnapshottexture";
        private const string DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API = "newgenavatar/downloadavatarsnapshottexture";
        private const string DOWNLOAD_AVATAR_HEAD_SNAPSHOT_TEXTURE_WEB_API = "newgenavatar/downloadavatarheadicontexture";
        private CallbackDefs.StringDelegate onUpdateAvatarBinaryDataComplete;
        private const int retryCount = 2;

        /// <summary>
        /// PDF routes: read data (with a screens form), show a page, get the total pages, and set
        /// the share status (with a screens form).
        /// </summary>
        private const string GET_PDF_DATA_WEB_API = "contentroom/getpdfdata";
        private const string GET_PDF_DATA_SCREENS_WEB_API = "contentroom/getpdfdatascreens";
        private const string SHOW_PDF_PAGE_WEB_API = "fileoperation/showpdfpageindexuid";
        private const string GET_PDF_TOTAL_PAGES_WEB_API = "fileoperation/pdftotalpages";
        private const string SET_SHARE_PDF_WEB_API = "fileoperation/setpdfsharestatus";
        private const string SET_SHARE_PDF_SCREENS_WEB_API = "fileoperation/setpdfsharestatusscreens";
        /// <summary>
        /// The screens read uses GetContentRoomPdfWithScreenIndexCb rather than
        /// GetContentRoomPdfCb.
        /// </summary>
        private GetContentRoomPdfCb getContentRoomPdfCb;
        private GetContentRoomPdfWithScreenIndexCb getContentRoomPdfScreensCb;

        /// <summary>
        /// Personal info comes in two route sets whose action names are identical and differ only
        /// in segment.
        /// </summary>
        private const string SET_PERSONAL_DATA_WEB_API = "personalinfo/setpersonaldata";
        private const string GET_PERSONAL_DATA_WEB_API = "personalinfo/getpersonaldata";
        private const string SET_PERSONAL_DATA_IN_CHURCH_WEB_API = "personalinfoinchurch/setpersonaldata";
        private const string GET_PERSONAL_DATA_IN_CHURCH_WEB_API = "personalinfoinchurch/getpersonaldata";

        /// <summary>
        /// Personal notes: read contents, append, clear, and create a new note.
        /// </summary>
        private const string GET_PERSONAL_NOTE_DATA_WEB_API = "meetingroom/getpersonalnotecontents";
        private const string APPEND_PERSONAL_NOTE_CONTENT_WEB_API = "meetingroom/appendpersonalnotecontents";
        private const string CLEAR_PERSONAL_NOTE_CONTENTS_WEB_API = "meetingroom/clearpersonalnotecontents";
        private const string CREATE_NEW_PERSONAL_NOTE_WEB_API = "meetingroom/createnewpersonalnote";

        /// <summary>
        /// Meeting tables: list, share, close, enter and leave a seat, and force close; the five
        /// callback fields below cover all of these except force close.
        /// </summary>
        private const string GET_TABLES_DATA_WEB_API = "meetingtable/gettables";
        private const string SHARE_TABLE_WEB_API = "meetingtable/sharetable";
        private const string CLOSE_TABLE_WEB_API = "meetingtable/closetable";
        private const string ENTER_SEAT_OF_TABLE_WEB_API = "meetingtable/enterseatoftable";
        private const string LEAVE_SEAT_OF_TABLE_WEB_API = "meetingtable/leaveseatoftable";
        private const string FORCE_CLOSE_TABLE_WEB_API = "meetingtable/forceclosetable";
        private TableRequestCallbackDef.GetTablesDataCallback getTablesDataCb;
        private TableRequestCallbackDef.TableShareCallback tableShareCb;
        private TableRequestCallbackDef.TableCloseCallback closeTableCb;
        private TableRequestCallbackDef.EnterSeatCallback enterSeatCb;
        private TableRequestCallbackDef.LeaveSeatCallback leaveSeatCb;

        /// <summary>
        /// Whiteboards: list one's own, read by id, create, update, remove by id, add, remove or
        /// update lines, and upload a snapshot by id.
        /// </summary>
        private const string GET_SELF_WHITEBOARD_LIST_WEB_API = "whiteboard/getselfwhiteboardlist";
        private const string GET_WHITEBOARD_DATA_WEB_API = "whiteboard/getwhiteboarddatabyid";
        private const string CREATE_SELF_WHITEBOARD_WEB_API = "whiteboard/createselfwhiteboard";
        private const string UPDATE_SELF_WHITEBOARD_WEB_API = "whiteboard/updateselfwhiteboard";
        private const string REMOVE_WHITEBOARD_DATA_WEB_API = "whiteboard/removewhiteboarddatabyid";
        private const string ADD_LINES_ON_WHITEBOARD_WEB_API = "whiteboard/addlinesonwhiteboard";
        private const string REMOVE_LINES_ON_WHITEBOARD_WEB_API = "whiteboard/removelinesonwhiteboard";
        private const string UPDATE_LINES_ON_WHITEBOARD_WEB_API = "whiteboard/updatelinesonwhiteboard";
        private const string UPLOAD_WHITEBOARD_SNAPSHOT_WEB_API = "whiteboard/uploadwhiteboardsnapshotbywhiteboardid";

        /// <summary>
        /// Posts a join with p_data as the payload. p_cb waits in m_joinFileRoomRequestCb while
        /// OnJoinFileRoomComplete receives the response, and p_errorCb is handed to the request
        /// directly.
        /// </summary>
        public void JoinFileRoomRequest(EnterContentRoomData p_data, JoinFileRoomRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // The enter and exit logs bracket only the building and handing off of the request, in
            // seconds since startup.
            Debug.Log("[Enter][JoinFileRoomRequest] time : " + Time.realtimeSinceStartup.ToString());
            // Stored before the request starts, so the slot is already set by the time any
            // completion runs.
            m_joinFileRoomRequestCb = p_cb;

            var data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = JOIN_FILEROOM_WEB_API;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            // Every link in the chain is checked; when any is missing, no token is assigned and
            // m_AuthToken keeps the value that new WebRequestData gave it.
            if (null != VRMeetingDataManager.instance &&
                null != VRMeetingDataManager.instance.UsersData &&
                null != VRMeetingDataManager.instance.UsersData.Me && 
                VRMeetingDataManager.instance.UsersData.Me.Profile != null)
            {
                // The token is read once here, so a later profile change does not alter this
                // request.
                data.m_AuthToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            }
            data.m_Data = p_data;
            // The helper's own handler, not p_cb, is the completion.
            data.m_Cb = OnJoinFileRoomComplete;
            data.m_ErrorCb = p_errorCb;

            WebRequestManager.Instance.ExecuteWebRequest(data);
            Debug.Log("[Leave][JoinFileRoomRequest] time : " + Time.realtimeSinceStartup.ToString());
        }


        /// <summary>
        /// Same flow as JoinFileRoomRequest, with the token route and payload type. It writes the
        /// same callback slot, so a token join started while a plain join is pending leaves only
        /// the token caller's callback.
        /// </summary>
        public void JoinFileRoomByTokenRequest(EnterContentRoomByTokenData p_data, JoinFileRoomRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            Debug.Log("[Enter][JoinFileRoomByTokenRequest] time : " + Time.realtimeSinceStartup.ToString());
            m_joinFileRoomRequestCb = p_cb;

            var data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = JOIN_FILEROOM_BY_TOKEN_WEB_API;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            // Same profile-chain check as in the plain join; without it, the token join goes out
            // with no profile token set.
            if (null != VRMeetingDataManager.instance &&
                null != VRMeetingDataManager.instance.UsersData &&
                null != VRMeetingDataManager.instance.UsersData.Me &&
                VRMeetingDataManager.instance.UsersData.Me.Profile != null)
            {
                data.m_AuthToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            }
            data.m_Data = p_data;
            // Shares OnJoinFileRoomComplete with the plain join, so both routes end in the same
            // handling.
            data.m_Cb = OnJoinFileRoomComplete;
            data.m_ErrorCb = p_errorCb;

            WebRequestManager.Instance.ExecuteWebRequest(data);
            Debug.Log("[Leave][JoinFileRoomByTokenRequest] time : " + Time.realtimeSinceStartup.ToString());
        }

    }
}

/*
 * Builds WebRequestData descriptions for the avatar server without sending anything. Each factory
 * fills in the base URL from ServerUrl, one endpoint path from Api, the HTTP method, the auth
 * token and the success and error callbacks, then returns the object for a WebRequestManager to
 * run. Requests carry one of two body shapes: small [Serializable] classes sent with m_UseJson
 * true, or WWWForm multipart bodies sent with m_UseJson false for file uploads. Download builders
 * leave m_Cb null and report bytes through m_WebRequestDownloadComplete under a timeout.
 * ServerUrl.accessAvatarDataUrl is read when a request is built, so it must already hold the right
 * base by then.
 */
using UnityEngine;
using LanneVo.AvatarData;

namespace LanneVo.Networking
{
    /// <summary>
    /// WEB_REQUEST 的 API
    /// </summary>
    internal static class AvatarWebRequests
    {
        /// <summary>
        /// define Server URL
        /// </summary>
        public static class ServerUrl
        {
            /// <summary>
            /// Mutable and shared by every builder below. ViveServerAvatarService overwrites it
            /// from its settings in Awake, and any request built before that keeps the initial
            /// value.
            /// </summary>
            public static string accessAvatarDataUrl = "https://avatar-sync.example/api/meetingareaselector/v1/";
        }

        /// <summary>
        /// Endpoint paths, one per operation, and each builder copies exactly one into m_Api. The
        /// list endpoint has a variant that carries its query string inline, so that GET needs no
        /// body.
        /// </summary>
        private static class Api
        {
            public const string GET_AVATAR_LIST_WEB_API = "newgenavatar/getavatarlist";
            public const string GET_AVATAR_LIST_INCLUDE_GLB_WEB_API = "newgenavatar/getavatarList?should_include_glb_avatar=true";
            public const string UPDATE_AVATAR_CUSTOM_DATA_WEB_API = "newgenavatar/updateavatarcustomdata";
            public const string UPDATE_AVATAR_BINARY_DATA_WEB_API = "newgenavatar/updateavatarbinarydata";
            public const string DELETE_AVATAR_DATA_WEB_API = "newgenavatar/deleteavatardata";
            public const string GET_NEW_GEN_AVATAR_DATA_WEB_API = "newgenavatar/getavatardata";
            public const string SET_CURRENT_AVATAR_ACTIVATE_BY_ID_WEB_API = "newgenavatar/setcurrentavataractivatebyid";
            public const string UPLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API = "newgenavatar/uploadavatarsnapshottexture";
            public const string UPLOAD_AVATAR_HEAD_ICON_TEXTURE_WEB_API = "newgenavatar/uploadavatarheadicontexture";
            public const string DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API = "newgenavatar/downloadavatarsnapshottexture";
            public const string DOWNLOAD_AVATAR_HEAD_ICON_TEXTURE_WEB_API = "newgenavatar/downloadavatarheadicontexture";
            public const string UPLOAD_AVATAR_VRM_DATA_WEB_API = "newgenavatar/updateavatarvrmbinarydata";
        }

        // request data in json format
        [System.Serializable]
        private class AvatarIdData
        {
            /// <summary>
            /// Common to every JSON body because the subclasses inherit it, so each serialized
            /// request carries an id field.
            /// </summary>
            public long id;
        }

        /// <summary>
        /// Body for the custom-data update. The three NFT strings are copied unchanged from
        /// LanneVoData.
        /// </summary>
        [System.Serializable]
        private class AvatarCustomData : AvatarIdData
        {
            /// <summary>
            /// Holds ModelData already serialized to indented JSON, so the request body embeds one
            /// JSON document as a string inside another.
            /// </summary>
            public string data;
            /// <summary>
            /// The integer value of the DataType enum written as text; for example, an enum value
            /// of 3 is sent as "3".
            /// </summary>
            public string dataType;
            /// <summary>
            /// Always sent as an empty string by CreateDataToUpdateAvatarCustomData.
            /// </summary>
            public string metadata;

            public string upperBodyNFT;
            public string lowerBodyNFT;
            public string footNFT;
        }

        [System.Serializable]
        private class AvatarSnapshotResizeData : AvatarIdData
        {
            /// <summary>
            /// Only the snapshot download uses this body, and it always sends 0.
            /// </summary>
            public int resize;
        }

        /// <summary>
        /// Creates a data to get avatar list.
        /// </summary>
        /// <returns>The data to get avatar list.</returns>
        /// <param name="accesstoken">Accesstoken.</param>
        /// <param name="inCb">In cb.</param>
        /// <param name="inErrorCb">In error cb.</param>
        public static WebRequestData CreateDataToGetAvatarList(string accesstoken, StringDelegate inCb, StringDelegate inErrorCb, bool includeGlbAvatar)
        {
            // Uses GET with no body and m_UseJson false. includeGlbAvatar only switches the
            // endpoint path, so the choice travels in the URL.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = includeGlbAvatar ? Api.GET_AVATAR_LIST_INCLUDE_GLB_WEB_API : Api.GET_AVATAR_LIST_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Get,
                m_UseJson = false,
                m_AuthToken = accesstoken,
                m_Data = null,
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates a data to get avatar data.
        /// </summary>
        /// <returns>The data to get avatar data.</returns>
        /// <param name="accesstoken">Accesstoken.</param>
        /// <param name="avatarId">Avatar identifier.</param>
        /// <param name="inCb">In cb.</param>
        /// <param name="inErrorCb">In error cb.</param>
        public static WebRequestData CreateDataToGetAvatarData(string accesstoken, long avatarId, StringDelegate inCb, StringDelegate inErrorCb)
        {
            // A POST whose JSON body is just the id, the same shape used for activation and
            // deletion, with only the endpoint path differing.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.GET_NEW_GEN_AVATAR_DATA_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = true,
                m_AuthToken = accesstoken,
                m_Data = new AvatarIdData
                {
                    id = avatarId
                },
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to update avatar custom data.
        /// </summary>
        /// <returns>The data to update avatar customdata.</returns>
        public static WebRequestData CreateDataToUpdateAvatarCustomData(string accesstoken, LanneVoData avatarData, StringDelegate inCb, StringDelegate inErrorCb)
        {
            // Must stay before the SerializeObject call below, so that whatever it prepares on
            // ModelData from DataType is included in the data string.
            avatarData.ModelData.ConstructJsonDataString(avatarData.DataType);

            // An avatar whose Id has no value is sent with id -1 rather than failing, so the body
            // always has a numeric id.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.UPDATE_AVATAR_CUSTOM_DATA_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = true,
                m_AuthToken = accesstoken,
                m_Data = new AvatarCustomData
                {
                    id = avatarData.Id.HasValue ? (long)avatarData.Id.Value : -1,
                    dataType = ((int)avatarData.DataType).ToString(),
                    metadata = "",
                    data = Newtonsoft.Json.JsonConvert.SerializeObject
                    (
                        value: avatarData.ModelData, 
                        formatting: Newtonsoft.Json.Formatting.Indented
                    ),
                    upperBodyNFT = avatarData.UpperBodyNFT,
                    lowerBodyNFT = avatarData.LowerBodyNFT,
                    footNFT = avatarData.FootNFT,
                },
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to update avatar binary data.
        /// </summary>
        /// <returns>The data to update avatar binary data.</returns>
        public static WebRequestData CreateDataToUpdateAvatarBinaryData(string accesstoken, LanneVoData avatarData, string fileName, StringDelegate inCb, StringDelegate inErrorCb)
        {
            WWWForm formData = new WWWForm();
            // Same -1 rule for a missing Id as the custom-data update, but here the id is written
            // into a form field as text.
            long id = avatarData.Id.HasValue ? avatarData.Id.Value : -1;
            formData.AddField("id", id.ToString());
            // BinaryData is sent as a generic octet-stream file part. The file name goes through
            // UnityWebRequest.EscapeURL so characters not allowed in a URL are escaped before they
            // reach the part header.
            formData.AddBinaryData("binarydata", avatarData.BinaryData, UnityEngine.Networking.UnityWebRequest.EscapeURL(fileName), "application/octet-stream");

            // m_UseJson is false because m_Data is a WWWForm, not an object to serialize.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.UPDATE_AVATAR_BINARY_DATA_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = false,
                m_AuthToken = accesstoken,
                m_Data = formData,
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }
        /// <summary>
        /// Creates the data to set current avatar activate by identifier.
        /// </summary>
        /// <returns>The data to set current avatar activate by identifier.</returns>
        /// <param name="accesstoken">Access token.</param>
        /// <param name="avatarId">Avatar identifier.</param>
        public static WebRequestData CreateDataToSetCurrentAvatarActivateById(string accesstoken, long avatarId, StringDelegate inCb, StringDelegate inErrorCb)
        {
            // Identical in shape to the get and delete requests; only the endpoint path selects
            // the action.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.SET_CURRENT_AVATAR_ACTIVATE_BY_ID_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = true,
                m_AuthToken = accesstoken,
                m_Data = new AvatarIdData
                {
                    id = avatarId
                },
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to update avatar snapshot.
        /// </summary>
        /// <returns>The data to update avatar snapshot.</returns>
        public static WebRequestData CreateDataToUploadAvatarSnapshot(string accessToken, long avatarId, string fileName, byte[] snapshot, StringDelegate inCb, StringDelegate inErrorCb)
        {
            // Multipart upload of already-encoded bytes, using the same form field names, id and
            // binarydata, as the other upload builders.
            WWWForm formData = new WWWForm();
            formData.AddField("id", avatarId.ToString());
            // The content type is fixed to image/png, so callers must pass PNG-encoded bytes;
            // ViveServerAvatarService produces them with EncodeToPNG.
            formData.AddBinaryData("binarydata", snapshot, UnityEngine.Networking.UnityWebRequest.EscapeURL(fileName), "image/png");

            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.UPLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = false,
                m_AuthToken = accessToken,
                m_Data = formData,
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to download avatar snapshot.
        /// </summary>
        /// <returns>The data to download avatar snapshot.</returns>
        public static WebRequestData CreateDataToDownloadAvatarSnapshot(string accessToken, long avatarId, int timeOutSecond,
            WebRequestDownloadCompleteDelegate inDownloadCompleteCb, StringDelegate inErrorCb)
        {
            // Takes a caller-chosen timeout and leaves m_Cb null. The result arrives as bytes
            // through m_WebRequestDownloadComplete, while failures still go to m_ErrorCb.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.DOWNLOAD_AVATAR_SNAPSHOT_TEXTURE_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = true,
                m_AuthToken = accessToken,
                m_Data = new AvatarSnapshotResizeData { id = avatarId, resize = 0 },
                m_TimeOut = timeOutSecond,
                m_Cb = null,
                m_WebRequestDownloadComplete = inDownloadCompleteCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to update avatar head icon.
        /// </summary>
        /// <returns>The data to update avatar head icon.</returns>
        public static WebRequestData CreateDataToUploadAvatarHeadIcon(string accessToken, long avatarId, string fileName, byte[] snapshot, StringDelegate inCb, StringDelegate inErrorCb)
        {
            // Same form as the snapshot upload with only the endpoint changed, so the bytes must
            // again be PNG.
            WWWForm formData = new WWWForm();
            formData.AddField("id", avatarId.ToString());
            formData.AddBinaryData("binarydata", snapshot, UnityEngine.Networking.UnityWebRequest.EscapeURL(fileName), "image/png");

            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.UPLOAD_AVATAR_HEAD_ICON_TEXTURE_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = false,
                m_AuthToken = accessToken,
                m_Data = formData,
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to download avatar head icon.
        /// </summary>
        /// <returns>The data to download avatar head icon.</returns>
        public static WebRequestData CreateDataToDownloadAvatarHeadIcon(string accessToken, long avatarId, int timeOutSecond,
            WebRequestDownloadCompleteDelegate inDownloadCompleteCb, StringDelegate inErrorCb)
        {
            // Unlike the snapshot download, the body is a plain AvatarIdData with no resize field.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.DOWNLOAD_AVATAR_HEAD_ICON_TEXTURE_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = true,
                m_AuthToken = accessToken,
                m_Data = new AvatarIdData { id = avatarId },
                m_TimeOut = timeOutSecond,
                m_Cb = null,
                m_WebRequestDownloadComplete = inDownloadCompleteCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to update avatar vrm data.
        /// </summary>
        /// <returns>The data to update avatar vrm data.</returns>
        public static WebRequestData CreateDataToUpdateAvatarVRMData(string accesstoken, long avatarId, string fileName, byte[] vrmBinary, StringDelegate inCb, StringDelegate inErrorCb)
        {
            WWWForm formData = new WWWForm();
            formData.AddField("id", avatarId.ToString());
            // The VRM bytes go out as octet-stream under the same field names as the other
            // uploads, with the file name escaped the same way.
            formData.AddBinaryData("binarydata", vrmBinary, UnityEngine.Networking.UnityWebRequest.EscapeURL(fileName), "application/octet-stream");

            // The timeout is fixed at 60 instead of coming from the caller. It uses the same field
            // that the download builders fill from their timeOutSecond argument.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.UPLOAD_AVATAR_VRM_DATA_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = false,
                m_AuthToken = accesstoken,
                m_Data = formData,
                m_TimeOut = 60,
                m_Cb = inCb,
                m_ErrorCb = inErrorCb
            };
        }

        /// <summary>
        /// Creates the data to delete avatar.
        /// </summary>
        /// <returns>The data to delete avatar.</returns>
        /// <param name="accessToken">Access token.</param>
        /// <param name="avatarId">Avatar identifier.</param>
        public static WebRequestData CreateDataToDeleteAvatar(string accessToken, long avatarId, StringDelegate inCb, StringDelegate inErrCb)
        {
            // Deletion is a POST with a JSON id body, not an HTTP DELETE.
            return new WebRequestData
            {
                m_Url = ServerUrl.accessAvatarDataUrl,
                m_Api = Api.DELETE_AVATAR_DATA_WEB_API,
                m_Method = WEB_REQUEST_METHOD.Post,
                m_UseJson = true,
                m_AuthToken = accessToken,
                m_Data = new AvatarIdData
                {
                    id = avatarId
                },
                m_Cb = inCb,
                m_ErrorCb = inErrCb
            };
        }
    }

}

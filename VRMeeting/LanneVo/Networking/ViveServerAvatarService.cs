/*
 * Implements IServerAvatarService as a MonoBehaviour that turns each avatar operation into a
 * WebRequestData from AvatarWebRequests and runs it on the assigned WebRequestManager. On Awake it
 * copies the configured API base into the static AvatarWebRequests.ServerUrl, which every later
 * request reads. Query and upload calls go through ExecuteWebRequest and hand back the server's
 * string. Snapshot and head-icon downloads go through DownloadFile and decode the returned bytes
 * into Texture2D objects before calling back. Caller callbacks are wrapped in lambdas that
 * tolerate null.
 */
using System;
using UnityEngine;
using LanneVo.AvatarData;

namespace LanneVo.Networking
{
    public class ViveServerAvatarService : MonoBehaviour, LanneVo.AvatarData.IServerAvatarService
    {	
        /// <summary>
        /// Source of the avatar API base URL; it is read only in ReloadServerSettings.
        /// </summary>
        public ServerUrlSettings serverUrlSettings;

        /// <summary>
        /// Runs every request built here and must be assigned before any public method is called.
        /// </summary>
        public WebRequestManager webRequestManager;

        private LanneVoData.AvatarDataStatus selfAvatarProfileStatus = LanneVoData.AvatarDataStatus.None;

        public Action<AvatarProfile> onDownloadSelfAvatarProfileSucceededCallbacks;

        private void Awake()
        {
            // Sets the base URL when the component wakes, so requests built from this component
            // afterwards point at the configured server.
            ReloadServerSettings();
        }

        public void ReloadServerSettings()
        {
            // Writes a static shared by all instances, so the last call wins. Call this again
            // after changing serverUrlSettings, because requests already built keep the URL they
            // captured.
            AvatarWebRequests.ServerUrl.accessAvatarDataUrl = serverUrlSettings.AvatarDataApiBase;
        }
        
        private AvatarProfile selfAvatarProfile = null;

        public void GetAvatarList(string accessToken, Action<string> onSuccess, Action<string> onFailed, bool includeGlbAvatar)
        {
            // The lambdas adapt the caller's Action<string> callbacks to StringDelegate and let
            // either callback be null.
            WebRequestData data = AvatarWebRequests.CreateDataToGetAvatarList(
                  accessToken,
                  (string result) =>
                  {
                      onSuccess?.Invoke(result);
                  },
                  (string result) =>
                  {
                      if (onFailed != null)
                          onFailed(result);
                  },
                  includeGlbAvatar);
            webRequestManager.ExecuteWebRequest(data);
        }
	
        public void GetAvatarData(string accessToken, long avatarId, Action<string> onSuccess, Action<string> onFailed)
        {
            WebRequestData data =
                    AvatarWebRequests.CreateDataToGetAvatarData(
                        accessToken,
                        avatarId,
                        (string result) =>
                        {
                            onSuccess?.Invoke(result);
                        },
                        (string result) =>
                        {
                            onFailed?.Invoke(result);
                        });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void UpdateAvatarCustomData(string accessToken, LanneVoData avatarData, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::UpdateAvatarCustomData]");
            // avatarData is serialized into the body while the request is built, so later edits to
            // it are not sent.
            WebRequestData data = AvatarWebRequests.CreateDataToUpdateAvatarCustomData(accessToken, avatarData,
                    (string result) =>
                    {
                        onSuccess?.Invoke(result);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void UpdateAvatarBinaryData(string accessToken, string binaryFileName, LanneVoData avatarData, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::UpdateAvatarBinaryData]");
            // Argument order differs here: binaryFileName comes before avatarData in this method
            // but after it in the builder.
            WebRequestData data = AvatarWebRequests.CreateDataToUpdateAvatarBinaryData(accessToken, avatarData, binaryFileName,
                    (string result) =>
                    {
                        onSuccess?.Invoke(result);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void SetCurrentAvatarActivateById(string accessToken, long avatarId, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::SetCurrentAvatarActivateById]");
            WebRequestData data = AvatarWebRequests.CreateDataToSetCurrentAvatarActivateById(accessToken, avatarId,
                    (string result) =>
                    {
                        onSuccess?.Invoke(result);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void UpdateAvatarSnapshot(string accessToken, long avatarId, string fileName, Texture2D image, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::UpdateAvatarSnapshot]");
            // EncodeToPNG runs synchronously here, before the request is queued, and yields the
            // PNG bytes that the builder's image/png part expects.
            WebRequestData data = AvatarWebRequests.CreateDataToUploadAvatarSnapshot(accessToken, avatarId, fileName, image.EncodeToPNG(),
                    (msg) =>
                    {
                        onSuccess?.Invoke(msg);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void DownloadAvatarSnapshot(string accessToken, long avatarId,
            Action<Texture2D> onDownloadSuccess, Action<string> onDownloadFailed, int timeoutSec = 20)
        {
            Debug.Log("[ViveServerAvatarService::DownloadAvatarSnapshot]");
            // Bytes come back through the completion delegate rather than a string callback, so
            // this request goes to DownloadFile instead of ExecuteWebRequest.
            WebRequestData requestData = AvatarWebRequests.CreateDataToDownloadAvatarSnapshot(accessToken, avatarId, timeoutSec,
                (byte[] data, string landingPath) =>
                {
                    // The 64x64 size does not limit the result, because LoadImage resizes the
                    // texture to the decoded image's dimensions.
                    Texture2D snapshot = new Texture2D(64, 64, TextureFormat.RGBA32, false);
                    // The name includes the id; for example, avatarId 42 gives
                    // tex_avatar_snapshot_42.
                    snapshot.name = "tex_avatar_snapshot_" + avatarId;
                    snapshot.LoadImage(data);
                    snapshot.Apply();

                    // Each call creates a new Texture2D, so repeated downloads produce separate
                    // textures that are handed to the caller.
                    onDownloadSuccess?.Invoke(snapshot);
                },
                (string result) =>
                {
                    onDownloadFailed?.Invoke(result);
                });
            webRequestManager.DownloadFile(requestData);
        }

        public void UpdateAvatarHeadIcon(string accessToken, long avatarId, string fileName, Texture2D image, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::UpdateAvatarHeadIcon]");
            WebRequestData data = AvatarWebRequests.CreateDataToUploadAvatarHeadIcon(accessToken, avatarId, fileName, image.EncodeToPNG(),
                    (msg) =>
                    {
                        onSuccess?.Invoke(msg);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void DownloadAvatarHeadIcon(string accessToken, long avatarId,
            Action<Texture2D> onDownloadSuccess, Action<string> onDownloadFailed, int timeoutSec = 20)
        {
            Debug.Log("[ViveServerAvatarService::DownloadAvatarHeadIcon]");
            WebRequestData requestData = AvatarWebRequests.CreateDataToDownloadAvatarHeadIcon(accessToken, avatarId, timeoutSec,
                (byte[] data, string landingPath) =>
                {
                    // Same decode as the snapshot download, with a head-icon name such as
                    // tex_avatar_headicon_42 for avatarId 42.
                    Texture2D icon = new Texture2D(64, 64, TextureFormat.RGBA32, false);
                    icon.name = "tex_avatar_headicon_" + avatarId;
                    icon.LoadImage(data);
                    icon.Apply();

                    onDownloadSuccess?.Invoke(icon);
                },
                (string result) =>
                {
                    onDownloadFailed?.Invoke(result);
                });
            webRequestManager.DownloadFile(requestData);
        }

        public void UpdateAvatarVRMData(string accessToken, long avatarId, string fileName, byte[] vrmData, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::UpdateAvatarVRMData]");
            // Passes vrmData through untouched; the builder fixes the timeout at 60 whatever the
            // caller wants.
            WebRequestData data = AvatarWebRequests.CreateDataToUpdateAvatarVRMData(accessToken, avatarId, fileName, vrmData,
                    (msg) =>
                    {
                        onSuccess?.Invoke(msg);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(data);
        }

        public void DeleteAvatarById(string accessToken, long avatarId, Action<string> onSuccess, Action<string> onFailed)
        {
            Debug.Log("[ViveServerAvatarService::DeleteAvatarById]");
            WebRequestData webRequestData = AvatarWebRequests.CreateDataToDeleteAvatar(accessToken, avatarId,
                    (string result) =>
                    {
                        onSuccess?.Invoke(result);
                    },
                    (string result) =>
                    {
                        onFailed?.Invoke(result);
                    });
            webRequestManager.ExecuteWebRequest(webRequestData);
        }
    }

    /// <summary>
    /// Plain holder for a REST call: URL and API path, header and content key-value pairs, a
    /// callback, a JSON payload and an integer level. Both dictionaries start empty, so entries can
    /// be added without a null check.
    /// </summary>
    public class RestAPIData
    {
        public static readonly string ExListKey = "exList";
	
        public string m_szUrl;
        public string m_szApi;
        public System.Collections.Generic.Dictionary<string, string> m_HeaderKeyVal = new System.Collections.Generic.Dictionary<string, string>();
        public System.Collections.Generic.Dictionary<string, string> m_ContentKeyVal = new System.Collections.Generic.Dictionary<string, string>();
        public RestAPICallBack m_swCallBack;
        public LanneVo.JsonObject.JSONObject m_joPayload;
        public int m_nParseLevel;
    }
}

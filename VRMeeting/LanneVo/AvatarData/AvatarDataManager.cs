/*
 * Keeps the signed-in user's avatar profile in memory and routes every avatar request to the
 * server: listing, uploading data, snapshots, head icons and VRM files, activating, and deleting.
 * Init must supply the server and download services first. Binary and VRM downloads are shared per
 * avatar id: a caller that arrives during a running download adds its callbacks to the pending
 * entry, and that entry is dropped once it reports. Downloaded binaries are also kept in memory by
 * id and update time. EnsureAvatarDataReady picks a per-type helper that decides whether a
 * download is needed and processes the bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LanneVo.AvatarCreator;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Newtonsoft.Json;

namespace LanneVo.AvatarData
{
    public class AvatarDataManager : MonoBehaviour
    {
        /// <summary>
        /// Prefix used in log messages.
        /// </summary>
        private static readonly string TAG = typeof(AvatarDataManager).FullName;

        /// <summary>
        /// Both services stay null until Init runs, so every request method depends on Init having
        /// been called first.
        /// </summary>
        private IDownloadService downloadService;
        private IServerAvatarService serverAvatarService;

        /// <summary>
        /// Must be called before any other method that talks to the server or downloads files.
        /// </summary>
        public void Init(IServerAvatarService serverAvatarService, IDownloadService downloadService)
        {
            this.serverAvatarService = serverAvatarService;
            this.downloadService = downloadService;
        }

        /// <summary>
        /// In-memory binary cache keyed by avatar id. An entry is reused only when its stored
        /// update time equals the avatar's, so a newer server version causes a fresh download.
        /// </summary>
        private Dictionary<long, LanneVoBinaryData> avatarBinaryCache = new Dictionary<long, LanneVoBinaryData>();

        /// <summary>
        /// State shared by every caller waiting on one download: remaining retries, the timeout
        /// reused for each retry, and the combined callbacks of all waiters.
        /// </summary>
        private class DownloadData
        {
            public int timeoutSec;
            public int binaryDataDownloadRetryNum;
            public Action<byte[]> onDownloadBinaryDataSucceededCallback;
            public Action<string> onDownloadBinaryDataFailedCallback;
        }

        /// <summary>
        /// Pending regular binary downloads by avatar id. An entry is created on the first request
        /// and removed when its callbacks fire.
        /// </summary>
        private Dictionary<long, DownloadData> downloadDataCache = new Dictionary<long, DownloadData>();

        /// <summary>
        /// Pending VRM downloads by avatar id. They are kept apart from regular binaries, so both
        /// kinds can run for one avatar at once.
        /// </summary>
        private Dictionary<long, DownloadData> downloadVRMCache = new Dictionary<long, DownloadData>();

        /// <summary>
        /// Replaced by a new profile on every successful list fetch. It starts as an empty profile,
        /// so members can be read before the first fetch.
        /// </summary>
        private AvatarProfile selfAvatarProfile = new AvatarProfile();

        /// <summary>
        /// Invoked once and then cleared when the avatar list arrives, whether or not the list had
        /// entries.
        /// </summary>
        private Action<AvatarProfile> onDownloadSelfAvatarProfileSucceededCallbacks;
        private Action<string> onDownloadSelfAvatarProfileFailedCallbacks;

        /// <summary>
        /// Set to NoData or HasData by the last successful list fetch, depending on whether it
        /// returned any avatars.
        /// </summary>
        private LanneVoData.AvatarDataStatus selfAvatarProfileStatus;

        public AvatarProfile AvatarProfile => selfAvatarProfile;

        /// <summary>
        /// The getter guards against a null profile. The setter writes straight into the profile.
        /// </summary>
        public LanneVoData CurrentAvatarData
        {
            get
            {
                if(selfAvatarProfile == null)
                {
                    Debug.LogError("[AvatarDataManager::CurrentAvatarData] selfAvatarProfile is null. Thus there is no CurrentAvatarData.");
                    return null;
                }
                return selfAvatarProfile.CurrentAvatarData;
            }
            set => selfAvatarProfile.CurrentAvatarData = value;
        }

        /// <summary>
        /// Update Avatar data only. Do not change user's current avatar data
        /// </summary>
        private LanneVoData UpdateAvatarDataByServerAvatarData(LanneVoData avatarData, string serverAvatarDataDataString)
        {
            // Parses the server JSON and then applies it through the overload below.
            ServerAvatarData serverAvatarData = JsonConvert.DeserializeObject<ServerAvatarData>(serverAvatarDataDataString);
            return UpdateAvatarDataByServerAvatarData(avatarData, serverAvatarData);
        }

        /// <summary>
        /// Update Avatar data only. Do not change user's current avatar data
        /// </summary>
        private LanneVoData UpdateAvatarDataByServerAvatarData(LanneVoData avatarData, ServerAvatarData serverAvatarData)
        {
            // Overwrites the fields on the same instance and returns that instance, so callers can
            // reassign the result or ignore it.
            avatarData.UpdateData(serverAvatarData.id,
                serverAvatarData.binaryDataUrl,
                serverAvatarData.vrmBinaryDataUrl,
                serverAvatarData.dataType,
                serverAvatarData.data,
                serverAvatarData.updateTime,
                serverAvatarData.metadata);
            return avatarData;
        }

        /// <summary>
        /// Maps the avatar type to the helper that handles its binary files. Any type not listed
        /// gives null, and callers use the result directly, so they need one of the listed types.
        /// </summary>
        private AvatarBinaryDataHelper GetBinaryDataHelper(LanneVoData avatarData)
        {
            switch (avatarData.DataType)
            {
                case AvatarType.Realistic:
                    {
                        return new RealisticAvatarBinaryDataHelper(avatarData);
                    }
                case AvatarType.Stylized:
                    {
                        return new StylizedAvatarBinaryDataHelper(avatarData);
                    }
                // The hand-made and preset types share one helper.
                case AvatarType.HandMadeAvatarHead:
                case AvatarType.HandMadeAvatarFullBody:
                case AvatarType.Preset:
                    {
                        return new HandMadeAvatarBinaryDataHelper(avatarData);
                    }
                // These three VRM-based types are the same set that DownloadAvatarData and
                // EnsureAvatarDataReady treat as VRM.
                case AvatarType.Vrm:
                case AvatarType.NftVrm:
                case AvatarType.CartoonFullBodyVrm:
                    {
                        return new VrmAvatarBinaryDataHelper(avatarData);
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Deletes every subfolder of the avatars folder under persistent data, with its contents.
        /// Files lying directly in that folder, the folder itself and the in-memory binary cache
        /// are left alone. If either folder is missing, it returns quietly.
        /// </summary>
        public void ClearLocalBinaryData()
        {
            Debug.Log("[AvatarDataManager::ClearLocalBinaryData] ClearLocalBinaryData start");
            string localPath = Application.persistentDataPath;
            if (!Directory.Exists(localPath))
            {
                return;
            }
            localPath = Path.Combine(localPath, "avatars");
            if (!Directory.Exists(localPath))
            {
                return;
            }
            var paths = Directory.GetDirectories(localPath);
            foreach (var path in paths)
            {
                Directory.Delete(path, true);
            }
            Debug.Log("[AvatarDataManager::ClearLocalBinaryData] ClearLocalBinaryData end");
        }

        /// <summary>
        /// Forwards straight to the server service; the texture or error comes back through the
        /// callbacks.
        /// </summary>
        public void DownloadAvatarSnapshot(
            string accessToken,
            long id,
            Action<Texture2D> onDownloadAvatarSnapshotSucceededCallback,
            Action<string> onDownloadAvatarSnapshotFailedCallback)
        {
            serverAvatarService.DownloadAvatarSnapshot(accessToken, id,
                onDownloadAvatarSnapshotSucceededCallback,
                onDownloadAvatarSnapshotFailedCallback);
        }

        /// <summary>
        /// Forwards straight to the server service, in the same way as DownloadAvatarSnapshot.
        /// </summary>
        public void DownloadAvatarHeadIcon(
            string accessToken,
            long id,
            Action<Texture2D> onDownloadAvatarSnapshotSucceededCallback,
            Action<string> onDownloadAvatarSnapshotFailedCallback)
        {
            serverAvatarService.DownloadAvatarHeadIcon(accessToken, id,
                onDownloadAvatarSnapshotSucceededCallback,
                onDownloadAvatarSnapshotFailedCallback);
        }

        /// <summary>
        /// Fetches one avatar's metadata and builds a new LanneVoData from it, not tied to the
        /// profile list. If binaries are requested and a URL exists, the callback waits for
        /// EnsureAvatarDataReady and forwards its status. If the metadata request fails, the
        /// callback gets GeneralError, null data and the server message.
        /// </summary>
        public void DownloadAvatarData(string accessToken, long id, Action<RequestStatus, LanneVoData, string> downloadCallback,
            bool isDownloadBinaryData)
        {
            serverAvatarService.GetAvatarData(accessToken, id,
                onDownloadAvatarDataSucceeded: (string dataString) =>
                {
                    Debug.Log($"[AvatarDataManager::DownloadAvatarData] Downloaded avatar data {id.ToString()} succeed: {dataString}");
                    ServerAvatarData serverAvatarData = JsonConvert.DeserializeObject<ServerAvatarData>(dataString);

                    LanneVoData avatarData = new LanneVoData(serverAvatarData);

                    // VRM types check the VRM URL and all others check the regular one. Example: a
                    // Stylized avatar with an empty BinaryDataUrl reports Success at once, with no
                    // download.
                    var isThereBinaryData = (avatarData.DataType == AvatarType.Vrm || avatarData.DataType == AvatarType.NftVrm || avatarData.DataType == AvatarType.CartoonFullBodyVrm) ? !string.IsNullOrEmpty(avatarData.VrmBinaryDataUrl) : !string.IsNullOrEmpty(avatarData.BinaryDataUrl);
                    if (isDownloadBinaryData && isThereBinaryData)
                    {
                        EnsureAvatarDataReady(avatarData, (requestStatus, msg) =>
                        {
                            // Only the status is forwarded; the message from EnsureAvatarDataReady
                            // is replaced by an empty string.
                            downloadCallback?.Invoke(requestStatus, avatarData, "");
                        });
                    }
                    else
                    {
                        downloadCallback?.Invoke(RequestStatus.Success, avatarData, "");
                    }
                },
            onDownloadAvatarDataFailed: (string errorMsg) =>
            {
                downloadCallback?.Invoke(RequestStatus.GeneralError, null, errorMsg);
            });
        }

        /// <summary>
        /// Sends the current avatar to the server. On success it copies the returned id and update
        /// time onto it, then stores a new LanneVoData built from it in the profile list, replacing
        /// the entry with the same id or appending one. If there is no current avatar, neither
        /// callback fires.
        /// </summary>
        public void UploadCurrentAvatarData(string accessToken, Action onUploadAvatarDataSucceededCallback, Action<string> onUploadAvatarDataFailedCallback)
        {
            Debug.Log($"[AvatarDataManager::UploadAvatarData]");
            if (CurrentAvatarData == null)
            {
                Debug.LogError("[AvatarDataManager::UploadCurrentAvatarData] CurrentAvatarData is null. Ignore.");
                return;
            }
            serverAvatarService.UpdateAvatarCustomData(accessToken, CurrentAvatarData,
                (string dataString) => //OnSucceeded
                {
                    Debug.Log($"[AvatarDataManager::UploadAvatarData::OnSuccess] {dataString}");
                    ServerAvatarData data = JsonConvert.DeserializeObject<ServerAvatarData>(dataString);
                    // The server id is written first, so the id match below uses the id the server
                    // assigned.
                    CurrentAvatarData.Id = data.id;
                    CurrentAvatarData.UpdateTime = data.updateTime;
                    List<LanneVoData> avatarDataList = selfAvatarProfile.AvatarDataList;
                    if (avatarDataList == null)
                    {
                        // The list gets a separate instance, so later edits to CurrentAvatarData
                        // do not change this entry.
                        LanneVoData avatarData = new LanneVoData(CurrentAvatarData);
                        selfAvatarProfile.AvatarDataList = new List<LanneVoData>();
                        selfAvatarProfile.AvatarDataList.Add(avatarData);
                    }
                    else
                    {
                        // Stays true when no entry has the same id, so the avatar is appended
                        // after the loop.
                        bool createNew = true;
                        for (int i = 0; i < avatarDataList.Count; i++)
                        {
                            LanneVoData avatarData = avatarDataList[i];
                            if (avatarData != null && avatarData.Id.HasValue && avatarData.Id.Value.Equals(CurrentAvatarData.Id.Value))
                            {
                                avatarDataList[i] = new LanneVoData(CurrentAvatarData);
                                createNew = false;
                                break;
                            }
                        }

                        if (createNew)
                        {
                            LanneVoData avatarData = new LanneVoData(CurrentAvatarData);
                            avatarDataList.Add(avatarData);
                        }
                    }
                    onUploadAvatarDataSucceededCallback?.Invoke();
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadAvatarData::OnFailed] {dataString}");
                    onUploadAvatarDataFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// Like UploadCurrentAvatarData, but for any avatar, and the callback receives the updated
        /// instance. When an entry with the same id exists, the passed instance itself replaces it.
        /// When none exists, a new instance built from it is appended.
        /// </summary>
        public void UploadAvatarCustomData(string accessToken, LanneVoData avatarData, Action<LanneVoData> onUploadAvatarDataSucceededCallback, Action<string> onUploadAvatarDataFailedCallback)
        {
            Debug.Log($"[AvatarDataManager::UploadAvatarCustomData]");
            if (avatarData == null)
            {
                Debug.LogError("[AvatarDataManager::UploadAvatarCustomData] avatarData is null. Ignore.");
                return;
            }
            serverAvatarService.UpdateAvatarCustomData(accessToken, avatarData,
                (string dataString) => //OnSucceeded
                {
                    Debug.Log($"[AvatarDataManager::UploadAvatarCustomData::OnSuccess] {dataString}");
                    ServerAvatarData data = JsonConvert.DeserializeObject<ServerAvatarData>(dataString);
                    avatarData.Id = data.id;
                    avatarData.UpdateTime = data.updateTime;
                    bool createNew = true;
                    // The list is created here if missing, so the loop below always has a list to
                    // search.
                    if(selfAvatarProfile.AvatarDataList == null)
                    {
                        selfAvatarProfile.AvatarDataList = new List<LanneVoData>();
                    }
                    List<LanneVoData> avatarDataList = selfAvatarProfile.AvatarDataList;
                    for (int i = 0; i < avatarDataList.Count; i++)
                    {
                        LanneVoData checkAvatarData = avatarDataList[i];
                        if (checkAvatarData != null && checkAvatarData.Id.HasValue && checkAvatarData.Id.Value.Equals(avatarData.Id.Value))
                        {
                            avatarDataList[i] = avatarData;
                            createNew = false;
                            break;
                        }
                    }

                    if (createNew)
                    {
                        LanneVoData avatarDataToAdd = new LanneVoData(avatarData);
                        avatarDataList.Add(avatarDataToAdd);
                    }
                    onUploadAvatarDataSucceededCallback?.Invoke(avatarData);
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadAvatarCustomData::OnFailed] {dataString}");
                    onUploadAvatarDataFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// Only tells the server which avatar is active; CurrentAvatarData and the list are not
        /// changed here. Without an id, it logs and returns without calling either callback.
        /// </summary>
        public void SetAsActivateAvatar(string accessToken, LanneVoData avatarData, Action<LanneVoData> onSucceededCallback, Action<string> onFailedCallback)
        {
            if (avatarData == null || !avatarData.Id.HasValue)
            {
                Debug.LogError("[AvatarDataManager::SetAsActivateAvatar] Current avatar id is null. Ignore.");
                return;
            }
            Debug.Log($"[AvatarDataManager::SetAsActivateAvatar] Set avatar id as activated:{avatarData.Id.Value.ToString()}");
            serverAvatarService.SetCurrentAvatarActivateById(accessToken, avatarData.Id.Value,
                (string dataString) => //OnSucceeded
                {
                    Debug.Log($"[AvatarDataManager::SetAsActivateAvatar::OnSuccess] {dataString}");
                    onSucceededCallback?.Invoke(avatarData);
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::SetAsActivateAvatar::OnFailed] {dataString}");
                    onFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// Same as SetAsActivateAvatar, but uses CurrentAvatarData and reports success without a
        /// value.
        /// </summary>
        public void UploadCurrentAvatarAsActivated(string accessToken, Action onUploadAvatarDataSucceededCallback, Action<string> onUploadAvatarDataFailedCallback)
        {
            if (CurrentAvatarData == null || !CurrentAvatarData.Id.HasValue)
            {
                Debug.LogError("[AvatarDataManager::UploadCurrentActivatedAvatarId] Current avatar id is null. Ignore.");
                return;
            }
            Debug.Log($"[AvatarDataManager::UploadCurrentAvatarAsActivated] Set avatar id as activated:{CurrentAvatarData.Id.Value.ToString()}");
            serverAvatarService.SetCurrentAvatarActivateById(accessToken, CurrentAvatarData.Id.Value,
                (string dataString) => //OnSucceeded
                {
                    Debug.Log($"[AvatarDataManager::UploadCurrentAvatarAsActivated::OnSuccess] {dataString}");
                    onUploadAvatarDataSucceededCallback?.Invoke();
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadCurrentAvatarAsActivated::OnFailed] {dataString}");
                    onUploadAvatarDataFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// Looks for the bytes in this order. First the memory cache, when the id exists and the
        /// update time matches. Then the avatar's own data, when its status is HasData. A NoData
        /// status fails at once with no request. Any other status goes to DownloadBinaryData, which
        /// joins a download already running for the same id.
        /// </summary>
        private void GetOrDownloadAvatarBinaryData(LanneVoData avatarData, Action<byte[]> onDownloadBinaryDataSucceededCallback, Action<string> onDownloadBinaryDataFailedCallback, int inTimeout = 20)
        {
            if (avatarData.Id.HasValue)
            {
                if (avatarBinaryCache.ContainsKey(avatarData.Id.Value))
                {
                    LanneVoBinaryData cacheData = avatarBinaryCache[avatarData.Id.Value];
                    if (cacheData != null && cacheData.updateTime == avatarData.UpdateTime)
                    {
                        onDownloadBinaryDataSucceededCallback?.Invoke(cacheData.binaryData);
                        return;
                    }
                }
            }
            if (avatarData.BinaryDataStatus == LanneVoData.AvatarDataStatus.HasData)
            {
                onDownloadBinaryDataSucceededCallback?.Invoke(avatarData.BinaryData);
            }
            else if (avatarData.BinaryDataStatus == LanneVoData.AvatarDataStatus.NoData)
            {
                onDownloadBinaryDataFailedCallback?.Invoke($"Binary data status: {avatarData.BinaryDataStatus.ToString()}");
            }
            else
            {
                DownloadBinaryData(avatarData, onDownloadBinaryDataSucceededCallback, onDownloadBinaryDataFailedCallback, inTimeout);
            }
        }

        /// <summary>
        /// Requires an id: Id.Value is read unconditionally, so an avatar without an id throws
        /// before any request. The success callback returns the same avatar unchanged.
        /// </summary>
        public void UploadAvatarSnapshot(string accessToken, string fileName, LanneVoData avatarData, Texture2D snapshot, Action<LanneVoData> onSucceededCallback, Action<string> onFailedCallback)
        {
            Debug.Log($"[AvatarDataManager::UploadAvatarSnapshot]");
            if (avatarData == null)
            {
                Debug.LogError("[AvatarDataManager::UploadAvatarSnapshot] avatarData is null. Ignore.");
                return;
            }
            serverAvatarService.UpdateAvatarSnapshot(accessToken,
                avatarData.Id.Value,
                fileName,
                snapshot,
                (string dataString) => //OnSucceeded
                {
                    onSucceededCallback?.Invoke(avatarData);
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadAvatarSnapshot::OnFailed] {dataString}");
                    onFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// Same flow and id requirement as UploadAvatarSnapshot, sent to the head icon endpoint.
        /// </summary>
        public void UploadAvatarHeadIcon(string accessToken, string fileName, LanneVoData avatarData, Texture2D snapshot, Action<LanneVoData> onSucceededCallback, Action<string> onFailedCallback)
        {
            Debug.Log($"[AvatarDataManager::UploadAvatarHeadIcon]");
            if (avatarData == null)
            {
                Debug.LogError("[AvatarDataManager::UploadAvatarHeadIcon] avatarData is null. Ignore.");
                return;
            }
            serverAvatarService.UpdateAvatarHeadIcon(accessToken,
                avatarData.Id.Value,
                fileName,
                snapshot,
                (string dataString) => //OnSucceeded
                {
                    onSucceededCallback?.Invoke(avatarData);
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadAvatarHeadIcon::OnFailed] {dataString}");
                    onFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// On success, the avatar's fields are refreshed from the server response, but the local
        /// face texture is kept. It is saved before the update and put back afterwards.
        /// </summary>
        public void UploadAvatarBinaryData(string accessToken, string fileName, LanneVoData avatarData, Action<LanneVoData> onSucceededCallback, Action<string> onUploadAvatarDataFailedCallback)
        {
            Debug.Log($"[AvatarDataManager::UploadAvatarBinaryData]");
            if (avatarData == null)
            {
                Debug.LogError("[AvatarDataManager::UploadAvatarBinaryData] avatarData is null. Ignore.");
                return;
            }
            serverAvatarService.UpdateAvatarBinaryData(accessToken, fileName, avatarData,
                (string dataString) => //OnSucceeded
                 {
                     // Read before the server data overwrites the model data, so the local texture
                     // is not lost.
                     var faces = avatarData.ModelData.CustomizationData.faceTexture;
                     avatarData = UpdateAvatarDataByServerAvatarData(avatarData, dataString);
                     // The customization data is copied out, changed and written back to
                     // ModelData, so the restored texture is stored on the model.
                     var cstm_data = avatarData.ModelData.CustomizationData;
                     cstm_data.faceTexture = faces;
                     avatarData.ModelData.CustomizationData = cstm_data;
                     onSucceededCallback?.Invoke(avatarData);
                 },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadAvatarBinaryData::OnFailed] {dataString}");
                    onUploadAvatarDataFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// Starts or joins the regular binary download for one avatar; the avatar must have an id.
        /// An empty URL marks the avatar NoData, so GetOrDownloadAvatarBinaryData later fails fast,
        /// and reports failure. Example: two callers request id 7; the second adds its callbacks
        /// and returns, one download runs, and both callers are notified.
        /// </summary>
        public void DownloadBinaryData(LanneVoData avatarData, Action<byte[]> onDownloadBinaryDataSucceededCallback, Action<string> onDownloadBinaryDataFailedCallback, int inTimeout = 20, int retryNum = 5)
        {
            if (string.IsNullOrEmpty(avatarData.BinaryDataUrl))
            {
                Debug.LogError($"[{TAG}::DownloadBinaryData] Binary data url is null or empty.");
                avatarData.BinaryDataStatus = LanneVoData.AvatarDataStatus.NoData;
                onDownloadBinaryDataFailedCallback?.Invoke("Binary data url is null or empty.");
                return;
            }
            DownloadData downloadData = null;
            if (downloadDataCache.ContainsKey(avatarData.Id.Value))
            {
                downloadData = downloadDataCache[avatarData.Id.Value];
            }
            else
            {
                downloadData = new DownloadData();
                downloadDataCache[avatarData.Id.Value] = downloadData;
            }
            var timeoutSec = inTimeout;
            // Callbacks are added before the Requesting check, so a caller that arrives
            // mid-download is still notified when it ends.
            downloadData.onDownloadBinaryDataSucceededCallback += onDownloadBinaryDataSucceededCallback;
            downloadData.onDownloadBinaryDataFailedCallback += onDownloadBinaryDataFailedCallback;
            // A download is already running for this avatar; it will notify this caller too.
            if (avatarData.BinaryDataStatus == LanneVoData.AvatarDataStatus.Requesting)
            {
                return;
            }

            avatarData.BinaryDataStatus = LanneVoData.AvatarDataStatus.Requesting;
            // Retry count and timeout are set only by the caller that starts the download; values
            // passed by callers who join later are ignored.
            downloadData.binaryDataDownloadRetryNum = retryNum;
            downloadData.timeoutSec = timeoutSec;
            downloadService.DownloadFromUrl(avatarData.BinaryDataUrl,
                onSucceeded: (data, inLandingPath) =>
                {
                    OnDownloadBinaryDataSucceeded(avatarData, data, inLandingPath);
                },
                onFailed: (errorString) =>
                {
                    OnDownloadBinaryDataFailed(avatarData, errorString);
                },
                timeoutSec);
        }

        /// <summary>
        /// Stores the bytes on the avatar, marks it HasData and caches them with the avatar's
        /// update time. It then notifies every waiting caller once and drops the pending entry,
        /// which is removed only when it holds a success callback.
        /// </summary>
        private void OnDownloadBinaryDataSucceeded(LanneVoData avatarData, byte[] data, string inLandingPath)
        {
            avatarData.BinaryData = data;
            avatarData.BinaryDataStatus = LanneVoData.AvatarDataStatus.HasData;
            if (avatarData.Id.HasValue)
            {
                avatarBinaryCache[avatarData.Id.Value] = new LanneVoBinaryData(avatarData.UpdateTime, avatarData.BinaryData);
            }
            DownloadData downloadData;
            if (downloadDataCache.TryGetValue(avatarData.Id.Value, out downloadData) && downloadData != null)
            {
                if (downloadData.onDownloadBinaryDataSucceededCallback != null)
                {
                    downloadData.onDownloadBinaryDataSucceededCallback.Invoke(data);
                    downloadDataCache.Remove(avatarData.Id.Value);
                }
            }
            else
            {
                Debug.LogError($"[{TAG}::OnDownloadBinaryDataSucceeded] Avatar data not found in download cache." +
                    $"Maybe it had been deleted. Avatar id {avatarData.Id.Value}");
            }
        }

        /// <summary>
        /// Retries the same URL with the stored timeout while retries remain. The default of 5
        /// allows up to 6 attempts in all. After the last failure, the status becomes Unknown
        /// rather than NoData, so a later request tries again. Then every waiting failure callback
        /// gets the last error.
        /// </summary>
        private void OnDownloadBinaryDataFailed(LanneVoData avatarData, string errorString)
        {
            DownloadData downloadData = downloadDataCache[avatarData.Id.Value];
            if (downloadData.binaryDataDownloadRetryNum > 0)
            {
                Debug.LogError($"[{TAG}::OnDownloadBinaryDataFailed] Downloading binary data failed. Error: {errorString} " +
                    $"ID: {avatarData.Id.Value} Try to download it again. Remain retry count: {downloadData.binaryDataDownloadRetryNum}");
                downloadData.binaryDataDownloadRetryNum--;
                downloadService.DownloadFromUrl(avatarData.BinaryDataUrl,
                    onSucceeded: (data, inLandingPath) =>
                    {
                        OnDownloadBinaryDataSucceeded(avatarData, data, inLandingPath);
                    },
                    onFailed: (error) =>
                    {
                        OnDownloadBinaryDataFailed(avatarData, error);
                    },
                    downloadData.timeoutSec);
            }
            else
            {
                Debug.LogError($"[{TAG}::OnDownloadBinaryDataFailed] Downloading binary data failed. Error: {errorString} ID: {avatarData.Id.Value}");
                avatarData.BinaryDataStatus = LanneVoData.AvatarDataStatus.Unknown;
                if (downloadData.onDownloadBinaryDataFailedCallback != null)
                {
                    downloadData.onDownloadBinaryDataFailedCallback.Invoke(errorString);
                    downloadDataCache.Remove(avatarData.Id.Value);
                }
            }
        }

        /// <summary>
        /// Hands the bytes to the type's helper first. Only when the helper reports back are the
        /// waiting callers given the raw bytes and the pending entry removed. The helper's status
        /// is not checked. The status returns to Unknown, so a later DownloadVRMBinaryData call is
        /// not held back by Requesting.
        /// </summary>
        private void OnDownloadVRMBinaryDataSucceeded(LanneVoData avatarData, byte[] data, string inLandingPath)
        {
            GetBinaryDataHelper(avatarData).OnDownloadAvatarVRMBinaryDataSuccess(data, (status, msg) =>
            {
                avatarData.VRMBinaryDataStatus = LanneVoData.AvatarDataStatus.Unknown;
                DownloadData downloadData = downloadVRMCache[avatarData.Id.Value];
                if (downloadData.onDownloadBinaryDataSucceededCallback != null)
                {
                    downloadData.onDownloadBinaryDataSucceededCallback.Invoke(data);
                }
                downloadVRMCache.Remove(avatarData.Id.Value);
            });
        }

        /// <summary>
        /// Mirrors OnDownloadBinaryDataFailed for VRM files: it retries the VRM URL while retries
        /// remain, then sets Unknown and notifies the waiting callers.
        /// </summary>
        private void OnDownloadVRMBinaryDataFailed(LanneVoData avatarData, string errorString)
        {
            DownloadData downloadData = downloadVRMCache[avatarData.Id.Value];
            if (downloadData.binaryDataDownloadRetryNum > 0)
            {
                Debug.LogError($"[{TAG}::OnDownloadVRMBinaryDataFailed] Downloading VRM binary data failed. Error: {errorString} " +
                    $"ID: {avatarData.Id.Value} Try to download it again. Remain retry count: {downloadData.binaryDataDownloadRetryNum}");
                downloadData.binaryDataDownloadRetryNum--;
                downloadService.DownloadFromUrl(avatarData.VrmBinaryDataUrl,
                    onSucceeded: (data, inLandingPath) =>
                    {
                        OnDownloadVRMBinaryDataSucceeded(avatarData, data, inLandingPath);
                    },
                    onFailed: (error) =>
                    {
                        OnDownloadVRMBinaryDataFailed(avatarData, error);
                    },
                    downloadData.timeoutSec);
            }
            else
            {
                Debug.LogError($"[{TAG}::OnDownloadVRMBinaryDataFailed] Downloading VRM binary data failed. Error: {errorString} ID: {avatarData.Id.Value}");
                avatarData.VRMBinaryDataStatus = LanneVoData.AvatarDataStatus.Unknown;
                if (downloadData.onDownloadBinaryDataFailedCallback != null)
                {
                    downloadData.onDownloadBinaryDataFailedCallback.Invoke(errorString);
                    downloadVRMCache.Remove(avatarData.Id.Value);
                }
            }
        }

        /// <summary>
        /// Requires an id, as in UploadAvatarSnapshot. On success, the same avatar instance is
        /// refreshed from the server response and passed on.
        /// </summary>
        public void UploadAvatarVRMData(string accessToken, string fileName, LanneVoData avatarData, byte[] vrmBinary, Action<LanneVoData> onSucceededCallback, Action<string> onUploadAvatarDataFailedCallback)
        {
            Debug.Log($"[AvatarDataManager::UploadAvatarVRMData]");
            if (avatarData == null)
            {
                Debug.LogError("[AvatarDataManager::UploadAvatarVRMData] avatarData is null. Ignore.");
                return;
            }
            serverAvatarService.UpdateAvatarVRMData(accessToken, avatarData.Id.Value, fileName, vrmBinary,
                (string dataString) => //OnSucceeded
                {
                    Debug.Log($"[AvatarDataManager::UploadAvatarVRMData::OnSuccess]");
                    avatarData = UpdateAvatarDataByServerAvatarData(avatarData, dataString);
                    onSucceededCallback?.Invoke(avatarData);
                },
                (string dataString) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::UploadAvatarVRMData::OnFailed] {dataString}");
                    onUploadAvatarDataFailedCallback?.Invoke(dataString);
                });
        }

        /// <summary>
        /// The type's helper decides whether VRM data is present, so the avatar needs one of the
        /// types GetBinaryDataHelper maps.
        /// </summary>
        public bool HasVRMBinaryData(LanneVoData avatarData)
        {
            return GetBinaryDataHelper(avatarData).HasVRMData();
        }

        /// <summary>
        /// Mirrors DownloadBinaryData for VRM files, with its own URL, pending map and status, and
        /// a longer default timeout of 60 seconds against 20. There is no memory cache for VRM
        /// bytes, so each completed request downloads again.
        /// </summary>
        public void DownloadVRMBinaryData(LanneVoData avatarData, Action<byte[]> onSucceededCallback, Action<string> onFailedCallback, int inTimeout = 60, int retryNum = 5)
        {
            if (string.IsNullOrEmpty(avatarData.VrmBinaryDataUrl))
            {
                Debug.LogError($"[{TAG}::DownloadVRMBinaryData] VRM Binary data url is null or empty.");
                avatarData.VRMBinaryDataStatus = LanneVoData.AvatarDataStatus.NoData;
                onFailedCallback?.Invoke("VRM Binary data url is null or empty.");
                return;
            }
            DownloadData downloadData = null;
            if (downloadVRMCache.ContainsKey(avatarData.Id.Value))
            {
                downloadData = downloadVRMCache[avatarData.Id.Value];
            }
            else
            {
                downloadData = new DownloadData();
                downloadVRMCache[avatarData.Id.Value] = downloadData;
            }
            var timeoutSec = inTimeout;
            downloadData.onDownloadBinaryDataSucceededCallback += onSucceededCallback;
            downloadData.onDownloadBinaryDataFailedCallback += onFailedCallback;

            if (avatarData.VRMBinaryDataStatus == LanneVoData.AvatarDataStatus.Requesting)
            {
                return;
            }

            avatarData.VRMBinaryDataStatus = LanneVoData.AvatarDataStatus.Requesting;
            downloadData.binaryDataDownloadRetryNum = retryNum;
            downloadData.timeoutSec = timeoutSec;
            downloadService.DownloadFromUrl(avatarData.VrmBinaryDataUrl,
                onSucceeded: (data, inLandingPath) =>
                {
                    OnDownloadVRMBinaryDataSucceeded(avatarData, data, inLandingPath);
                },
                onFailed: (errorString) =>
                {
                    OnDownloadVRMBinaryDataFailed(avatarData, errorString);
                }, timeoutSec);
        }

        /// <summary>
        /// Fetches the user's avatar list; includeGlbAvatar is passed to the server service
        /// unchanged.
        /// </summary>
        public void GetAvatarList(string accessToken, Action<RequestStatus, string> callback = null, bool includeGlbAvatar = false)
        {
            serverAvatarService.GetAvatarList(accessToken,
                onDownloadAvatarListSucceeded: (string dataString) =>
                {
                    OnGetAvatarListSuccess(dataString, callback);
                },
                onDownloadAvatarListFailed: (string msg) =>
                {
                    OnGetAvatarListFailed(msg, callback);
                }, includeGlbAvatar);
        }

        /// <summary>
        /// Replaces the profile with a new empty one before parsing, so an earlier list and current
        /// avatar are dropped even when the new list is empty. An empty or null result sets NoData,
        /// hands the empty profile to pending profile callbacks and reports NoData.
        /// </summary>
        private void OnGetAvatarListSuccess(string dataString, Action<RequestStatus, string> callback = null)
        {
            Debug.Log($"[{TAG}::OnGetAvatarListSucceeded] Avatar list: {dataString}");
            selfAvatarProfile = new AvatarProfile();
            ServerAvatarListData serverAvatarListData = JsonConvert.DeserializeObject<ServerAvatarListData>(dataString);

            if (serverAvatarListData == null || serverAvatarListData.Avatars.Count <= 0)
            {
                Debug.LogError($"[{TAG}] Avatar list data is empty.");
                selfAvatarProfileStatus = LanneVoData.AvatarDataStatus.NoData;
                onDownloadSelfAvatarProfileSucceededCallbacks?.Invoke(selfAvatarProfile);
                onDownloadSelfAvatarProfileFailedCallbacks = null;
                onDownloadSelfAvatarProfileSucceededCallbacks = null;
                callback?.Invoke(RequestStatus.NoData, "Avatar list data is null");
                return;
            }

            // The profile is filled before the status changes and callbacks run, so listeners see
            // the complete list.
            UpdateAvatarProfile(selfAvatarProfile, serverAvatarListData);
            selfAvatarProfileStatus = LanneVoData.AvatarDataStatus.HasData;
            onDownloadSelfAvatarProfileSucceededCallbacks?.Invoke(selfAvatarProfile);
            onDownloadSelfAvatarProfileFailedCallbacks = null;
            onDownloadSelfAvatarProfileSucceededCallbacks = null;
            callback?.Invoke(RequestStatus.Success, "");
        }

        /// <summary>
        /// Only reports the error. The profile, its status and the pending profile callbacks are
        /// left as they were.
        /// </summary>
        private void OnGetAvatarListFailed(string data, Action<RequestStatus, string> callback = null)
        {
            callback?.Invoke(RequestStatus.GeneralError, data);
        }

        /// <summary>
        /// Turns each server entry into a list item, and makes a separate copy of the one whose id
        /// matches CurrentAvatarId into CurrentAvatarData. If none matches, the most recently
        /// updated avatar is chosen. That fallback reads selfAvatarProfile, which is the profile
        /// passed here in the shown caller.
        /// </summary>
        private void UpdateAvatarProfile(AvatarProfile profile, ServerAvatarListData avatarListData)
        {
            profile.AvatarDataList = new List<LanneVoData>();
            foreach (var serverAvatarData in avatarListData.Avatars)
            {
                LanneVoData avatarData = new LanneVoData(serverAvatarData);
                profile.AvatarDataList.Add(avatarData);
                if (avatarData.Id == avatarListData.CurrentAvatarId)
                {
                    profile.CurrentAvatarData = new LanneVoData(avatarData);
                }
            }
            if (profile.CurrentAvatarData == null)
            {
                RefreshCurrentAvatarData(); 
            }
        }

        /// <summary>
        /// Work-around: We no long have current avatar data in current api.
        /// </summary>
        public void RefreshCurrentAvatarData()
        {
            // Picks the list entry with the greatest UpdateTime above zero; on a tie, the earlier
            // entry is kept. Example: times 100, 250, 250 select the second entry. An empty list,
            // or all times at or below zero, leaves CurrentAvatarData unchanged. The list must not
            // be null.
            long latestEpoch = 0;
            LanneVoData currentAvatarData = null;
            for (int i = 0; i < selfAvatarProfile.AvatarDataList.Count; i++)
            {
                if (selfAvatarProfile.AvatarDataList[i].UpdateTime > latestEpoch)
                {
                    latestEpoch = selfAvatarProfile.AvatarDataList[i].UpdateTime;
                    currentAvatarData = selfAvatarProfile.AvatarDataList[i];
                }
            }
            if (currentAvatarData != null)
            {
                selfAvatarProfile.CurrentAvatarData = new LanneVoData(currentAvatarData);
            }
        }

        /// <summary>
        /// Asks the type's helper whether a download is needed. VRM types download through
        /// DownloadVRMBinaryData, with no memory cache. Other types go through
        /// GetOrDownloadAvatarBinaryData with the helper's timeout. The bytes go back to the
        /// helper, which reports the final status. A download failure reports GeneralError, and
        /// data already local reports Success at once.
        /// </summary>
        public void EnsureAvatarDataReady(LanneVoData avatarData, Action<RequestStatus, string> callback = null)
        {
            AvatarBinaryDataHelper avatarBinaryDataHelper = GetBinaryDataHelper(avatarData);
            if (avatarBinaryDataHelper.NeedDownloadBinary())
            {
                if (avatarData.DataType == AvatarType.Vrm ||
                    avatarData.DataType == AvatarType.NftVrm ||
                    avatarData.DataType == AvatarType.CartoonFullBodyVrm)
                {
                    Debug.Log($"[AvatarDataManager::EnsureAvatarDataReady] Avatar VRM file of ID {avatarData.Id.ToString()} does not exist. Download it from server.");
                    DownloadVRMBinaryData(avatarData, (data) =>
                    {
                         avatarBinaryDataHelper.OnDownloadAvatarBinaryDataSuccess(data, callback);
                    }, (string msg) =>
                    {
                        callback?.Invoke(RequestStatus.GeneralError, msg);
                    });
                }
                else
                {
                    Debug.Log($"[AvatarDataManager::EnsureAvatarDataReady] Avatar biinary file of ID {avatarData.Id.ToString()} does not exist. Download it from server.");
                    GetOrDownloadAvatarBinaryData(avatarData, (data) =>
                    {
                        avatarBinaryDataHelper.OnDownloadAvatarBinaryDataSuccess(data, callback);
                    }, (string msg) =>
                    {
                        callback?.Invoke(RequestStatus.GeneralError, msg);
                    }, avatarBinaryDataHelper.GetDownloadTimeout());
                }
            }
            else
            {
                Debug.Log($"[AvatarDataManager::EnsureAvatarDataReady] Avatar binary file of ID {avatarData.Id.ToString()} " +
                    $"is already at local: {(avatarData.DataType==AvatarType.Vrm ? "VRM binary file" : "Normal binary file")}");
                callback?.Invoke(RequestStatus.Success, "");
            }
        }

        /// <summary>
        /// Copies the first list entry with this id into CurrentAvatarData. An id that is not in
        /// the list leaves the current avatar unchanged.
        /// </summary>
        public void SetAsCurrentAvatarData(long avatarId)
        {
            for (int i = 0; i < selfAvatarProfile.AvatarDataList.Count; i++)
            {
                if (selfAvatarProfile.AvatarDataList[i].Id == avatarId)
                {
                    var newAvatarData =  selfAvatarProfile.AvatarDataList[i];
                    selfAvatarProfile.CurrentAvatarData = new LanneVoData(newAvatarData);
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the given instance itself, unlike SetAsCurrentAvatarData, so later edits to it
        /// also change CurrentAvatarData.
        /// </summary>
        public void UpdateCurrentAvatarData(LanneVoData avatarData)
        {
            selfAvatarProfile.CurrentAvatarData = avatarData;
        }

        public List<LanneVoData> AvatarDataList
        {
            get
            {
                if (selfAvatarProfile == null)
                {
                    Debug.LogError("[AvatarDataManager::AvatarDataList] selfAvatarProfile is null. Thus there is no AvatarDataList.");
                    return null;
                }
                else
                {
                    return selfAvatarProfile.AvatarDataList;
                }
            }
        }

        /// <summary>
        /// Deletes on the server, then removes the first local entry with that id. If that entry
        /// was the current avatar, CurrentAvatarData is cleared. Without an id, it logs and returns
        /// without calling either callback.
        /// </summary>
        public void DeleteAvatar(string accessToken, LanneVoData avatarData, Action<string> onSucceededCallback = null, Action<string> onFailedCallback = null)
        {
            if (avatarData == null || !avatarData.Id.HasValue)
            {
                Debug.LogError($"[AvatarDataManager::DeleteAvatar] id is null. Ignore.");
                return;
            }
            long oldId = avatarData.Id.Value;
            // Captured before the request, with -1 when there is no current avatar, so the check
            // after success compares against the avatar that was current at the time of the call.
            long currentAvatarId = (CurrentAvatarData == null || !CurrentAvatarData.Id.HasValue) ? -1 : CurrentAvatarData.Id.Value;
            serverAvatarService.DeleteAvatarById(accessToken, avatarData.Id.Value,
                (string msg) => //OnSucceeded
                {
                    List<LanneVoData> avatarDataList = selfAvatarProfile.AvatarDataList;
                    for (int i = 0; i < avatarDataList.Count; i++)
                    {
                        LanneVoData checkAvatarData = avatarDataList[i];
                        if (checkAvatarData != null && checkAvatarData.Id.HasValue && checkAvatarData.Id.Value.Equals(oldId))
                        {
                            avatarDataList.RemoveAt(i);
                            if (currentAvatarId == oldId) //I delete my activated data
                            {
                                CurrentAvatarData = null;
                            }
                            break;
                        }
                    }
                    Debug.Log($"[AvatarDataManager::DeleteAvatar::OnSuccess] {msg}");
                    onSucceededCallback?.Invoke(msg);
                },
                (string msg) => //OnFailed
                {
                    Debug.LogError($"[AvatarDataManager::DeleteAvatarById::OnFailed] {msg}");
                    onFailedCallback?.Invoke(msg);
                });
        }

        /// <summary>
        /// Status set by the last successful list fetch.
        /// </summary>
        public LanneVoData.AvatarDataStatus AvatarProfileStatus => selfAvatarProfileStatus;

        /// <summary>
        /// Outcome passed to the callbacks of list fetches, avatar downloads and
        /// EnsureAvatarDataReady.
        /// </summary>
        public enum RequestStatus
        {
            Success,
            /// <summary>
            /// Default or no data
            /// </summary>
            NoData,
            Timeout,
            GeneralError
        }
    }
}

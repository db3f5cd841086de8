/*
 * Supplies head-snapshot textures for the local user and for other users, and fits them into a
 * Material or UI Image. A public Load call first uses a serialized preset texture or an already
 * cached snapshot. Otherwise it starts one RequestSnapshotHelper per avatarId, stored in
 * requestDataTable, which downloads avatar data and then either resolves a preset or downloads the
 * snapshot image. Later callers for the same avatarId join that helper's callbacks instead of
 * starting another download. Each helper ends by calling OnRequestDataFinished, which removes it
 * from the table or schedules a one-frame-delayed retry for undersized textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanneVo;
using LanneVo.AvatarCreator;
using LanneVo.AvatarData;
using VRMeeting.Users;
using CommonComponent;

namespace VRMeeting
{
    public class VRMeetingAvatarSnapshotManager : MonoBehaviour
    {
        #region Variables
        private static VRMeetingAvatarSnapshotManager _instance;
        public static VRMeetingAvatarSnapshotManager instance
        {
            get
            {
                // Lazily locates the scene instance on first access when Awake has not run yet; if
                // none exists it logs an error and returns null, so callers dereferencing instance
                // will fail.
                if (!_instance)
                {
                    _instance = FindObjectOfType(typeof(VRMeetingAvatarSnapshotManager)) as VRMeetingAvatarSnapshotManager;
                    if (!_instance)
                    {
                        Debug.LogError("There need to be one active VRMeetingAvatarSnapshotManager script on a GameObject in your scene.");
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Horizontal head center in UV space; SetupAvatarTexture also multiplies it by the texture
        /// aspect ratio to derive the vertical center.
        /// </summary>
        private const float DefaultSnapshotHeadCenterUV = 0.5f;
        private const float DefaultSnapshotHeadScaleUV  = 1f;
        /// <summary>
        /// An undersized download is retried while RetryCount is below this, so at most three
        /// downloads are attempted in total.
        /// </summary>
        private const int   MaxRetryCount               = 3;
        /// <summary>
        /// Downloaded snapshots whose width or height is at or below this many pixels are treated
        /// as invalid: 64x256 is rejected, 65x65 is accepted.
        /// </summary>
        private const int   AvatarSnapshotSize          = 64;

        /// <summary>
        /// Inspector entry pairing a headset type with its icon; Awake copies these into
        /// headSetDeviceIconTable.
        /// </summary>
        [Serializable]
        public class HeadSetDeviceData
        {
            public VRHeadSetDevice headSetDevice;
            public Sprite deviceIcon;
        }

        /// <summary>
        /// Built once in Awake from headSetDeviceDatas and read by LoadHeadSetDeviceIcon.
        /// </summary>
        private Dictionary<VRHeadSetDevice, Sprite> headSetDeviceIconTable = new Dictionary<VRHeadSetDevice, Sprite>();
        /// <summary>
        /// A repeated headSetDevice in this array makes Dictionary.Add throw in Awake, which stops
        /// the remaining entries from loading.
        /// </summary>
        [SerializeField]
        private HeadSetDeviceData[] headSetDeviceDatas;
        /// <summary>
        /// One preset snapshot entry, found by the pair (avatarType, index); genderIdx is reported
        /// to callers alongside the texture.
        /// </summary>
        [Serializable]
        public class HandmadeAvatarSnapshotData
        {
            public string avatarSnapshotFile;
            public Texture2D snapshotTex;
            public AvatarType avatarType;
            public int genderIdx;
            public int index;
            private const string HandmadeHeadSnapshotFilePath = "HandmadeAvatar/Head/";
            /// <summary>
            /// HandMade entries load from Resources on every call, using the path prefix plus
            /// avatarSnapshotFile. Facial and Customized entries return the assigned texture, and
            /// any other type yields null, which the caller treats as a missing file.
            /// </summary>
            public Texture2D GetSnapshot()
            {
                switch (avatarType)
                {
                    case AvatarType.HandMade:
                        return Resources.Load<Texture2D>(HandmadeHeadSnapshotFilePath + avatarSnapshotFile);
                    case AvatarType.Facial:
                    case AvatarType.Customized:
                        return snapshotTex;
                }
                return null;
            }
        }
        /// <summary>
        /// Searched linearly by GetHandmadeAvatarSnapshotData; the first entry matching both type
        /// and index wins.
        /// </summary>
        [SerializeField]
        private HandmadeAvatarSnapshotData[] handmadeAvatarSnapshotDatas;
        /// <summary>
        /// Identifies which avatar version the local user's cached snapshot belongs to, so a later
        /// load can reuse it until the avatar's UpdateTime changes.
        /// </summary>
        [Serializable]
        public class SelfCustomAvatarCacheData
        {
            public long avatarId;
            public long updateTime;
            public SelfCustomAvatarCacheData(long avatarId, long updateTime)
            {
                this.avatarId   = avatarId;
                this.updateTime = updateTime;
            }
        }
        /// <summary>
        /// Replaced by SaveAvatarSnapshot(long, ...) and compared by CheckToUseCachedSnapshot.
        /// </summary>
        [SerializeField]
        private SelfCustomAvatarCacheData selfAvatarCacheData;

        /// <summary>
        /// Keyed by avatarId, so concurrent requests for the same avatar share one helper. An entry
        /// stays here through retries and is removed only in OnRequestDataFinished.
        /// </summary>
        private Dictionary<long, RequestSnapshotHelper> requestDataTable = new Dictionary<long, RequestSnapshotHelper>();
        /// <summary>
        /// Drives one avatar's fetch. It downloads the avatar data, then picks the preset or
        /// downloaded snapshot path, and reports through combined delegates to every requester.
        /// Every path ends in OnRequestDataFinished with this avatarId.
        /// </summary>
        class RequestSnapshotHelper
        {
            protected long avatarId;
            private Action<Texture2D, int, bool> succCallback;
            private Action<string> failedCallback;
            private int retryCount = 0;
            /// <summary>
            /// Counts undersized downloads; the manager compares it with MaxRetryCount to decide
            /// whether to retry.
            /// </summary>
            public int RetryCount => retryCount;

            public RequestSnapshotHelper(long avatarId, Action<Texture2D, int, bool> succCallback, Action<string> failedCallback)
            {
                this.avatarId = avatarId;
                this.succCallback = succCallback;
                this.failedCallback = failedCallback;
            }

            /// <summary>
            /// Combines delegates so a single download result fans out to every caller that asked
            /// for this avatarId while it was pending.
            /// </summary>
            public void AddRequester(Action<Texture2D, int, bool> succCallback, Action<string> failedCallback)
            {
                this.succCallback += succCallback;
                this.failedCallback += failedCallback;
            }

            /// <summary>
            /// Called once at creation and again for each retry. The trailing false argument is
            /// forwarded unchanged to DownloadAvatarData.
            /// </summary>
            public void RequestSnapshot()
            {
                VRMeetingAvatarCreatorManager.instance.DownloadAvatarData(avatarId, (requestStatus, avatarData, msg) =>
                {
                    if (requestStatus == AvatarDataManager.RequestStatus.Success)
                    {
                        OnDownloadAvatarDataSucceed(avatarData);
                    }
                    else
                    {
                        OnGetAvatarSnapshotFailed(msg);
                    }
                }, false);
            }

            /// <summary>
            /// Hook run just before success callbacks for a valid downloaded texture. The base
            /// version does nothing, so a plain RequestSnapshotHelper stores the texture nowhere.
            /// </summary>
            protected virtual void InvokeCallback(Texture2D texture, LanneVoData avatarData) { }

            private void OnDownloadAvatarDataSucceed(LanneVoData avatarData)
            {
                // Null data or null ModelData is reported as a failure rather than dereferenced.
                if (avatarData != null && avatarData.ModelData != null)
                {
                    Debug.Log("[OnDownloadAvatarDataSucceed] avatarId: " 
                        + avatarData.Id.ToString() + " dataType: " + avatarData.DataType.ToString());
                    // Is handmade avatar
                    if (avatarData.DataType == AvatarType.HandMade
                        || avatarData.ModelData.CustomizationData.presetIndex > 0)
                    {
                        // A HandMade type or any positive presetIndex is served from the
                        // serialized preset table instead of downloading an image.
                        LoadHandmadeAvatarSnapshot(avatarData);
                    }
                    else
                    {
                        Debug.Log("[OnDownloadAvatarDataSucceed] DownloadAvatarSnapshot avatarId:" + avatarId.ToString());
                        // Only non-preset avatars reach this download. Its failure handler is the
                        // same one used when the avatar-data download fails.
                        VRMeetingAvatarCreatorManager.instance.DownloadAvatarSnapshot(avatarId, (texture) =>
                        {
                            OnGetAvatarSnapshotSucceed(texture, avatarData);
                        }, OnGetAvatarSnapshotFailed);
                    }
                }
                else
                {
                    OnGetAvatarSnapshotFailed("LanneVoData is null");
                }
            }

            private void LoadHandmadeAvatarSnapshot(LanneVoData avatarData)
            {
                var avatarType = avatarData.DataType;
                var presetIndex = avatarData.ModelData.CustomizationData.presetIndex;
                Debug.Log("LoadHandmadeAvatarSnapshot avatarType:" + avatarType.ToString() + " presetIndex:" + presetIndex.ToString());

                // presetIndex is one-based while table indices are zero-based: presetIndex 3 looks
                // up index 2. A HandMade avatar with presetIndex 0 looks up index -1.
                var handmadeData = VRMeetingAvatarSnapshotManager.instance.GetHandmadeAvatarSnapshotData(avatarType, presetIndex - 1);
                if (handmadeData != null)
                {
                    var snapshotTex = handmadeData.GetSnapshot();
                    if (snapshotTex != null)
                    {
                        // The third argument is true for preset snapshots, telling callers the
                        // texture is a default asset rather than a downloaded one.
                        succCallback?.Invoke(snapshotTex, handmadeData.genderIdx, true);
                        VRMeetingAvatarSnapshotManager.instance.OnRequestDataFinished(avatarId);
                    }
                    else
                    {
                        OnGetAvatarSnapshotFailed("Avatar snapshot file not found!");
                    }
                }
                else
                {
                    OnGetAvatarSnapshotFailed("HandmadeAvatarSnapshotData not found! presetIndex:" + presetIndex.ToString());
                }
            }

            private void OnGetAvatarSnapshotSucceed(Texture2D texture, LanneVoData avatarData)
            {
                bool isRetry = false;
                if (texture != null)
                {
                    Debug.Log("[OnGetAvatarSnapshotSucceed] Download snapshot succeed. avatarId:" + avatarId.ToString()
                        + " texture width:" + texture.width.ToString()
                        + " texture height:" + texture.height.ToString());
                    // Either dimension at or below AvatarSnapshotSize counts as invalid. The
                    // texture is destroyed and the callbacks are held back, so requesters only
                    // hear about a later successful attempt.
                    if (texture.width <= AvatarSnapshotSize || texture.height <= AvatarSnapshotSize)
                    {
                        Debug.LogError("[RequestSnapshotHelper] Load invalid texture data! retryCount:" + retryCount.ToString());
                        GameObject.Destroy(texture);
                        texture = null;
                        retryCount++;
                        isRetry = true;
                    }
                    else
                    {
                        // Subclasses store the texture here before requesters receive it, so a
                        // callback reading the user's AvatarSnapshot already sees the new texture.
                        InvokeCallback(texture, avatarData);

                        int genderIdx = avatarData.ModelData.CustomizationData.gender;
                        succCallback?.Invoke(texture, genderIdx, false);
                    }
                }
                else
                {
                    // A null texture invokes neither callback and ends the request without a
                    // retry.
                    Debug.Log("[OnGetAvatarSnapshotSucceed] Texture is null.");
                }
                // With isRetry set, the manager keeps this helper and its callbacks and downloads
                // again. On the third undersized result RetryCount reaches 3, so the entry is
                // removed and neither callback is invoked.
                VRMeetingAvatarSnapshotManager.instance.OnRequestDataFinished(avatarId, isRetry);
            }

            private void OnGetAvatarSnapshotFailed(string errorMessage)
            {
                Debug.Log("[OnGetAvatarSnapshotFailed] " + errorMessage);
                // Every combined failure handler receives the message, and the request is then
                // removed so a later call starts a fresh download.
                failedCallback.Invoke(errorMessage);
                VRMeetingAvatarSnapshotManager.instance.OnRequestDataFinished(avatarId);
            }
        }

        /// <summary>
        /// Used for the local user's custom avatar; a valid download becomes the user's
        /// AvatarSnapshot together with its UpdateTime for cache checks.
        /// </summary>
        class RequestSelfSnapshotHelper : RequestSnapshotHelper
        {
            public RequestSelfSnapshotHelper(long avatarId, Action<Texture2D, int, bool> succCallback, Action<string> failedCallback) : 
                base(avatarId, succCallback, failedCallback)
            {
            }

            protected override void InvokeCallback(Texture2D texture, LanneVoData avatarData)
            {
                // avatarId is the protected base field, the same key the request is tracked under.
                VRMeetingAvatarSnapshotManager.instance.SaveAvatarSnapshot(avatarId, texture, avatarData.UpdateTime);
            }
        }

        /// <summary>
        /// Used for another user's avatar; the texture is stored on that online user, together with
        /// the gender read from the avatar data.
        /// </summary>
        class RequestOtherUserSnapshotHelper : RequestSnapshotHelper
        {
            private string userId;
            public RequestOtherUserSnapshotHelper(string userId, long avatarId, Action<Texture2D, int, bool> succCallback, Action<string> failedCallback) : 
                base(avatarId, succCallback, failedCallback)
            {
                this.userId = userId;
            }
            
            protected override void InvokeCallback(Texture2D texture, LanneVoData avatarData)
            {
                int genderIdx = avatarData.ModelData.CustomizationData.gender;
                VRMeetingAvatarSnapshotManager.instance.SaveAvatarSnapshot(userId, texture, genderIdx);
            }
        }
        #endregion

        #region Avatar Texture
        /// <summary>
        /// Overwrites any instance the lazy getter found, so the most recently awakened component
        /// becomes the singleton.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            foreach (var headSetDerverDate in headSetDeviceDatas)
            {
                headSetDeviceIconTable.Add(headSetDerverDate.headSetDevice, headSetDerverDate.deviceIcon);
            }
        }

        /// <summary>
        /// Resolution order: a non-negative AvatarIndex selects a Facial preset; otherwise a
        /// non-empty AvatarId uses the user's cached AvatarSnapshot or a shared download; otherwise
        /// failure is reported immediately.
        /// </summary>
        public void LoadAvatarSnapshot(User user,
            Action<Texture2D, int, bool> succCallback,
            Action<string> failedCallback)
        {
            var avatarIndex = user.AvatarInfo.AvatarIndex;
            if (avatarIndex >= 0 )
            {
                var snapshotData = GetHandmadeAvatarSnapshotData(AvatarType.Facial, avatarIndex);
                // Preset results are delivered synchronously, before this method returns.
                succCallback?.Invoke(snapshotData.snapshotTex, snapshotData.genderIdx, true);
            }
            else if (!string.IsNullOrEmpty(user.AvatarInfo.AvatarId))
            {
                // Int64.Parse throws FormatException or OverflowException for a non-numeric or
                // out-of-range AvatarId.
                var avatarId = Int64.Parse(user.AvatarInfo.AvatarId);
                var userId = user.Profile.Id;
                if (user.AvatarInfo.AvatarSnapshot != null)
                {
                    Debug.Log("[LoadAvatarSnapshot] From cache data. userId:" + userId + " avatarId:" + avatarId.ToString());
                    var texture = user.AvatarInfo.AvatarSnapshot;
                    int genderIdx = user.AvatarInfo.CurrentUsedAvatarData.gender;
                    // A snapshot stored on the user by an earlier download is returned
                    // synchronously, with the gender from CurrentUsedAvatarData.
                    succCallback?.Invoke(texture, genderIdx, false);
                }
                else
                {
                    if (requestDataTable.ContainsKey(avatarId))
                    {
                        Debug.Log("[LoadAvatarSnapshot] Add duplicate request. userId:" + userId + " avatarId:" + avatarId.ToString());
                        requestDataTable[avatarId].AddRequester(succCallback, failedCallback);
                    }
                    else
                    {
                        // The other-user helper writes the result onto this user when it arrives,
                        // so the next call takes the cached branch above.
                        RequestSnapshotHelper requestDataHelper = new RequestOtherUserSnapshotHelper(userId, avatarId, succCallback, failedCallback);
                        requestDataHelper.RequestSnapshot();
                        requestDataTable.Add(avatarId, requestDataHelper);
                    }
                }
            }
            else
            {
                var errMsg = "AvatarIndex or AvatarId is invaild";
                Debug.LogError("[OnGetAvatarSnapshotFailed] " + errMsg);
                failedCallback.Invoke(errMsg);
            }
        }
        /// <summary>
        /// Same resolution as the User overload but without the cached-texture check, so every
        /// non-preset call joins or starts a download. Any avatarId from 0 upward is accepted.
        /// </summary>
        public void LoadAvatarSnapshot(string userId, int avatarIndex, long avatarId, 
            Action<Texture2D, int, bool> succCallback,
            Action<string> failedCallback)
        {
            if (avatarIndex >= 0 )
            {
                var snapshotData = GetHandmadeAvatarSnapshotData(AvatarType.Facial, avatarIndex);
                succCallback?.Invoke(snapshotData.snapshotTex, snapshotData.genderIdx, true);
            }
            else if (avatarId >= 0)
            {
                if (requestDataTable.ContainsKey(avatarId))
                {
                    Debug.Log("[LoadAvatarSnapshot] Add duplicate request. userId:" + userId + " avatarId:" + avatarId.ToString());
                    requestDataTable[avatarId].AddRequester(succCallback, failedCallback);
                }
                else
                {
                    RequestSnapshotHelper requestDataHelper = new RequestOtherUserSnapshotHelper(userId, avatarId, succCallback, failedCallback);
                    requestDataHelper.RequestSnapshot();
                    requestDataTable.Add(avatarId, requestDataHelper);
                }
            }
            else
            {
                var errMsg = "AvatarIndex or AvatarId is invaild";
                Debug.LogError("[OnGetAvatarSnapshotFailed] " + errMsg);
                failedCallback.Invoke(errMsg);
            }
        }

        /// <summary>
        /// For the local user: custom avatars are compared against selfAvatarCacheData using the
        /// creator manager's CurrentAvatarData, not only the presence of a stored texture.
        /// </summary>
        public void LoadSelfAvatarSnapshotFromCache(Action<Texture2D, int, bool> succCallback,
            Action<string> failedCallback)
        {
            var user = VRMeetingDataManager.instance.UsersData.Me;
            var userId = user.Profile.Id;
            var avatarIndex = user.AvatarInfo.AvatarIndex;
            if (avatarIndex >= 0)
            {
                var snapshotData = GetHandmadeAvatarSnapshotData(AvatarType.Facial, avatarIndex);
                succCallback?.Invoke(snapshotData.snapshotTex, snapshotData.genderIdx, true);
            }
            else if (!string.IsNullOrEmpty(user.AvatarInfo.AvatarId))
            {
                var avatarData = VRMeetingAvatarCreatorManager.instance.CurrentAvatarData;
                var avatarId = avatarData.Id.Value;
                // Reuse requires the cached id and UpdateTime to match the current avatar data, so
                // editing the avatar forces a fresh download.
                if (CheckToUseCachedSnapshot(avatarData))
                {
                    Debug.Log("[LoadSelfAvatarSnapshotFromCache] From cache data. avatarId:" + avatarId.ToString());
                    var texture = user.AvatarInfo.AvatarSnapshot;
                    int genderIdx = avatarData.ModelData.CustomizationData.gender;
                    succCallback?.Invoke(texture, genderIdx, false);
                }
                else
                {
                    if (requestDataTable.ContainsKey(avatarId))
                    {
                        Debug.Log("[LoadSelfAvatarSnapshotFromCache] Add duplicate request. avatarId:" + avatarId.ToString());
                        requestDataTable[avatarId].AddRequester(succCallback, failedCallback);
                    }
                    else
                    {
                        // The self helper refreshes AvatarSnapshot and selfAvatarCacheData on
                        // success, which lets the next call hit the cache.
                        RequestSnapshotHelper requestDataHelper = new RequestSelfSnapshotHelper(avatarId, succCallback, failedCallback);
                        requestDataHelper.RequestSnapshot();
                        requestDataTable.Add(avatarId, requestDataHelper);
                    }
                }
            }
            else
            {
                var errMsg = "AvatarIndex or AvatarId is invaild";
                Debug.LogError("[OnGetAvatarSnapshotFailed] " + errMsg);
                failedCallback.Invoke(errMsg);
            }
        }

        /// <summary>
        /// Loads the snapshot for the given avatar data without the preset-index check. A new
        /// request uses the base helper, whose empty InvokeCallback leaves AvatarSnapshot and
        /// selfAvatarCacheData unchanged.
        /// </summary>
        public void LoadSelfAvatarSnapshot(LanneVoData avatarData,
            Action<Texture2D, int, bool> succCallback,
            Action<string> failedCallback)
        {
            var avatarId = avatarData.Id.Value;
            if (CheckToUseCachedSnapshot(avatarData))
            {
                Debug.Log("[LoadSelfAvatarSnapshot] From cache data. avatarId:" + avatarId.ToString());
                var texture = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarSnapshot;
                int genderIdx = avatarData.ModelData.CustomizationData.gender;
                succCallback?.Invoke(texture, genderIdx, false);
            }
            else
            {
                RequestSnapshotHelper requestDataHelper;
                // A self request already pending under this avatarId, started from any load
                // method, is joined and keeps that helper's type.
                if (requestDataTable.ContainsKey(avatarId))
                {
                    Debug.Log("[LoadSelfAvatarSnapshot] Add duplicate request. avatarId:" + avatarId.ToString());
                    requestDataHelper = requestDataTable[avatarId];
                    requestDataHelper.AddRequester(succCallback, failedCallback);
                }
                else
                {
                    requestDataHelper = new RequestSnapshotHelper(avatarId, succCallback, failedCallback);
                    requestDataHelper.RequestSnapshot();
                    requestDataTable.Add(avatarId, requestDataHelper);
                }
            }
        }

        /// <summary>
        /// False when either side is null; otherwise true only when both the avatar id and the
        /// UpdateTime equal the recorded values.
        /// </summary>
        private bool CheckToUseCachedSnapshot(LanneVoData avatarData)
        {
            if (avatarData == null || selfAvatarCacheData == null)
                return false;
            return avatarData.Id == selfAvatarCacheData.avatarId && avatarData.UpdateTime == selfAvatarCacheData.updateTime;
        }

        /// <summary>
        /// Shared end point for every helper. Only an undersized-texture result with RetryCount
        /// below MaxRetryCount keeps the entry; anything else removes it.
        /// </summary>
        private void OnRequestDataFinished(long requestId, bool isRetry = false)
        {
            if (requestDataTable.ContainsKey(requestId))
            {
                var requestData = requestDataTable[requestId];
                if (isRetry && requestData.RetryCount < MaxRetryCount)
                {
                    Debug.Log("[OnRequestDataFinished] Retry:" + requestId.ToString());
                    // The retry is started on the next frame through a coroutine instead of being
                    // called directly from inside the download callback.
                    StartCoroutine(RetryRequestSnapshot(requestData));
                }
                else
                {
                    requestDataTable.Remove(requestId);
                    Debug.Log("[OnRequestDataFinished] " + requestId.ToString());
                }
            }
            else
            {
                Debug.LogError("Avatar snapshot request not found!");
            }
        }

        /// <summary>
        /// Waits one frame, then reissues the download with the same helper, keeping its combined
        /// callbacks and RetryCount.
        /// </summary>
        private IEnumerator RetryRequestSnapshot(RequestSnapshotHelper requestDataHelper)
        {
            yield return null;
            requestDataHelper.RequestSnapshot();
        }

        private void SaveAvatarSnapshot(long avatarId, Texture2D texture, long updateTime)
        {
            Debug.Log("[SaveAvatarSnapshot] avatarId:" + avatarId.ToString());
            var me = VRMeetingDataManager.instance.UsersData.Me;
            // The previous snapshot texture is destroyed before being replaced so it is not left
            // orphaned in memory.
            if (me.AvatarInfo.AvatarSnapshot != null)
            {
                GameObject.Destroy(me.AvatarInfo.AvatarSnapshot);
            }
            me.AvatarInfo.AvatarSnapshot = texture;
            // Records which avatar version the stored texture matches; CheckToUseCachedSnapshot
            // relies on this pair.
            selfAvatarCacheData = new SelfCustomAvatarCacheData(avatarId, updateTime);
        }

        private void SaveAvatarSnapshot(string userId, Texture2D texture, int gender)
        {
            Debug.Log("[SaveAvatarSnapshot] userId:" + userId);
            // Users who went offline while the download was pending are skipped with a warning;
            // their requesters still receive the texture through the helper's callbacks.
            var user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            if (user != null)
            {
                if (user.AvatarInfo.AvatarSnapshot != null)
                {
                    GameObject.Destroy(user.AvatarInfo.AvatarSnapshot);
                }
                // The data is read, its gender changed, then assigned back, so the change reaches
                // AvatarInfo even when the property returns a copy.
                var curAvatarData = user.AvatarInfo.CurrentUsedAvatarData;
                curAvatarData.gender = gender;
                user.AvatarInfo.CurrentUsedAvatarData = curAvatarData;
                user.AvatarInfo.AvatarSnapshot = texture;
            }
            else
            {
                Debug.LogWarning("[SaveAvatarSnapshot] User not online! userId:" + userId);
            }
        }

        /// <summary>
        /// Maps the snapshot into the shader's region of interest. The aspect ratio r =
        /// width/height sets RoiScaleV = r and RoiV = 1 - r*0.5: a 256x512 texture gives r = 0.5
        /// and RoiV = 0.75, while a square texture gives RoiV = 0.5 and a scale of 1.
        /// </summary>
        public static void SetupAvatarTexture(Texture2D texture, Material material, int genderIdx, bool isDefaulAvatar)
        {
            float ratioTexture = (float)texture.width / (float)texture.height;
            material.SetTexture("_TiledTex", texture);
            material.SetFloat("_RoiU", DefaultSnapshotHeadCenterUV);
            // Vertical flipped because the texture object is upside down when rotated
            float roiV = 1.0f - ratioTexture * DefaultSnapshotHeadCenterUV;
            material.SetFloat("_RoiV", roiV);
            material.SetFloat("_RoiScaleU", DefaultSnapshotHeadScaleUV);
            material.SetFloat("_RoiScaleV", ratioTexture);
        }

        /// <summary>
        /// Shows the texture in a UI Image scaled to the Image's current rect height. With a height
        /// of 100 and a 256x512 texture, ratio = 100/256 ≈ 0.39 and the offset is (256-512)/2 *
        /// 0.39 = -50, giving a 100x200 image shifted down 50. A square texture gets no offset.
        /// </summary>
        public static void SetupAvatarTexture(Texture2D texture, Image image, int genderIdx, bool isDefaulAvatar)
        {
            RectTransform rtf = image.gameObject.GetComponent<RectTransform>();
            
            #region European header
            float ratio = rtf.rect.height / texture.width;
            float moving = (texture.width - texture.height) / 2f * ratio;
            Vector2 position = new Vector2(0, moving);
            // turn the texture to Sprite (required in Canvas)
            Rect r = new Rect(0, 0, texture.width, texture.height);
            Vector2 pivot = new Vector2(0.5f, 0.5f);
            // Each call creates a new Sprite over the whole texture with a centered pivot; earlier
            // sprites are not destroyed here.
            image.sprite = Sprite.Create(texture, r, pivot);
            // Reset position (since the image is not centered)
            rtf.anchorMax = new Vector2(0.5f, 0.5f);
            rtf.anchorMin = new Vector2(0.5f, 0.5f);
            // sizeDelta uses the raw pixel size, and localScale below then shrinks it by ratio, so
            // the on-screen width equals the rect's original height.
            rtf.sizeDelta = new Vector2(texture.width, texture.height);
            rtf.anchoredPosition = position;
            // scale (to keep the same height)
            rtf.localScale = new Vector3(ratio, ratio, 1);
            #endregion European header
        }

        /// <summary>
        /// Returns null when nothing matches, including an out-of-range preset index; the Load
        /// methods' preset branches read the result's fields without a null check.
        /// </summary>
        public HandmadeAvatarSnapshotData GetHandmadeAvatarSnapshotData(AvatarType avatarType, int idx)
        {
            foreach (var data in handmadeAvatarSnapshotDatas)
            {
                if (data.avatarType == avatarType && data.index == idx)
                {
                    return data;
                }
            }
            return null;
        }

        public Sprite LoadHeadSetDeviceIcon(VRHeadSetDevice headSetDevice)
        {
            // An unknown device falls back to the NotDefined icon. If NotDefined itself was never
            // configured, this indexer throws KeyNotFoundException.
            if (!headSetDeviceIconTable.ContainsKey(headSetDevice))
            {
                Debug.LogError("[LoadHeadSetDeviceIcon] Unsupported headSetDevice: " + headSetDevice);
                return headSetDeviceIconTable[VRHeadSetDevice.NotDefined];
            }
            return headSetDeviceIconTable[headSetDevice];
        }
        #endregion Avatar Texture
    }
}

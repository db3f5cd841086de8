/*
 * Wraps the avatar data manager and the avatar creator for the meeting app. Awake binds the server
 * avatar service, and every later list, download, upload, activation or generation request is
 * forwarded with the local user's profile token read from the data manager singleton. After a list
 * download or an activation, the current avatar's id and index are copied into the local user's
 * AvatarInfo. Generation fills preset model data from bundled JSON text assets, waits for the data
 * to be ready, then builds the avatar and places it at the requested pose. Clothing calls apply
 * decorator changes to the self avatar owned by VRMeetingAvatarManager.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using LanneVo.AvatarData;
using LanneVo.AvatarCreator;
using LanneVo.Networking;
using LanneVo;

namespace VRMeeting
{
    public class VRMeetingAvatarCreatorManager : MonoBehaviour
    {
        /// <summary>
        /// Cached singleton, found lazily by instance. Unity treats a destroyed component as false,
        /// so a destroyed cache causes a fresh scene search.
        /// </summary>
        private static VRMeetingAvatarCreatorManager avatarCreatorMgr = null;
        private static readonly string TAG = typeof(VRMeetingAvatarCreatorManager).Name;
        /// <summary>
        /// Pushed into AvatarCreatorManager.Quality once, during InitialViveService, so it applies
        /// to every avatar built after Awake.
        /// </summary>
        const RenderingQuality quality = RenderingQuality.Lv1_SD_Phone;

        /// <summary>
        /// Level of detail for the local user's avatar. GenerateAvatar picks this one when isSelf
        /// is true and GenerateLod otherwise. Both are static and shared by every instance.
        /// </summary>
        private static AvatarGenerateLod GenerateSelfLod = AvatarGenerateLod.Preview;
        private static AvatarGenerateLod GenerateLod = AvatarGenerateLod.Preview;


        [SerializeField] private AvatarCreatorManager avatarCreatorManager;
        [SerializeField] private AvatarDataManager avatarDataManager;
        [SerializeField] private ViveServerAvatarService serverAvatarService;
        [SerializeField] private ViveDownloadService downloadService;

        /// <summary>
        /// JSON text assets of preset model data, indexed from zero. GetPresetAvatarModelData
        /// parses one on every call, so each caller gets its own struct copy.
        /// </summary>
        [SerializeField] private TextAsset[] presetAvatarDataList;
        public static VRMeetingAvatarCreatorManager instance
        {
            // Searches the scene only when the cache is empty. When no active instance exists, it
            // logs an error and still returns null.
            get {
                if (!avatarCreatorMgr) {
                    avatarCreatorMgr = FindObjectOfType(typeof(VRMeetingAvatarCreatorManager)) as VRMeetingAvatarCreatorManager;
                    if (!avatarCreatorMgr)
                    {
                        Debug.LogError("There need to be one active VRMeetingAvatarCreatorManager script on a GameObject in your scene.");
                    }
                }
                return avatarCreatorMgr;
            }
        }

        void Awake()
        {
            // Binds the server service before any request can reach avatarDataManager. The debug
            // menu is registered under the same key that OnDestroy removes.
            Debug.Log($"[{TAG}::Awake]");
            InitialViveService();
            DebugGUIMenuManager.RegisterGUIMenuFunc("AvatarCreator", UpdateGUIMenu);
        }

        private void OnDestroy()
        {
            DebugGUIMenuManager.UnregisterGUIMenuFunc("AvatarCreator");
        }

        /// <summary>
        /// Draws one label and one Delete button per avatar in the debug GUI. Entries that are null
        /// or have no Id are skipped, so they get no button. A click deletes that avatar on the
        /// server through DeleteAvatar.
        /// </summary>
        private void UpdateGUIMenu()
        {
            List<LanneVoData> avatarList = avatarDataManager?.AvatarDataList;
            if (avatarList != null)
            {
                GUILayout.Label("================Avatar list================");
                for (int i = 0; i < avatarList.Count; i++)
                {
                    LanneVoData avatarData = avatarList[i];
                    if (avatarData == null) continue;
                    if (avatarData.Id == null) continue;
                    GUILayout.Label($"Id: {avatarData.Id} Type: {avatarData.DataType} AvatarIndex: {avatarData.ModelData.AvatarIndex}");
                    if (GUILayout.Button("Delete"))
                    {
                        DeleteAvatar(avatarData);
                    }
                }
            }
        }

        private void DeleteAvatar(LanneVoData avatarData)
        {
            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.DeleteAvatar(accessToken, avatarData);
        }

        void InitialViveService()
        {
            // Forces the server selection to production and reloads the settings; only then does
            // the service reload, so it reads the new selection. The data manager is initialized
            // last, with both services. serverUrlSettings is expected to be the selection-capable
            // settings type.
            ServerUrlSettingsWithSelection settings = serverAvatarService.serverUrlSettings as ServerUrlSettingsWithSelection;
            settings.serverOption = ServerUrlSettingsWithSelection.ServerOption.PRODUCTION;
            Debug.Log($"[{TAG}::InitialViveService] ServerOption: {settings.serverOption}");
            settings.Reload();
            serverAvatarService.ReloadServerSettings();
            avatarDataManager.Init(serverAvatarService, downloadService);
            AvatarCreatorManager.Quality = quality;
            Debug.Log($"[{TAG}::InitialViveService] Rendering quality: {quality}");
        }

        /// <summary>
        /// These properties read straight through to avatarDataManager. Without one, the data and
        /// the list are null and the status is NotExist.
        /// </summary>
        public LanneVoData CurrentAvatarData => avatarDataManager?.CurrentAvatarData;
        public List<LanneVoData> AvatarDataList => avatarDataManager?.AvatarDataList;
        public LanneVoData.AvatarDataStatus AvatarProfileStatus => (avatarDataManager == null) ? LanneVoData.AvatarDataStatus.NotExist : avatarDataManager.AvatarProfileStatus;

        /// <summary>
        /// Fetches the user's avatar list. On Success, the manager's current avatar id and index
        /// are copied into the local user's AvatarInfo. On NoData, preset index 0 becomes current
        /// and only the index is stored. Any other status is logged and passed to onFailed with its
        /// status and message. If avatarDataManager is missing, neither callback runs.
        /// </summary>
        public void DownloadAvatarList(Action onSucceeded, Action<string> onFailed)
        {
            Debug.Log($"[{TAG}::DownloadAvatarList]");

            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.GetAvatarList(accessToken, (AvatarDataManager.RequestStatus status, string msg)=> {
                if (status == AvatarDataManager.RequestStatus.Success)
                {
                    string id = CurrentAvatarData.Id.Value.ToString();
                    int index = CurrentAvatarData.ModelData.AvatarIndex;
                    Debug.Log($"[{TAG}::DownloadAvatarList] Current avatar id: {id} index: {index}");
                    VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = id;
                    VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = index;
                    onSucceeded();
                }
                else if (status == AvatarDataManager.RequestStatus.NoData)
                {
                    // Generate a default avatar
                    int avatarIndex = 0;
                    // Current data becomes a preset with id -1 and no model data; GenerateAvatar
                    // fills in the JSON model later.
                    UpdateCurrentAvatarDataByAvatarIndex(avatarIndex);
                    VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = avatarIndex;
                    onSucceeded();
                }
                else
                {
                    Debug.LogError($"[{TAG}::DownloadAvatarList] Get avatar list failed! status: {status} msg: {msg}");
                    onFailed($"DownloadAvatarList failed! status: {status} msg: {msg}");
                }
            });
        }

        /// <summary>
        /// Forwards the call with the user's token; isDownloadBinaryData is passed through
        /// unchanged.
        /// </summary>
        public void DownloadAvatarData(long avatarId, Action<AvatarDataManager.RequestStatus, LanneVoData, string> downloadCallback, bool isDownloadBinaryData)
        {
            Debug.Log($"[{TAG}::DownloadAvatarData]");
            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.DownloadAvatarData(accessToken, avatarId, downloadCallback, isDownloadBinaryData);
        }

        /// <summary>
        /// Tries the head icon first. If that fails, the same id is retried as a full snapshot with
        /// the caller's callbacks, so the failure callback fires only when both downloads fail.
        /// </summary>
        public void DownloadAvatarSnapshot(long id, Action<Texture2D> onDownloadAvatarSnapshotSucceededCallback, Action<string> onDownloadAvatarSnapshotFailedCallback)
        {
            Debug.Log($"[{TAG}::DownloadAvatarSnapshot] avatarId:{id}");
            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.DownloadAvatarHeadIcon(accessToken, id, onDownloadAvatarSnapshotSucceededCallback,
                (string msg) =>
                {
                    Debug.Log($"[{TAG}::DownloadAvatarSnapshot] DownloadAvatarHeadIcon failed");
                    avatarDataManager?.DownloadAvatarSnapshot(accessToken, id, onDownloadAvatarSnapshotSucceededCallback, onDownloadAvatarSnapshotFailedCallback);
                }
            );
        }

        /// <summary>
        /// The success callback receives CurrentAvatarData as it reads when the upload finishes,
        /// not as it read when the call was made.
        /// </summary>
        public void UploadCurrentAvatarData(Action<LanneVoData> onUploadAvatarDataSucceeded, Action<string> onUploadAvatarDataFailed)
        {
            Debug.Log($"[{TAG}::UploadCurrentAvatarData]");

            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.UploadCurrentAvatarData(accessToken, () =>
            {
                onUploadAvatarDataSucceeded(CurrentAvatarData);
            }, onUploadAvatarDataFailed);
        }

        /// <summary>
        /// Once the server accepts the current avatar as active, its id and index are written into
        /// the local user's AvatarInfo, the same way a successful list download does.
        /// </summary>
        public void UploadCurrentAvatarAsActivated(Action onSetAsActiveAvatarSucceeded, Action<string> onSetAsActiveAvatarFailed)
        {
            Debug.Log($"[{TAG}::UploadCurrentAvatarAsActivated]");
            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.UploadCurrentAvatarAsActivated(accessToken, () =>
            {
                string id = CurrentAvatarData.Id.Value.ToString();
                int index = CurrentAvatarData.ModelData.AvatarIndex;
                Debug.Log($"[{TAG}::UploadCurrentAvatarAsActivated] Current avatar id: {id} index: {index}");
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = id;
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = index;
                onSetAsActiveAvatarSucceeded();
            }, onSetAsActiveAvatarFailed);
        }

        /// <summary>
        /// Prepares and builds one avatar. Preset data first gets its customization from the
        /// bundled JSON, then EnsureAvatarDataReady runs. The generator is called only on Success,
        /// and the built object is moved to the spawn pose before onGenerateAvatarSucceeded runs.
        /// Every failure ends in onGenerateAvatarFailed with a message.
        /// </summary>
        public void GenerateAvatar(LanneVoData avatarData, bool isSelf, Vector3 spawnPosition, Quaternion spawnRotation, Action<GameObject, LanneVoData> onGenerateAvatarSucceeded, Action<string> onGenerateAvatarFailed)
        {
            Debug.Log($"[{TAG}::GenerateAvatar]");

            if (avatarData.DataType == AvatarType.Preset)
            {
                if (avatarData.ModelData.AvatarIndex >= 0)
                {
                    Debug.Log($"[{TAG}::GenerateAvatar] Assign CustomizationData from preset avatar data. AvatarIndex: {avatarData.ModelData.AvatarIndex}");

                    // A non-negative AvatarIndex takes priority and is read as a zero-based index
                    // into presetAvatarDataList, overwriting any existing customization.
                    int index = avatarData.ModelData.AvatarIndex;
                    avatarData.ModelData.CustomizationData = GetPresetAvatarModelData(index).Value;
                }
                else if (avatarData.ModelData.CustomizationData.presetIndex > 0)
                {
                    Debug.Log($"[{TAG}::GenerateAvatar] Assign CustomizationData from preset avatar data. presetIndex: {avatarData.ModelData.CustomizationData.presetIndex}");

                    // Otherwise presetIndex is read as one-based: presetIndex 3 loads
                    // presetAvatarDataList[2], and the copy keeps presetIndex 3. A presetIndex of
                    // 0 or less leaves the customization untouched.
                    int index = avatarData.ModelData.CustomizationData.presetIndex;
                    LanneVoModelData presetAvatarModelData = (LanneVoModelData)GetPresetAvatarModelData(index - 1);
                    presetAvatarModelData.presetIndex = index;
                    avatarData.ModelData.CustomizationData = presetAvatarModelData;
                }
            }


            avatarDataManager?.EnsureAvatarDataReady(avatarData, (AvatarDataManager.RequestStatus requestStatus, string msg) =>
            {
                if (requestStatus == AvatarDataManager.RequestStatus.Success)
                {
                    Debug.Log($"[{TAG}::GenerateAvatar] EnsureAvatarDataReady success");
                    // isSelf only chooses the level of detail; both static values are read at call
                    // time.
                    AvatarGenerateLod generateLod = isSelf ? GenerateSelfLod : GenerateLod;
                    avatarCreatorManager.Generator.GenerateAvatar(avatarData, generateLod, ((AvatarBase generatedAvatarBase) =>
                    {
                        Debug.Log($"[{TAG}::GenerateAvatar] GenerateAvatar success");
                        generatedAvatarBase.gameObject.transform.position = spawnPosition;
                        generatedAvatarBase.gameObject.transform.rotation = spawnRotation;
                        onGenerateAvatarSucceeded(generatedAvatarBase.gameObject, avatarData);
                    }), (string errorMsg) =>
                    {
                        // On this path requestStatus is the readiness status, which is always
                        // Success here; the real failure is in errorMsg.
                        Debug.LogError($"[{TAG}::GenerateAvatar] GenerateAvatar failed! status: {requestStatus} msg: {errorMsg}");
                        onGenerateAvatarFailed($"GenerateAvatar failed! status: {requestStatus} msg: {errorMsg}");
                    });
                }
                else
                {
                    Debug.LogError($"[{TAG}::GenerateAvatar] DownloadAvatarBinaryData failed! status: {requestStatus} msg: {msg}");
                    onGenerateAvatarFailed($"DownloadAvatarBinaryData failed! status: {requestStatus} msg: {msg}");
                }
            });
        }

        /// <summary>
        /// Downloads the avatar record without binary data, then hands it to GenerateAvatar, whose
        /// EnsureAvatarDataReady step prepares the rest. Generation failures are re-labelled with
        /// this method's tag before they reach the caller.
        /// </summary>
        public void GenerateAvatarByAvatarId(long avatarId, bool isSelf, Vector3 spawnPosition, Quaternion spawnRotation, Action<GameObject, LanneVoData> onGenerateAvatarSucceeded, Action<string> onGenerateAvatarFailed)
        {
            Debug.Log($"[{TAG}::GenerateAvatarByAvatarId] avatarId: {avatarId}");
            string accessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            avatarDataManager?.DownloadAvatarData(accessToken, avatarId, (AvatarDataManager.RequestStatus requestStatus, LanneVoData avatarData, string msg) =>
            {
                if (requestStatus == AvatarDataManager.RequestStatus.Success)
                {
                    Debug.Log($"[{TAG}::GenerateAvatarByAvatarId] DownloadAvatarData success");
                    GenerateAvatar(avatarData, isSelf, spawnPosition, spawnRotation, onGenerateAvatarSucceeded, (string errorMsg) =>
                    {
                        Debug.LogError($"[{TAG}::GenerateAvatarByAvatarId] GenerateAvatar failed! status: {requestStatus} msg: {errorMsg}");
                        onGenerateAvatarFailed($"GenerateAvatar failed! status: {requestStatus} msg: {errorMsg}");
                    });
                }
                else
                {
                    Debug.LogError($"[{TAG}::GenerateAvatarByAvatarId] DownloadAvatarBinaryData failed! status: {requestStatus} msg: {msg}");
                    onGenerateAvatarFailed($"DownloadAvatarBinaryData failed! status: {requestStatus} msg: {msg}");
                }
            }, false);
        }

        public void GenerateAvatarByAvatarIndex(int avatarIndex, bool isSelf, Vector3 spawnPosition, Quaternion spawnRotation, Action<GameObject, LanneVoData> onGenerateAvatarSucceeded, Action<string> onGenerateAvatarFailed)
        {
            Debug.Log($"[{TAG}::GenerateAvatarByAvatarIndex] avatarIndex: {avatarIndex}");
            // Builds throwaway preset data with id 0 and no model data, so GenerateAvatar fills
            // the model from presetAvatarDataList[avatarIndex]. Nothing is stored as current.
            LanneVoData avatarData = new LanneVoData(0, null, null, AvatarType.Preset, new LanneVoIndexWithModelData(avatarIndex, (string)null), 0);
            GenerateAvatar(avatarData, isSelf, spawnPosition, spawnRotation, onGenerateAvatarSucceeded, (string errorMsg) =>
            {
                Debug.LogError($"[{TAG}::GenerateAvatarByAvatarIndex] GenerateAvatar failed! msg: {errorMsg}");
                onGenerateAvatarFailed($"GenerateAvatar failed! msg: {errorMsg}");
            });
        }

        /// <summary>
        /// Retries after a two-second wait in scaled time. The coroutine runs on this component, so
        /// disabling or destroying it cancels the pending retry.
        /// </summary>
        public void RetryGenerateAvatar(VRMeetingAvatar avatar)
        {
            StartCoroutine(CoroutineGenerateAvatar(avatar));
        }

        System.Collections.IEnumerator CoroutineGenerateAvatar(VRMeetingAvatar avatar)
        {
            yield return new WaitForSeconds(2.0f);
            avatar.GenerateAvatar();
        }

        public void SetAsCurrentAvatarData(long avatarId)
        {
            Debug.Log($"[{TAG}::SetAsCurrentAvatarData] avatarId: {avatarId}");
            avatarDataManager?.SetAsCurrentAvatarData(avatarId);
        }

        public void UpdateCurrentAvatarDataByAvatarIndex(int avatarIdx)
        {
            Debug.Log($"[{TAG}::UpdateCurrentAvatarDataByAvatarIndex] avatarIdx: {avatarIdx}");
            // Uses id -1 and no model data, so the record becomes current without loading the
            // preset JSON.
            LanneVoData avatarData = new LanneVoData(-1, null, null, AvatarType.Preset, new LanneVoIndexWithModelData(avatarIdx, (string)null), 0);
            avatarDataManager?.UpdateCurrentAvatarData(avatarData);
        }

        public void UpdateCurrentAvatarData(LanneVoData avatarData)
        {
            // Logs by id when there is one, otherwise by avatar index, then replaces the manager's
            // current avatar.
            if (avatarData.Id != null)
            {
                Debug.Log($"[{TAG}::UpdateCurrentAvatarData] id: {avatarData.Id} type: {avatarData.DataType}");
            }
            else
            {
                Debug.Log($"[{TAG}::UpdateCurrentAvatarData] avatarIdx: {avatarData.ModelData.AvatarIndex} type: {avatarData.DataType}");
            }
            avatarDataManager?.UpdateCurrentAvatarData(avatarData);
        }

        LanneVoModelData? GetPresetAvatarModelData(int avatarIndex)
        {
            // Returns null for an index outside the array, such as -1 or
            // presetAvatarDataList.Length. Otherwise the asset's text is parsed with Json.NET.
            if (avatarIndex < 0 || avatarIndex >= presetAvatarDataList.Length)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<LanneVoModelData>(presetAvatarDataList[avatarIndex].text);
        }

        /// <summary>
        /// Unlike the index-only builders above, this one embeds the parsed model data, so the
        /// result is complete without GenerateAvatar's preset step. An out-of-range index returns
        /// null.
        /// </summary>
        public LanneVoData GeneratePresetAvatarData(int avatarIndex)
        {
            LanneVoModelData? modelData = GetPresetAvatarModelData(avatarIndex);
            if (modelData == null)
            {
                return null;
            }
            return new LanneVoData(-1, null, null, AvatarType.Preset, new LanneVoIndexWithModelData(avatarIndex, modelData.Value), 0);
        }

        public void UpdateClothing(LanneVoModelData avatarData)
        {
            // Applies the upper body, lower body and feet from the model data to the self avatar's
            // AvatarBase; the self avatar must already be loaded.
            AvatarBase targetAvatarBase = VRMeetingAvatarManager.instance.SelfAvatar.avatarObj.GetComponent<AvatarBase>();
            
            avatarCreatorManager.Decorator.SetUpperbody(targetAvatarBase, avatarData);
            avatarCreatorManager.Decorator.SetLowerbody(targetAvatarBase, avatarData);
            avatarCreatorManager.Decorator.SetFeet(targetAvatarBase, avatarData);
            // Resets every object under the model root to the Avatar layer, including parts the
            // decorator just attached.
            LayerUtils.SetLayerRecursively(targetAvatarBase.ModelRoot, "Avatar");
        }

        /// <summary>
        /// Changes a single part. Part types other than the three handled skip the decorator and
        /// only get the layer reset.
        /// </summary>
        public void UpdateClothing(LanneVoModelData avatarData, AvatarPartsType partsType)
        {
            AvatarBase targetAvatarBase = VRMeetingAvatarManager.instance.SelfAvatar.avatarObj.GetComponent<AvatarBase>();
            
            switch(partsType)
            {
                case AvatarPartsType.Upperbody:
                    avatarCreatorManager.Decorator.SetUpperbody(targetAvatarBase, avatarData);
                    break;

                case AvatarPartsType.Lowerbody:
                    avatarCreatorManager.Decorator.SetLowerbody(targetAvatarBase, avatarData);
                    break;

                case AvatarPartsType.Feet:
                    avatarCreatorManager.Decorator.SetFeet(targetAvatarBase, avatarData);
                    break;                                

            }
            
            LayerUtils.SetLayerRecursively(targetAvatarBase.ModelRoot, "Avatar");
        }


    }
}

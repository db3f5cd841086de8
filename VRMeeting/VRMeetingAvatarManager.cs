/*
 * Keeps the local avatar and every remote player's avatar in step with tracking data. The local
 * avatar is built from the creator manager's current data; once it loads, the camera rig is scaled
 * so the user's measured standing or sitting head height maps onto the avatar's height. Remote
 * avatars are spawned, refreshed or destroyed in response to event bus messages. While they load
 * they sit in an unloaded map, and a scheduler limits how many generate at once. Each frame,
 * Update feeds live poses to the self avatar and network poses to the others, then ticks the
 * helpers created in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.HandTracking;
using UnityEngine;
using UnityEngine.SceneManagement;
using LanneVo;
using LanneVo.AvatarData;
using VRMeeting.Data;
using VRMeeting.Menu;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Users;

namespace VRMeeting {
    public class VRMeetingAvatarManager : MonoBehaviour {

        /// <summary>
        /// Unscaled standing head height in metres, used until a calibration records one;
        /// ClearCalibrationData returns to it.
        /// </summary>
        public static readonly float DefaultUserHeight = 1.7f;
        private static VRMeetingAvatarManager avatarMgr = null;
        /// <summary>
        /// Multiplier on measured heights in FitUserIntoAvatar; at 1.0 the measurements are used
        /// unchanged.
        /// </summary>
        private static readonly float PlayerHeightScaleFactor = 1.0f;
        /// <summary>
        /// Allowed range for the sit height as a fraction of the stand height in
        /// RecordSitPoseHeight. With a 1.7 m stand height, the accepted sit height is 0.85 to 1.36
        /// m.
        /// </summary>
        private static readonly float SitToStandHeightRatioMax = 0.8f;
        private static readonly float SitToStandHeightRatioMin = 0.5f;
        /// <summary>
        /// Sit height fraction used when no sit height has been recorded, or when the recording was
        /// too high.
        /// </summary>
        private static readonly float SitToStandHeightDefaultFactor = 0.8f;

        /// <summary>
        /// Same lazy lookup as the creator manager: it searches the scene when the cache is empty
        /// or destroyed. When none exists, it logs and returns null.
        /// </summary>
        public static VRMeetingAvatarManager instance {
            get {
                if (!avatarMgr) {
                    avatarMgr = FindObjectOfType (typeof (VRMeetingAvatarManager)) as VRMeetingAvatarManager;
                    if (!avatarMgr) {
                        Debug.LogError ("There need to be one active VRMeetingAvatarManager script on a GameObject in your scene.");
                    }
                }
                return avatarMgr;
            }
        }

        // Self user data.
        private float standPoseHmdHeight = DefaultUserHeight;
        /// <summary>
        /// Avatar height divided by the user's unscaled standing and sitting head heights, computed
        /// in FitUserIntoAvatar. AdjustCameraRigScale applies one of them to the rig.
        /// </summary>
        private float heightRatioAvatarToPlayerStandPose = 1.0f;
        private float heightRatioAvatarToPlayerSitPose = 1.0f;
        /// <summary>
        /// The field holds an unscaled height, and the getter multiplies it by the rig's world Y
        /// scale. With 1.7 stored and a rig scale of 0.94, it returns about 1.6. The setter stores
        /// its value as unscaled.
        /// </summary>
        public float StandPoseHmdHeight {
            get { return standPoseHmdHeight * VRSystem.instance.CameraRigRoot.transform.lossyScale.y; }
            set { standPoseHmdHeight = value; }
        }
        /// <summary>
        /// With no recorded sit height, this is the scaled stand height times 0.8. Otherwise the
        /// recorded value is scaled the same way.
        /// </summary>
        public float SitPoseHmdHeight {
            get { return sitPoseHmdHeight.HasValue == false ? (StandPoseHmdHeight * SitToStandHeightDefaultFactor) : (sitPoseHmdHeight.Value * VRSystem.instance.CameraRigRoot.transform.lossyScale.y); }
        }
        /// <summary>
        /// These divide the rig scale back out, giving the stored fields, or stand × 0.8 when no
        /// sit height was recorded.
        /// </summary>
        public float UnscaledStandPoseHmdHeight { get { return StandPoseHmdHeight / VRSystem.instance.CameraRigRoot.transform.lossyScale.y; } }
        public float UnscaledSitPoseHmdHeight { get { return SitPoseHmdHeight / VRSystem.instance.CameraRigRoot.transform.lossyScale.y; } }

        private bool isEnableAlwaysStandMode;
        /// <summary>
        /// Rescales the rig only when the value changes, because this flag decides whether a
        /// detected sit switches the rig to the sit ratio.
        /// </summary>
        public bool IsEnableAlwaysStandMode {
            get { return isEnableAlwaysStandMode; }
            set { if (isEnableAlwaysStandMode != value) { isEnableAlwaysStandMode = value; AdjustCameraRigScale(); } }
        }
        private bool isSitPoseDetected;
        /// <summary>
        /// Set every frame by the height adjuster. A change rescales the rig only while
        /// always-stand mode is on; otherwise the sit state does not affect the ratio.
        /// </summary>
        public bool IsSitPoseDetected {
            get { return isSitPoseDetected; }
            set { if (isSitPoseDetected != value) { isSitPoseDetected = value; if (isEnableAlwaysStandMode) { AdjustCameraRigScale(); } } }
        }
        private Vector3? playerLeftElbowPosition;
        /// <summary>
        /// Reads as null while there is no loaded self avatar. Update writes the elbow estimates
        /// here each frame, and the setter stores a new vector built from the value's components.
        /// </summary>
        public Vector3? PlayerLeftElbowPosition {
            get { return selfAvatar == null ? null : playerLeftElbowPosition; }
            set { playerLeftElbowPosition = new Vector3(value.Value.x, value.Value.y, value.Value.z); }
        }
        private Vector3? playerRightElbowPosition;
        public Vector3? PlayerRightElbowPosition {
            get { return selfAvatar == null ? null : playerRightElbowPosition; }
            set { playerRightElbowPosition = new Vector3(value.Value.x, value.Value.y, value.Value.z); }
        }
        public VRMeetingAvatar SelfAvatar {
            get { return selfAvatar; }
        }
        /// <summary>
        /// Holds only avatars that finished loading; those still loading sit in
        /// unloadedOtherPlayersAvatars, which is not exposed.
        /// </summary>
        public Dictionary<string, VRMeetingAvatar> OtherPlayersAvatars {
            get { return otherPlayersAvatars; }
        }
        public VRMeetingHMDHeightAdjuster HMDHeightAdjuster {
            get { return hmdHeightAdjuster; }
        }
        public UserHeightDetector UserHeightDetector {
            get { return userHeightDetector; }
        }
        public VRMeetingAvatarDebugInfoHandler DebugInfoHandler {
            get { return debugInfoHandler; }
        }

        /// <summary>
        /// Set by StartSyncOtherPlayersAvatars and cleared by
        /// StopSyncAndDestroyOtherPlayersAvatars. It gates the per-frame pose feed for remote
        /// avatars.
        /// </summary>
        private bool isSyncOthersAvatars;
        /// <summary>
        /// When set, this overrides every idle trigger for a VR self avatar; it is checked first in
        /// Update's idle expression.
        /// </summary>
        private bool isDisableSelfAvatarIdle;
        public bool IsDisableSelfAvatarIdle {
            get { return isDisableSelfAvatarIdle; }
            set { isDisableSelfAvatarIdle = value; }
        }
        private bool isForceSelfAvatarToIdle;
        /// <summary>
        /// Forces the VR self avatar to idle unless isDisableSelfAvatarIdle is set.
        /// </summary>
        public bool IsForceSelfAvatarToIdle {
            get { return isForceSelfAvatarToIdle; }
            set { isForceSelfAvatarToIdle = value; }
        }
        /// <summary>
        /// A self avatar that has been built but has not loaded yet; the load callback moves it
        /// into selfAvatar.
        /// </summary>
        private VRMeetingAvatar unloadedSelfAvatar;
        private VRMeetingAvatar selfAvatar;
        /// <summary>
        /// Remote avatars keyed by user id. Loading ones live here and loaded ones in
        /// otherPlayersAvatars; the load callback moves each entry from the first map to the
        /// second.
        /// </summary>
        private Dictionary<string, VRMeetingAvatar> unloadedOtherPlayersAvatars;
        private Dictionary<string, VRMeetingAvatar> otherPlayersAvatars;
        /// <summary>
        /// Reused buffers for the local rig, head and controller poses, refilled each frame by
        /// UpdateSelfAvatarTransformData.
        /// </summary>
        private TransformData selfRigData;
        private TransformData selfHmdData;
        private TransformData selfLeftControllerData;
        private TransformData selfRightControllerData;
        private VRMeetingRecalibrateHandler recalibrateHandler;
        private VRMeetingHMDHeightAdjuster hmdHeightAdjuster;
        private UserHeightDetector userHeightDetector;
        private VRMeetingAvatarDebugInfoHandler debugInfoHandler;
        /// <summary>
        /// Starts generation of queued remote avatars a few at a time; created in Start.
        /// </summary>
        private AvatarGenerationScheduler avatarGenerationScheduler;

        //--------------------------------------------
        // Avatar self
        //--------------------------------------------
        public void CreateSelfAvatar(int avatarIndex, Vector3 spawnPosition, Quaternion spawnRotation, bool isCombineMesh = false, bool isCombineShadowMesh = false, bool isPushElbowOffsetTowardOut = false, bool isForcedBodyCollisionDetection = false) {

            // Builds the local user's avatar from the creator manager's current data. An existing
            // self avatar, loading or loaded, is kept when its data is the same as the current
            // data by ==. Any other one is destroyed first, so calling this again after the
            // current data changes swaps the avatar.
            VRMeetingAvatar targetAvatar = null;
            if (unloadedSelfAvatar != null) {
                targetAvatar = unloadedSelfAvatar;
            }
            else if (selfAvatar != null) {
                targetAvatar = selfAvatar;
            }
            // Check if avatar is duplicated.
            if ( targetAvatar != null 
            && (targetAvatar.NewGenAvatarData == VRMeetingAvatarCreatorManager.instance.CurrentAvatarData)){ 
                Debug.Log("[VRMeetingAvatarManager::CreateSelfAvatar] Self avatar already exists. Don't create it again.");
                return;
            }
            DestroySelfAvatar();

            User userMe = VRMeetingDataManager.instance.UsersData.Me;

            Transform avatarRoot;
            Transform avatarRig;
            Transform avatarHmd;
            Transform avatarLeftController;
            Transform avatarRightController;
            string userId = userMe.Profile.Id;
            // The local user's tracking transforms are seeded from the live head and controllers.
            CreateAvatarTrackingTransforms(userId, out avatarRoot, out avatarRig, out avatarHmd, out avatarLeftController, out avatarRightController);

            bool isNeedToDisplayAvatar = true;
            // Promotes the avatar to selfAvatar and sizes the rig to it through FitUserIntoAvatar.
            // Only then are the IK frequency adjuster and the shadow added; the shadow appears one
            // second later.
            Action<VRMeetingAvatar> onAvatarLoadComplete = (VRMeetingAvatar avatar) => {
                unloadedSelfAvatar = null;
                selfAvatar = avatar;
                FitUserIntoAvatar();
                if (isNeedToDisplayAvatar == false) {
                    avatar.HideAvatarModel();
                    return;
                }
                StartCoroutine(DelayCreatingFakeShadow(avatar));
                AdaptiveIKFrequencyAdjuster adaptiveIKFrequencyAdjuster = avatar.avatarObj.AddComponent<AdaptiveIKFrequencyAdjuster>();
                adaptiveIKFrequencyAdjuster.SetAvatar(avatar.avatarController);
            };
            VRMeetingAvatar avatarTemp;
            // With no current data, the avatar falls back to preset index 0.
            if (VRMeetingAvatarCreatorManager.instance.CurrentAvatarData != null) {
                LanneVoData newAvatarData = VRMeetingAvatarCreatorManager.instance.CurrentAvatarData;
                Debug.Log($"AvatarDataManager.CurrentAvatarData id: {newAvatarData.Id} dataType: {newAvatarData.DataType}");
                avatarTemp = new VRMeetingAvatar.Builder(true, userId, avatarRoot, avatarRig, avatarHmd, avatarLeftController, avatarRightController,
                        isNeedToDisplayAvatar, true, spawnPosition, spawnRotation, isCombineMesh,
                        isCombineShadowMesh, isPushElbowOffsetTowardOut, isForcedBodyCollisionDetection, onAvatarLoadComplete
                        ).SetNewAvatarData(newAvatarData).Create(true);
            } else {
                Debug.LogError("[VRMeetingAvatarManager::CreateSelfAvatar] There is no avatar data and avatar index < 0.");
                avatarTemp = new VRMeetingAvatar.Builder(true, userId, avatarRoot, avatarRig, avatarHmd, avatarLeftController, avatarRightController,
                        isNeedToDisplayAvatar, true, spawnPosition, spawnRotation, isCombineMesh,
                        isCombineShadowMesh, isPushElbowOffsetTowardOut, isForcedBodyCollisionDetection, onAvatarLoadComplete
                        ).SetAvatarIndex(0).Create(true);
            }
            
            // An avatar still not loaded after Create stays in unloadedSelfAvatar, where Update
            // keeps feeding it poses. The self avatar is never handed to the generation scheduler.
            if (avatarTemp.IsAvatarLoaded == false) {
                unloadedSelfAvatar = avatarTemp;
            }
        }
        public void SetSelfClothColor(Color clothColor) {
        }
        /// <summary>
        /// Needs a loaded selfAvatar and the height adjuster from Start. Each ratio is avatar
        /// height over a user height: a 1.6 m avatar and a 1.7 m standing head give 0.941, and a
        /// 1.36 m sitting head gives 1.176. The rig is rescaled before SitHeight is read, because
        /// SitPoseHmdHeight multiplies by the new rig scale.
        /// </summary>
        public void FitUserIntoAvatar() {
            float userHeight = UnscaledStandPoseHmdHeight * PlayerHeightScaleFactor;
            float userSitHeight = UnscaledSitPoseHmdHeight * PlayerHeightScaleFactor;
            float avatarHeight = selfAvatar.avatarController.AvatarData.Height;
            heightRatioAvatarToPlayerStandPose = avatarHeight / userHeight;
            heightRatioAvatarToPlayerSitPose = avatarHeight / userSitHeight;
            AdjustCameraRigScale();
            // With scale 0.941 and no recorded sit height, this stores 1.7 × 0.941 × 0.8 ≈ 1.28.
            // The sit detector's threshold is refreshed afterwards.
            selfAvatar.avatarController.AvatarData.SitHeight = SitPoseHmdHeight;
            hmdHeightAdjuster.UpdateSitDetectingThreshold();
        }
        public void DestroySelfAvatar() {
            // Destroys and forgets both the loading and the loaded self avatar; does nothing when
            // neither is set.
            if (unloadedSelfAvatar != null) {
                unloadedSelfAvatar.DestroyAvatar();
                unloadedSelfAvatar = null;
            }
            if (selfAvatar != null) {
                selfAvatar.DestroyAvatar();
                selfAvatar = null;
            }
        }
        public void CalibrateSelfAvatar() {
            // Takes the current head height as the standing height and refits; does nothing
            // without a loaded self avatar.
            if (selfAvatar == null) {
                return;
            }
            RecordStandPoseHeight();
            FitUserIntoAvatar();
        }

        public void SetStandHeight(float height) {
            // These store unscaled heights and mirror them into the local user's data without
            // touching the rig. The new values take effect at the next FitUserIntoAvatar.
            standPoseHmdHeight = height;
            VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight = height;
        }
        public void SetHeights(float standPoseHmdHeight, float sitPoseHmdHeight) {
            this.standPoseHmdHeight = standPoseHmdHeight;
            this.sitPoseHmdHeight = sitPoseHmdHeight;
            VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight = standPoseHmdHeight;
            VRMeetingDataManager.instance.UsersData.Me.SitPoseHmdHeight = sitPoseHmdHeight;
        }

        public float RecordStandPoseHeight() {
            // Head height above the rig origin in world units, divided by the rig scale to undo
            // earlier fitting, then clamped to 1.5–2.5 m. A head 1.9 above a rig at scale 1.2
            // gives 1.583; a reading of 1.2 at scale 1 becomes 1.5.
            standPoseHmdHeight = (CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position.y - VRSystem.instance.CameraRigRoot.transform.position.y) / VRSystem.instance.CameraRigRoot.transform.lossyScale.y;
            standPoseHmdHeight = Mathf.Clamp(standPoseHmdHeight, 1.5f, 2.5f);
            VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight = standPoseHmdHeight;
            Debug.Log($"[VRMeetingAvatarManager::RecordStandPoseHeight] Stand pose height = {standPoseHmdHeight}m");
            return standPoseHmdHeight;
        }

        /// <summary>
        /// Null until a sit height is recorded, set or calibrated; until then the Sit getters fall
        /// back to stand × 0.8.
        /// </summary>
        private float? sitPoseHmdHeight = null;
        public float RecordSitPoseHeight() {
            // Measured like RecordStandPoseHeight, but checked against the ratio to the stored
            // stand height instead of fixed limits. With stand 1.7, a reading of 1.5 is above 1.36
            // and becomes 1.36, 0.7 is below 0.85 and becomes 0.85, and 1.2 is kept. The rig is
            // not refitted.
            float tempSitPoseHmdHeight = (CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position.y - VRSystem.instance.CameraRigRoot.transform.position.y) / VRSystem.instance.CameraRigRoot.transform.lossyScale.y;
            if (tempSitPoseHmdHeight > standPoseHmdHeight * SitToStandHeightRatioMax) {
                Debug.LogError($"[VRMeetingAvatarManager::RecordSitPoseHeight] Sit pose height is too high relative to stand pose height. Stand pose height = {standPoseHmdHeight}, sit pose height = {tempSitPoseHmdHeight}, ratio = {tempSitPoseHmdHeight / standPoseHmdHeight}");
                sitPoseHmdHeight = standPoseHmdHeight * SitToStandHeightDefaultFactor;
            } else if (tempSitPoseHmdHeight < standPoseHmdHeight * SitToStandHeightRatioMin) {
                Debug.LogError($"[VRMeetingAvatarManager::RecordSitPoseHeight] Sit pose height is too low relative to stand pose height. Stand pose height = {standPoseHmdHeight}, sit pose height = {tempSitPoseHmdHeight}, ratio = {tempSitPoseHmdHeight / standPoseHmdHeight}");
                sitPoseHmdHeight = standPoseHmdHeight * SitToStandHeightRatioMin;
            } else {
                sitPoseHmdHeight = tempSitPoseHmdHeight;
            }
            Debug.Log($"[VRMeetingAvatarManager::RecordSitPoseHeight] Sit pose height = {sitPoseHmdHeight}m");
            VRMeetingDataManager.instance.UsersData.Me.SitPoseHmdHeight = sitPoseHmdHeight.Value;
            return sitPoseHmdHeight.Value;
        }

        public float SetDefaultSitPoseHeight() {
            // Stores stand × 0.8 as an explicit sit height, so later changes to the stand height
            // no longer move it.
            sitPoseHmdHeight = standPoseHmdHeight * SitToStandHeightDefaultFactor;
            VRMeetingDataManager.instance.UsersData.Me.SitPoseHmdHeight = sitPoseHmdHeight.Value;
            Debug.Log($"[VRMeetingAvatarManager::SetDefaultSitPoseHeight] Sit pose height = {sitPoseHmdHeight}m");
            return sitPoseHmdHeight.Value;
        }

        public void CalibrateAtSitPose() {
            // Treats the current head as the sitting height and shifts the standing height to keep
            // the old gap. Stand 1.7 and sit 1.36 give a gap of 0.34, so a sitting reading of 1.2
            // yields sit 1.2 and stand 1.54. The gap must be read first, because the Unscaled
            // getters read the fields being replaced.
            float unscaledStandSitPoseHeightDifference = UnscaledStandPoseHmdHeight - UnscaledSitPoseHmdHeight;
            sitPoseHmdHeight = hmdHeightAdjuster.UnscaledCalibratedHmdHeight;
            standPoseHmdHeight = sitPoseHmdHeight.Value + unscaledStandSitPoseHeightDifference;
            if (selfAvatar != null) {
                FitUserIntoAvatar();
            }
        }

        public void CalibrateAtStandPose() {
            // Mirror of CalibrateAtSitPose: a standing reading of 1.8 with a 0.34 gap gives stand
            // 1.8 and sit 1.46. Unlike the Record methods, neither calibration clamps the values
            // or writes them to the user data.
            float unscaledStandSitPoseHeightDifference = UnscaledStandPoseHmdHeight - UnscaledSitPoseHmdHeight;
            standPoseHmdHeight = hmdHeightAdjuster.UnscaledCalibratedHmdHeight;
            sitPoseHmdHeight = standPoseHmdHeight - unscaledStandSitPoseHeightDifference;
            if (selfAvatar != null) {
                FitUserIntoAvatar();
            }
        }

        public void ClearCalibrationData() {
            // Resets to 1.7 m with an implied sit height of 1.36. The rig and the user data keep
            // their old values until the next fit or record.
            standPoseHmdHeight = DefaultUserHeight;
            sitPoseHmdHeight = null;
        }

        /// <summary>
        /// Tracks whether the posture menu should be shown after a scene load, and owns that menu
        /// while it is open.
        /// </summary>
        public class VRMeetingRecalibrateHandler {
            private VRMeetingAvatarManager avatarManager;
            private GameObject postureMenuObj;
            private bool isNeedCalibration;
            public VRMeetingRecalibrateHandler(VRMeetingAvatarManager avatarManager) {
                this.avatarManager = avatarManager;
                isNeedCalibration = false;
            }
            public void OnPause(bool pauseStatus) {
            }
            public void OnSceneLoaded() {
                if (isNeedCalibration) {
                    OpenPostureMenu();
                }
            }
            public void OnStateChanged(VRMeeting.Events.AppEvents.StateToChangeEvent eventArg) {

                // Destroys an open posture menu once the app moves to the online state.
                if (eventArg.stateToTransit == VRMeetingDataManager.VRMeetingState.OnLine && postureMenuObj != null ) {
                    GameObject.Destroy(postureMenuObj);
                }
            }
            private void OpenPostureMenu() {
                // Creates the menu only if none is open. Closing it clears both the reference and
                // the pending flag, then raises PostureSelectionCompleteEvent.
                isNeedCalibration = true;
                if (postureMenuObj == null) {
                    postureMenuObj = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.postureMenuPrefab);
                    PostureMenuController postureMenu = postureMenuObj.GetComponent<PostureMenuController>();
                    postureMenu.OnMenuClosedCallback = () => {
                        postureMenuObj = null;
                        isNeedCalibration = false;
                        VRMeeting.Events.UI.PostureSelectionCompleteEvent eventArg = new VRMeeting.Events.UI.PostureSelectionCompleteEvent();
                        CommonComponent.EventBus.TriggerEvent(eventArg);
                    };
                    postureMenu.Open();
                }
            }
        }

        /// <summary>
        /// Builds a root named after the user id under this manager, with rig, HMD and two
        /// controller children; only the HMD and controllers carry InputTransformData. For the
        /// local user, the HMD and controllers copy the live device poses and the rig stays at its
        /// default placement. For anyone else, the last received network pose is copied, including
        /// timestamps.
        /// </summary>
        private void CreateAvatarTrackingTransforms(string userId, out Transform root, out Transform rig, out Transform hmd, out Transform leftController, out Transform rightController) {
            root = new GameObject(userId).transform;
            root.parent = transform;
            rig = new GameObject("CameraRig").transform;
            rig.parent = root;
            hmd = new GameObject("HMD").transform;
            hmd.parent = root;
            InputTransformData hmdInputData = hmd.gameObject.AddComponent<InputTransformData>();
            leftController = new GameObject("Left Controller").transform;
            leftController.parent = root;
            InputTransformData leftInputData = leftController.gameObject.AddComponent<InputTransformData>();
            rightController = new GameObject("Right Controller").transform;
            rightController.parent = root;
            InputTransformData rightInputData = rightController.gameObject.AddComponent<InputTransformData>();
            if (userId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id) {
                hmd.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                hmd.rotation = VRSystem.instance.HmdManager.CameraHeadObj.transform.rotation;
                leftController.position = VRSystem.instance.LeftControllerManager.ControllerObj.transform.position;
                leftController.rotation = VRSystem.instance.LeftControllerManager.ControllerObj.transform.rotation;
                rightController.position = VRSystem.instance.RightControllerManager.ControllerObj.transform.position;
                rightController.rotation = VRSystem.instance.RightControllerManager.ControllerObj.transform.rotation;
                return;
            }

            TransformData rigTransformData;
            TransformData hmdTransformData;
            TransformData leftControllerTransformData;
            TransformData rightControllerTransformData;
            // When no pose has been received for the user, every child keeps its default
            // placement. Parts the network reports as null are skipped individually.
            if (VRMeeting.Multiplayer.VRMeetingMultiplayerAvatarManager.instance.GetOtherPlayerPose(userId, out rigTransformData, out hmdTransformData, out leftControllerTransformData, out rightControllerTransformData)) {
                if (rigTransformData != null) {
                    rig.position = rigTransformData.position;
                    rig.rotation = rigTransformData.rotation;
                }
                if (hmdTransformData != null) {
                    hmd.position = hmdTransformData.position;
                    hmd.rotation = hmdTransformData.rotation;
                    // Timestamps go only to the three InputTransformData components; the rig has
                    // none.
                    hmdInputData.Timestamp = hmdTransformData.timestamp;
                }
                if (leftControllerTransformData != null) {
                    leftController.position = leftControllerTransformData.position;
                    leftController.rotation = leftControllerTransformData.rotation;
                    leftInputData.Timestamp = leftControllerTransformData.timestamp;
                }
                if (rightControllerTransformData != null) {
                    rightController.position = rightControllerTransformData.position;
                    rightController.rotation = rightControllerTransformData.rotation;
                    rightInputData.Timestamp = rightControllerTransformData.timestamp;
                }
            }
        }
        private void UpdateSelfAvatarTransformData() {
            // Fills four reused TransformData objects with the world positions, rotations and
            // lossy scales of the live rig, head and controllers, allocating them only on first
            // use.
            if (selfRigData == null) {
                selfRigData = new TransformData();
            }
            if (selfHmdData == null) {
                selfHmdData = new TransformData();
            }
            if (selfLeftControllerData == null) {
                selfLeftControllerData = new TransformData();
            }
            if (selfRightControllerData == null) {
                selfRightControllerData = new TransformData();
            }
            selfRigData.position = VRSystem.instance.CameraRigRoot.transform.position;
            selfRigData.rotation = VRSystem.instance.CameraRigRoot.transform.rotation;
            selfRigData.scale = VRSystem.instance.CameraRigRoot.transform.lossyScale;
            selfHmdData.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            selfHmdData.rotation = VRSystem.instance.HmdManager.CameraHeadObj.transform.rotation;
            selfHmdData.scale = VRSystem.instance.HmdManager.CameraHeadObj.transform.lossyScale;
            selfLeftControllerData.position = VRSystem.instance.LeftControllerManager.ControllerObj.transform.position;
            selfLeftControllerData.rotation = VRSystem.instance.LeftControllerManager.ControllerObj.transform.rotation;
            selfLeftControllerData.scale = VRSystem.instance.LeftControllerManager.ControllerObj.transform.lossyScale;
            selfRightControllerData.position = VRSystem.instance.RightControllerManager.ControllerObj.transform.position;
            selfRightControllerData.rotation = VRSystem.instance.RightControllerManager.ControllerObj.transform.rotation;
            selfRightControllerData.scale = VRSystem.instance.RightControllerManager.ControllerObj.transform.lossyScale;
        }
        private void AdjustCameraRigScale() {
            // Uses the sit ratio only when always-stand mode is on and a sit is detected;
            // otherwise it uses the stand ratio, as a uniform local scale on the rig. With a 1.6 m
            // avatar and a 1.36 m sit height the ratio is 1.176, which puts a seated head at 1.36
            // × 1.176 = 1.6, the avatar's standing height.
            float heightRatio;
            if (isEnableAlwaysStandMode && isSitPoseDetected) {
                heightRatio = heightRatioAvatarToPlayerSitPose;
            } else {
                heightRatio = heightRatioAvatarToPlayerStandPose;
            }
            if (VRSystem.instance.CameraRigRoot != null) {
                VRSystem.instance.CameraRigRoot.transform.localScale = Vector3.one * heightRatio;
            }
        }

        private void Start() {
            // Sets up the dictionaries, the shared chair and VFX prefabs, and the helper objects.
            // Update, FitUserIntoAvatar and the calibrate methods rely on the helpers created
            // here, and OnDestroy removes the registrations made here.
            unloadedOtherPlayersAvatars = new Dictionary<string, VRMeetingAvatar>();
            otherPlayersAvatars = new Dictionary<string, VRMeetingAvatar>();
            isSyncOthersAvatars = false;
            LanneVo.LanneVoManager.instance.ChairPrefab = VRMeetingPrefabManager.instance.PropPrefabsCategory.chairPrefab;
            LanneVo.LanneVoManager.instance.AvatarAppearVFXPrefab = VRMeetingPrefabManager.instance.InitPrefab.VFXPrefabsCategory.avatarAppearVFXPrefab;
            LanneVo.LanneVoManager.instance.ChairAppearVFXPrefab = VRMeetingPrefabManager.instance.InitPrefab.VFXPrefabsCategory.chairAppearVFXPrefab;
            LanneVo.LanneVoManager.instance.ChairDisappearVFXPrefab = VRMeetingPrefabManager.instance.InitPrefab.VFXPrefabsCategory.chairDisappearVFXPrefab;
            InitChairInRegionPrefabSettings();
            // The handler must exist before its callbacks are registered.
            recalibrateHandler = new VRMeetingRecalibrateHandler(this);
            VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.AvatarRecalibration, recalibrateHandler.OnPause);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.AppEvents.StateToChangeEvent>(recalibrateHandler.OnStateChanged);
            CommonComponent.EventBus.StartListeningEvent<InputFocusChangedEvent>(OnInputFocusChanged);
            hmdHeightAdjuster = new VRMeetingHMDHeightAdjuster(this);
            userHeightDetector = new UserHeightDetector();
            debugInfoHandler = new VRMeetingAvatarDebugInfoHandler(this);
            avatarGenerationScheduler = new AvatarGenerationScheduler();
        }

        private void Update() {
            // Remote avatars, loaded and loading, get network poses only while syncing. The loaded
            // self avatar gets live poses, elbow estimates and idle flags, and a loading self
            // avatar gets poses only. The helpers tick last; the height adjuster's tick can change
            // IsSitPoseDetected and rescale the rig for the next frame.
            if (isSyncOthersAvatars) {
                foreach (string userId in otherPlayersAvatars.Keys) {
                    UpdateOtherPlayersAvatar(otherPlayersAvatars[userId]);
                }
                foreach (string userId in unloadedOtherPlayersAvatars.Keys) {
                    UpdateOtherPlayersAvatar(unloadedOtherPlayersAvatars[userId]);
                }
            }
            if (selfAvatar != null) {
                UpdateSelfAvatar(selfAvatar);
                // Elbow positions are published only when the controller estimates them; otherwise
                // the last values remain.
                if (selfAvatar.avatarController.EstimateElbows) {
                    if (selfAvatar.avatarController.LeftElbow != null) {
                        PlayerLeftElbowPosition = selfAvatar.avatarController.LeftElbow.position;
                    }
                    if (selfAvatar.avatarController.RightElbow != null) {
                        PlayerRightElbowPosition = selfAvatar.avatarController.RightElbow.position;
                    }
                }
                // On a non-VR device, idle comes from NoneVRPlayerUtils and both hands are always
                // held idle.
                if (NoneVRPlayerUtils.IsNoneVRDevice(VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice)) {
                    selfAvatar.avatarController.IsForceToIdle = NoneVRPlayerUtils.isSelfAvatarForceIdle;
                    selfAvatar.avatarController.IsForceLeftHandToIdle = true;
                    selfAvatar.avatarController.IsForceRightHandToIdle = true;
                } else {
                    // In VR, the body idles when idling is not disabled and forced idle, detected
                    // user inactivity or BRB mode holds. Each hand idles when the app lacks input
                    // focus, or when its controller is not ready and no tracked hand is detected.
                    selfAvatar.avatarController.IsForceToIdle = !isDisableSelfAvatarIdle && (isForceSelfAvatarToIdle || VRMeetingUserActivityDetector.instance.IsUserIdle || VRMeetingDataManager.instance.UsersData.Me.IsBRBMode);
                    selfAvatar.avatarController.IsForceLeftHandToIdle = !inFocus || (!VRSystem.instance.LeftControllerManager.IsReady() && !HandTrackingSystem.instance.LeftHandManager.IsHandDetected);
                    selfAvatar.avatarController.IsForceRightHandToIdle = !inFocus || (!VRSystem.instance.RightControllerManager.IsReady() && !HandTrackingSystem.instance.RightHandManager.IsHandDetected);
                }
            }
            if (unloadedSelfAvatar != null) {
                UpdateSelfAvatar(unloadedSelfAvatar);
            }
            hmdHeightAdjuster.Update();
            userHeightDetector.Update();
            debugInfoHandler.Update();
            avatarGenerationScheduler.Update();
        }

        private void OnDestroy() {
            // Undoes the pause callback and event registrations made in Start.
            VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.AvatarRecalibration, recalibrateHandler.OnPause);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.AppEvents.StateToChangeEvent>(recalibrateHandler.OnStateChanged);
            CommonComponent.EventBus.StopListeningEvent<InputFocusChangedEvent>(OnInputFocusChanged);
        }

        private void OnEnable() {
            // The scene-load and mic-clip subscriptions follow the component's enable state,
            // unlike the Start/OnDestroy pair.
            SceneManager.sceneLoaded += OnSceneLoaded;
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.LocalMic.InformToRetrieveMicClipEvent>(OnInformToRetrieveMicClipEvent);
        }

        private void OnDisable() {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.LocalMic.InformToRetrieveMicClipEvent>(OnInformToRetrieveMicClipEvent);
        }

        private void OnInformToRetrieveMicClipEvent(VRMeeting.Events.LocalMic.InformToRetrieveMicClipEvent inEvent) {
            Debug.Log("[VRMeetingAvatarManager::OnInformToRetrieveMicClipEvent][Enter]");
            // Only a loaded self avatar is asked to retrieve its mic clip; a loading one is
            // skipped.
            if (selfAvatar != null) {
                selfAvatar.RetrieveMicClip();
            }
            Debug.Log("[VRMeetingAvatarManager::OnInformToRetrieveMicClipEvent][Leave]");
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            // Reapplies the stored ratio to the rig after each scene load, then lets the
            // recalibrate handler decide on the posture menu.
            AdjustCameraRigScale();
            recalibrateHandler.OnSceneLoaded();
        }

        private void PrintAvatarState(VRMeetingAvatar avatar) {
            bool isLocal = avatar.isLocal;
            // Logs one avatar's user, device, hand mode, pose states and heights. The current HMD
            // height is the head's Y minus the avatar object's Y, and remote users are looked up
            // among online users.
            User user = isLocal ? VRMeetingDataManager.instance.UsersData.Me : VRMeetingDataManager.instance.UsersData.GetOnlineUser(avatar.userId);
            Debug.LogFormat("Name: " + user.Profile.Name + (isLocal ? " (is local)" : ""));
            Debug.Log("Headset Device: " + user.HeadSetDevice);
            Debug.Log("Hand Mode: " + avatar.avatarController.HandMode);
            Debug.Log("User.PoseState: " + user.UserAvatarPoseState);
            Debug.Log("AvatarController.PoseState: " + avatar.avatarController.AvatarPoseState);
            Debug.Log("Stand Pose Height: " + avatar.avatarController.AvatarData.Height);
            Debug.Log("Sit Pose Height: " + avatar.avatarController.AvatarData.SitHeight);
            Debug.Log("Current HMD Height: " + (avatar.hmd.position.y - avatar.avatarObj.transform.position.y));
            Debug.Log("------------------------------------------------------------");
        }

        //--------------------------------------------
        // Avatars
        //--------------------------------------------
        public void PrintAllAvatarStates() {
            // Prints only the loaded self avatar and loaded remote avatars; loading ones are left
            // out.
            Debug.Log("-----------[Avatar States] " + System.DateTime.Now.ToString("HH:mm dd MMMM, yyyy") + "-----------");
            if (selfAvatar != null) {
                PrintAvatarState(selfAvatar);
            }
            foreach (string userId in new List<string>(otherPlayersAvatars.Keys)) {
                PrintAvatarState(otherPlayersAvatars[userId]);
            }
        }
        public void ToggleAllAvatarElbowVisualization(bool isActive) {
            // Applies to loaded avatars only, the self avatar included.
            if (selfAvatar != null) {
                selfAvatar.avatarController.ToggleElbowVisualization(isActive);
            }
            foreach (KeyValuePair<string, VRMeetingAvatar> pair in otherPlayersAvatars) {
                pair.Value.avatarController.ToggleElbowVisualization(isActive);
            }
        }
        public void StartSyncOtherPlayersAvatars() {
            // Subscribes to room, voice chat and avatar state events, then turns on the per-frame
            // remote pose feed. StopSyncAndDestroyOtherPlayersAvatars removes the same set of
            // subscriptions and then destroys every remote avatar.
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.DisconnectedToServerEvent>(OnDisconnectedToServer);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.VoiceChat.VoiceChatOtherPlayerJoinedSessionEvent>(OnOtherPlayerJoinedVoiceChatSession);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.VoiceChat.VoiceChatOtherPlayerLeftSessionEvent>(OnOtherPlayerLeftVoiceChatSession);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarPoseStateChangeEvent>(OnAvatarPoseStateChanged);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarEyeTrackingTypeChangeEvent>(OnOtherAvatarEyeTrackingTypeChanged);
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarLipSyncTypeChangeEvent>(OnOtherAvatarLipSyncTypeChanged);
            isSyncOthersAvatars = true;
        }

        public void StopSyncAndDestroyOtherPlayersAvatars() {
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.DisconnectedToServerEvent>(OnDisconnectedToServer);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.VoiceChat.VoiceChatOtherPlayerJoinedSessionEvent>(OnOtherPlayerJoinedVoiceChatSession);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.VoiceChat.VoiceChatOtherPlayerLeftSessionEvent>(OnOtherPlayerLeftVoiceChatSession);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarPoseStateChangeEvent>(OnAvatarPoseStateChanged);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarEyeTrackingTypeChangeEvent>(OnOtherAvatarEyeTrackingTypeChanged);
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarLipSyncTypeChangeEvent>(OnOtherAvatarLipSyncTypeChanged);
            isSyncOthersAvatars = false;
            DestroyOtherPlayersAvatars();
        }

        private void OnPlayerJoinedRoom(VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent eventArg) {
            Debug.Log("[VRMeetingAvatarManager::OnPlayerJoinedRoom]"); 
            ClearAvatarsNotInRoom(eventArg.usersId);
        }
        private void ClearAvatarsNotInRoom(string[] inRoomUserIds) {
            // Given the full in-room id list, destroys every remote avatar, loaded or loading,
            // whose user is absent. For users who are present, it destroys any avatar whose id no
            // longer matches the user's profile. Keys are copied first because destroying removes
            // entries, and duplicate ids in the input have no effect.
            Debug.Log("[VRMeetingAvatarManager::ClearAvatarsNotInRoom] Clear users' avatars which are not in the room."); 

            HashSet<string> inRoomUserIdsSet = new HashSet<string>();
            foreach (string userId in inRoomUserIds) {
                inRoomUserIdsSet.Add(userId);
            }

            List<string> allAvatarIds = new List<string>(unloadedOtherPlayersAvatars.Keys);
            allAvatarIds.AddRange(otherPlayersAvatars.Keys);

            foreach (string userId in allAvatarIds) {
                if (inRoomUserIdsSet.Contains(userId) == false) {
                    Debug.Log("[VRMeetingAvatarManager::ClearAvatarsNotInRoom] Destroy the avatar who's not in the in room list. User ID: " + userId);
                    DestroyOtherPlayersAvatar(userId);
                    continue;
                }
                DestroyOutdatedAvatar(userId);
            }
        }

        private void OnPlayerLeftRoom(VRMeeting.Events.Multiplayer.PlayerLeftRoomEvent eventArg) {
            // When the local player leaves, only avatars still loading are destroyed; loaded
            // avatars stay as they are.
            foreach(string userId in new List<string>(unloadedOtherPlayersAvatars.Keys)) {
                DestroyOtherPlayersAvatar(userId);
            }
        }
        private void OnOtherPlayerLeftRoom(VRMeeting.Events.Multiplayer.OtherPlayerLeftRoomEvent eventArg) {
            Debug.Log("[VRMeetingAvatarManager::OnOtherPlayerLeftRoom] On other player left room. Name: " + eventArg.user.Profile.Name + ", user ID: " + eventArg.user.Profile.Id);
            // Spatial voice tracking is stopped before the destroy, because
            // StopSpatialTrackOtherPlayerAvatar looks the avatar up in otherPlayersAvatars.
            StopSpatialTrackOtherPlayerAvatar(eventArg.user.Profile.Id);
            DestroyOtherPlayersAvatar(eventArg.user.Profile.Id);
        }
        
        private void OnDisconnectedToServer(VRMeeting.Events.Multiplayer.DisconnectedToServerEvent eventArg) {

        }

        private void OnOtherPlayerJoinedVoiceChatSession(VRMeeting.Events.VoiceChat.VoiceChatOtherPlayerJoinedSessionEvent eventArg) {
            // Only loaded avatars are tracked here; an avatar still loading starts tracking from
            // its load callback.
            StartSpatialTrackOtherPlayerAvatar(eventArg.playerId);
        }

        private void OnOtherPlayerLeftVoiceChatSession(VRMeeting.Events.VoiceChat.VoiceChatOtherPlayerLeftSessionEvent eventArg) {
            StopSpatialTrackOtherPlayerAvatar(eventArg.playerId);
        }

        private void OnAvatarPoseStateChanged(VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarPoseStateChangeEvent eventArg) {
            // The sit height is copied from the sender's online profile before the pose state is
            // set. Sitting states disable both hand colliders and any other state enables them. A
            // sender without a loaded avatar is only logged.
            if (otherPlayersAvatars.ContainsKey(eventArg.senderPlayerId) == true) {
                otherPlayersAvatars[eventArg.senderPlayerId].avatarController.AvatarData.SitHeight = VRMeetingDataManager.instance.UsersData.GetOnlineUser(eventArg.senderPlayerId).SitPoseHmdHeight;
                otherPlayersAvatars[eventArg.senderPlayerId].avatarController.AvatarPoseState = eventArg.avatarPoseState;

                bool isSittingPoseState = ((eventArg.avatarPoseState == AvatarPoseState.SittingWithHands) || (eventArg.avatarPoseState == AvatarPoseState.SittingWithoutHands));
                otherPlayersAvatars[eventArg.senderPlayerId].colliderManager.SetColliderEnabled(AvatarCollider.AvatarColliderType.LeftHandCollider, !isSittingPoseState);
                otherPlayersAvatars[eventArg.senderPlayerId].colliderManager.SetColliderEnabled(AvatarCollider.AvatarColliderType.RightHandCollider, !isSittingPoseState);

                return;
            }

            Debug.LogError("[VRMeetingAvatarManager::OnAvatarPoseStateChanged] The player isn't in avatar list. UserId: " + eventArg.senderPlayerId);
        }

        private void OnOtherAvatarEyeTrackingTypeChanged(VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarEyeTrackingTypeChangeEvent eventArg) {
            // Applies only to loaded avatars; any other sender is logged.
            if (otherPlayersAvatars.ContainsKey(eventArg.senderPlayerId) == true) {
                otherPlayersAvatars[eventArg.senderPlayerId].avatarController.EyeTrackingType = eventArg.eyeTrackingType;
                return;
            }

            Debug.LogError("[VRMeetingAvatarManager::OnOtherAvatarEyeTrackingTypeChanged] The player isn't in avatar list. UserId: " + eventArg.senderPlayerId);
        }

        private void OnOtherAvatarLipSyncTypeChanged(VRMeeting.Events.Multiplayer.VRMeetingMultiplayerAvatarLipSyncTypeChangeEvent eventArg) {
            if (otherPlayersAvatars.ContainsKey(eventArg.senderPlayerId) == true) {
                otherPlayersAvatars[eventArg.senderPlayerId].avatarController.LipSyncType = eventArg.lipSyncType;
                return;
            }

            Debug.LogError("[VRMeetingAvatarManager::OnOtherAvatarLipSyncTypeChanged] The player isn't in avatar list. UserId: " + eventArg.senderPlayerId);
        }

        private void StartSpatialTrackOtherPlayerAvatar(string userId) {
            VRMeetingAvatar targetAvatar = null;
            // The loaded avatar's HMD object is handed to voice chat under the user id; ids
            // without a loaded avatar are ignored.
            if (otherPlayersAvatars.TryGetValue(userId, out targetAvatar)) {
                VRMeetingVoiceChatManager.instance.StartSpatialTrackObject(userId, targetAvatar.hmd.gameObject);
            }
        }

        private void StopSpatialTrackOtherPlayerAvatar(string userId) {
            VRMeetingAvatar targetAvatar = null;
            if (otherPlayersAvatars.TryGetValue(userId, out targetAvatar)) {
                VRMeetingVoiceChatManager.instance.StopSpatialTrackObject(userId, targetAvatar.hmd.gameObject);
            }
        }

        private void DelayReleaseUnusedAssets() {
            // Collapses repeated requests: while a release is pending, further calls return. The
            // coroutine waits one second, unloads unused assets and clears the field, so a later
            // call can start another release.
            if (releaseUnusedAssetCoroutine != null) {
                return;
            }
            releaseUnusedAssetCoroutine = ReleaseUnusedAssetCoroutine();
            StartCoroutine(releaseUnusedAssetCoroutine);
        }

        private IEnumerator ReleaseUnusedAssetCoroutine() {
            yield return new WaitForSeconds(1.0f);
            ResourceUtils.UnloadUnusedAssets("VRMeetingAvatarManager ReleaseUnusedAssetCoroutine");
            releaseUnusedAssetCoroutine = null;
        }

        /// <summary>
        /// Starts generation for queued remote avatars in insertion order, keeping at most
        /// AvatarGenerationNumMax generations running at once.
        /// </summary>
        public class AvatarGenerationScheduler {
            /// <summary>
            /// An avatar that started generating more than 60 s of real time ago no longer counts
            /// as running.
            /// </summary>
            private static readonly float AvatarGenerationWaitTimeMax = 60.0f;
            /// <summary>
            /// Static, so the limit is shared by every scheduler instance.
            /// </summary>
            private static int avatarGenerationNumMax = 2;
            public static int AvatarGenerationNumMax {
                get { return avatarGenerationNumMax; }
                set { avatarGenerationNumMax = value; }
            }

            private List<VRMeetingAvatar> unloadedAvatars;

            public AvatarGenerationScheduler() {
                unloadedAvatars = new List<VRMeetingAvatar>();
            }

            public void Update() {
                // Each frame counts the running generations and starts new ones until the count
                // reaches the limit; loaded avatars are skipped. Example with limit 2 and the list
                // A running 10 s, B running 70 s, C and D not started: A counts 1, B is past the
                // wait and neither counts nor restarts, C starts and brings the count to 2, and D
                // waits for a later frame.
                int avatarGenerationNum = 0;

                for (int i = 0; i < unloadedAvatars.Count; i++) {

                    if (unloadedAvatars[i].IsAvatarLoaded == true) {
                        continue;
                    }

                    // Reaching the limit with generations already running ends the pass before
                    // anything new starts.
                    if (unloadedAvatars[i].IsStartGeneratingAvatar == true && (Time.realtimeSinceStartup - unloadedAvatars[i].AvatarGenerationStartTime < AvatarGenerationWaitTimeMax)) {
                        avatarGenerationNum++;
                        if (avatarGenerationNum >= avatarGenerationNumMax) {
                            return;
                        }
                        continue;
                    }

                    if (unloadedAvatars[i].IsStartGeneratingAvatar == false) {
                        // Generate avatar.
                        unloadedAvatars[i].GenerateAvatar();
                        // A newly started generation counts toward the limit within the same pass.
                        avatarGenerationNum++;
                        Debug.Log("[AvatarGenerationScheduler] Generate avatar, userId: " + unloadedAvatars[i].userId + ", avatarGenerationNum: " + avatarGenerationNum);

                        if (avatarGenerationNum >= avatarGenerationNumMax) {
                            break;
                        }
                    }
                }
            }

            public void AddAvatar(VRMeetingAvatar avatar) {
                Debug.Log("[AvatarGenerationScheduler] Add avatar, userId: " + avatar.userId);
                // No duplicate check; RemoveAvatar drops only the first matching entry.
                unloadedAvatars.Add(avatar);
            }

            public void RemoveAvatar(VRMeetingAvatar avatar) {
                Debug.Log("[AvatarGenerationScheduler] Remove avatar, userId: " + avatar.userId);
                unloadedAvatars.Remove(avatar);
            }
        }
        /// <summary>
        /// The pending asset-release coroutine, or null when none is waiting.
        /// </summary>
        private IEnumerator releaseUnusedAssetCoroutine;
        private void UpdateOtherPlayersAvatar(VRMeetingAvatar avatar) {
            // Skips a loaded avatar whose object was destroyed while it was still listed.
            // Otherwise the full network pose is fetched, with elbows, face and hand poses. The
            // avatar is updated only when a pose exists for that user.
            if (avatar.avatarObj == null && avatar.IsAvatarLoaded == true) {
                Debug.LogError("[VRMeetingAvatarManager::UpdateOtherPlayersAvatar] AvatarObj has been destroyed but wasn't removed from the avatar list. UserId: " + avatar.userId);
                return;
            }

            TransformData rigTransformData;
            TransformData hmdTransformData;
            TransformData leftControllerTransformData;
            TransformData rightControllerTransformData;
            Vector3? leftElbowPosition;
            Vector3? rightElbowPosition;
            AvatarFacialData avatarFacialData;
            AvatarHandPoseData leftHandPoseData;
            AvatarHandPoseData rightHandPoseData;

            if (VRMeeting.Multiplayer.VRMeetingMultiplayerAvatarManager.instance.GetOtherPlayerPose(avatar.userId, out rigTransformData, out hmdTransformData, out leftControllerTransformData, out rightControllerTransformData, out leftElbowPosition, out rightElbowPosition, out avatarFacialData, out leftHandPoseData, out rightHandPoseData)) {
                avatar.Update(rigTransformData, hmdTransformData, leftControllerTransformData, rightControllerTransformData, leftElbowPosition, rightElbowPosition, avatarFacialData, leftHandPoseData, rightHandPoseData);
            }
        }

        private void UpdateSelfAvatar(VRMeetingAvatar avatar) {
            UpdateSelfAvatarTransformData();
            // Controllers that are not ready are passed as null instead of their last transform.
            avatar.Update(selfRigData, selfHmdData, VRSystem.instance.LeftControllerManager.IsReady() ? selfLeftControllerData : null, VRSystem.instance.RightControllerManager.IsReady() ? selfRightControllerData : null);
        }

        /// <summary>
        /// Input focus state from InputFocusChangedEvent; while it is false, both self hands are
        /// held idle.
        /// </summary>
        private bool inFocus = true;

        private IEnumerator DelayCreatingFakeShadow(VRMeetingAvatar avatar) {
            // Waits one second, then parents a shadow prefab under the avatar object, 0.1 above
            // its origin.
            Debug.Log("[VRMeetingAvatarManager::DelayCreatingFakeShadow]");
            yield return new WaitForSeconds(1.0f);
            CreateFakeShadow(avatar);
        }

        private void CreateFakeShadow(VRMeetingAvatar avatar) {
            Debug.Log("[VRMeetingAvatarManager::CreateFakeShadow]");
            GameObject avatarShadow = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.VFXPrefabsCategory.avatarShadowVFXPrefab);
            avatarShadow.transform.SetParent(avatar.avatarObj.transform);
            avatarShadow.transform.localPosition = new Vector3(0f, 0.1f, 0f);
            avatarShadow.transform.localRotation = Quaternion.identity;
        }

        private IEnumerator DelayCreatingNameCard(VRMeetingAvatar avatar) {
            // After one second, adds the name card. In non-VR mode the card faces the 2D room
            // canvas camera when there is one.
            yield return new WaitForSeconds(1.0f);
            NameCardController nameCard = AddNameCard(avatar);
            if (nameCard != null && VRSystem.instance.IsNonVRMode) {
                OnlineRoomStateCanvasController stateCanvas = VRMeeting2DMenuManager.instance.GetComponentInChildren<OnlineRoomStateCanvasController>();
                if (stateCanvas != null && stateCanvas.ViewCamera != null) {
                    nameCard.SetFaceTarget(stateCanvas.ViewCamera.transform);
                }
            }
        }

        public NameCardController AddNameCard(VRMeetingAvatar avatar) {
            // Builds a name card from the avatar's user: the local user for the local avatar,
            // otherwise the matching online user. Returns null for a null avatar or a user that is
            // not found, and otherwise returns the opened controller.
            if (avatar == null) {
                return null;
            }
            GameObject nameCardObj = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.nameCardPrefab);
            string userId = avatar.userId;
            User user;
            if (avatar.isLocal) {
                user = VRMeetingDataManager.instance.UsersData.Me;
            } else {
                user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            }
            if (user == null) {
                return null;
            }
            UserProfile userProfile = user.Profile;
            VRHeadSetDevice headSetDevice = user.HeadSetDevice;
            NameCardController nameCardController = nameCardObj.GetComponent<NameCardController>();
            nameCardController.SetName(userProfile.Name);
            nameCardController.SetId(userProfile.Id);
            nameCardController.SetDevice(headSetDevice);
            nameCardController.SetAvatarTransform(avatar.avatarObj);
            nameCardController.InitializeMuteStatue();
            nameCardController.SetIsBRBMode(user.IsBRBMode);
            nameCardController.SetIsHost(user.IsHost);
            nameCardController.SetIsPlaying360Video(user.IsPlaying360Video);
            nameCardController.Open();
            return nameCardController;
        }

        public void AddOtherPlayersAvatar(string userId, bool isShowAppearVFX, bool isPlaySpawnSound, Vector3 spawnPosiition, Quaternion spawnRotation) {

            // Spawns or refreshes a remote avatar. If the user is in neither map, the avatar is
            // spawned. If present but destroyed by DestroyOutdatedAvatar, it is respawned. If
            // present and current, the user's avatar record is downloaded with binary data and
            // CheckIfRespawnAvatar decides. With no avatar id on the profile, the existing avatar
            // is left untouched.
            if (unloadedOtherPlayersAvatars.ContainsKey(userId) == false && otherPlayersAvatars.ContainsKey(userId) == false) {
                Debug.Log("[VRMeetingAvatarManager::AddOtherPlayersAvatar] The avatar hasn't been spawned. Spawn it directly. User ID: " + userId);
                AddOtherPlayersAvatarInternal(userId, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation);
                return;
            }

            // By the time this returns true, an avatar whose user changed avatar id or went
            // offline has already been destroyed.
            if (DestroyOutdatedAvatar(userId) == true) {
                Debug.Log("[VRMeetingAvatarManager::AddOtherPlayersAvatar] The avatar is outdated. Re-spawn it directly. User ID: " + userId);
                AddOtherPlayersAvatarInternal(userId, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation);
                return;
            }

            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            long? avatarId = null;
            if (user != null && String.IsNullOrEmpty(user.AvatarInfo.AvatarId) == false) {
                // The profile's id string is parsed as a long; an empty or missing id leaves
                // avatarId null.
                avatarId = long.Parse(user.AvatarInfo.AvatarId);
            }
            if (avatarId == null) {
                Debug.Log("[VRMeetingAvatarManager::AddOtherPlayersAvatar] Can't add avatar since the avatar ID is null. User ID: " + userId);
                return;
            }

            VRMeetingAvatarCreatorManager.instance.DownloadAvatarData((long)avatarId, (AvatarDataManager.RequestStatus requestStatus, LanneVoData avatarData, string msg) => {
                if (requestStatus == AvatarDataManager.RequestStatus.Success) {
                    // Check if user re-enter the room during avatar loading and profile is updated.
                    CheckIfRespawnAvatar(userId, avatarData, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation);
                    return;
                }
                Debug.LogError("[VRMeetingAvatarManager::AddOtherPlayersAvatar] Can't download avatar data. Avatar ID: " + avatarId + " status: " + requestStatus + " msg: " + msg);
                // A failed download passes null data, which leaves the avatar in place and only
                // refreshes its state.
                CheckIfRespawnAvatar(userId, null, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation);
            }, true);
        }

        private void CheckIfRespawnAvatar(string userId, LanneVoData avatarData, bool isShowAppearVFX, bool isPlaySpawnSound, Vector3 spawnPosiition, Quaternion spawnRotation) {
            // Runs after the download. If the avatar was destroyed in the meantime, nothing
            // happens. If newer data has a different UpdateTime from the avatar, the avatar is
            // rebuilt while voice chat keeps the player's voice object. Otherwise, including after
            // a failed download, eye tracking, lip sync and pose state are copied from the online
            // profile and a BRB-mode event is raised.
            VRMeetingAvatar avatar = null;
            if (unloadedOtherPlayersAvatars.ContainsKey(userId)) {
                avatar = unloadedOtherPlayersAvatars[userId];
            }
            else if (otherPlayersAvatars.ContainsKey(userId)) {
                avatar = otherPlayersAvatars[userId];
            }

            if (avatar == null) {
                Debug.Log("[VRMeetingAvatarManager::CheckIfRespawnAvatar] Avatar has been destroyed. Don't update it. User ID: " + userId);
                return;
            }

            Debug.Log("[VRMeetingAvatarManager::CheckIfRespawnAvatar] avatar.UpdateTime: " + avatar.UpdateTime);
            Debug.Log("[VRMeetingAvatarManager::CheckIfRespawnAvatar] avatarData.UpdateTime: " + avatarData?.UpdateTime);

            if ((avatarData != null) && (avatar.UpdateTime != avatarData.UpdateTime)) {

                Debug.Log("[VRMeetingAvatarManager::CheckIfRespawnAvatar] Update avatar since it is outdated. User ID: " + userId);

                // save voice chat player avatar object to avoid deleting with old avatar
                VRMeetingVoiceChatManager.instance.KeepOtherPlayerVoiceObject(userId);

                // Destroys, then rebuilds under the same id with the original spawn settings.
                DestroyOtherPlayersAvatar(userId);
                AddOtherPlayersAvatarInternal(userId, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation);
                return;
            }

            Debug.Log("[VRMeetingAvatarManager::CheckIfRespawnAvatar] Update avatar status. User ID: " + userId);
            // Read from the online profile at callback time, so changes made during the download
            // are applied.
            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            avatar.avatarController.EyeTrackingType = user.AvatarInfo.EyeTrackingType;
            avatar.avatarController.LipSyncType = user.AvatarInfo.LipSyncType;
            avatar.avatarController.AvatarPoseState = user.UserAvatarPoseState;
            VRMeeting.Events.Multiplayer.OnOtherPlayerBRBModeChangedEvent eventArg = new VRMeeting.Events.Multiplayer.OnOtherPlayerBRBModeChangedEvent(userId, user.IsBRBMode);
            EventBus.TriggerEvent(eventArg);
        }

        private bool DestroyOutdatedAvatar(string userId) {
            // Returns true when the caller should spawn afresh: no avatar exists under the id, the
            // user is not online, or the avatar id differs from the profile's. In the last two
            // cases the existing avatar is destroyed. The ids compare as nullable longs, so null
            // equals only null.
            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            long? newAvatarId = null;
            if (user != null) {
                Debug.Log("[VRMeetingAvatarManager::DestroyOutdatedAvatar] Avatar id to parse: " + user.AvatarInfo.AvatarId);
                if (String.IsNullOrEmpty(user.AvatarInfo.AvatarId) == false) {
                    newAvatarId = long.Parse(user.AvatarInfo.AvatarId);
                }
            }

            VRMeetingAvatar targetAvatar = null;
            if (unloadedOtherPlayersAvatars.ContainsKey(userId)) {
                targetAvatar = unloadedOtherPlayersAvatars[userId];
            }
            else if (otherPlayersAvatars.ContainsKey(userId)) {
                targetAvatar = otherPlayersAvatars[userId];
            }

            if (targetAvatar == null) {
                Debug.Log("[VRMeetingAvatarManager::DestroyOutdatedAvatar] The avatar is null. User ID: " + userId);
                DestroyOtherPlayersAvatar(userId);
                return true;
            }

            if (user == null) {
                Debug.Log("[VRMeetingAvatarManager::ClearAvatarsNotInRoom] Destroy the avatar who's profile can't be got from UsersData. User ID: " + userId);
                DestroyOtherPlayersAvatar(userId);
                return true;
            }

            if (targetAvatar.AvatarId != newAvatarId) {
                Debug.Log("[VRMeetingAvatarManager::ClearAvatarsNotInRoom] Destroy the avatar who's avatar ID has changed. User ID: " + userId + ", original avatar ID: " + targetAvatar.AvatarId + ", new ID: " + newAvatarId);
                DestroyOtherPlayersAvatar(userId);
                return true;
            }

            return false;
        }

        private void AddOtherPlayersAvatarInternal(string userId, bool isShowAppearVFX, bool isPlaySpawnSound, Vector3 spawnPosiition, Quaternion spawnRotation) {
            // Requires an online user. Remote avatars combine meshes and shadow meshes, and use
            // neither the elbow push nor forced body collision. The profile's avatar id is used
            // when present, otherwise its avatar index.
            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            if (user == null) {
                Debug.Log("[VRMeetingAvatarManager::AddOtherPlayersAvatarInternal] The user of the avatar being created isn't in the room. UserID: " + userId);
                return;
            }

            Transform avatarRoot;
            Transform avatarRig;
            Transform avatarHmd;
            Transform avatarLeftController;
            Transform avatarRightController;
            CreateAvatarTrackingTransforms(userId, out avatarRoot, out avatarRig, out avatarHmd, out avatarLeftController, out avatarRightController);

            bool isNeedToDisplayAvatar = true;
            if (!isNeedToDisplayAvatar) {
                isShowAppearVFX = false;
            }
            Action<VRMeetingAvatar> onAvatarLoadComplete = (VRMeetingAvatar avatar) => {
                // On load, the entry moves from the unloaded map and the scheduler into
                // otherPlayersAvatars. It then gets its delayed name card, shadow and IK frequency
                // adjuster, and its HMD starts spatial voice tracking.
                unloadedOtherPlayersAvatars.Remove(userId);
                avatarGenerationScheduler.RemoveAvatar(avatar);
                otherPlayersAvatars.Add(userId, avatar);
                if (isNeedToDisplayAvatar) {
                    StartCoroutine(DelayCreatingNameCard(avatar));
                    StartCoroutine(DelayCreatingFakeShadow(avatar));
                    AdaptiveIKFrequencyAdjuster adaptiveIKFrequencyAdjuster = avatar.avatarObj.AddComponent<AdaptiveIKFrequencyAdjuster>();
                    adaptiveIKFrequencyAdjuster.SetAvatar(avatar.avatarController);
                } else {
                    avatar.HideAvatarModel();
                }
                VRMeetingVoiceChatManager.instance.StartSpatialTrackObject(userId, avatar.hmd.gameObject);
            };
            VRMeetingAvatar avatarTemp;
            // A non-empty avatar id is parsed as a long and loads the server record; otherwise the
            // avatar index selects a preset.
            if (!String.IsNullOrEmpty(user.AvatarInfo.AvatarId)) {
                //Avatar data from database
                Debug.LogError("AddOtherPlayersAvatarInternal userId: " + userId +
                    " avatarId: " + user.AvatarInfo.AvatarId);
                avatarTemp = new VRMeetingAvatar.Builder(false, userId, avatarRoot, avatarRig, avatarHmd, avatarLeftController,
                        avatarRightController, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation, true, true,
                        false, false, onAvatarLoadComplete).SetAvatarId(long.Parse(user.AvatarInfo.AvatarId)).Create(false);
            } else {
                //Default avatar data from client (avatarIndex)
                int avatarIndex = user.AvatarInfo.AvatarIndex;
                avatarTemp = new VRMeetingAvatar.Builder(false, userId, avatarRoot, avatarRig, avatarHmd, avatarLeftController,
                        avatarRightController, isShowAppearVFX, isPlaySpawnSound, spawnPosiition, spawnRotation, true, true,
                        false, false, onAvatarLoadComplete).SetAvatarIndex(avatarIndex).Create(false);
            }
            // Add to unloaded list.
            if (avatarTemp.IsAvatarLoaded == false) {
                // Only an avatar still not loaded after Create is parked in the unloaded map and
                // queued; the scheduler then starts its generation.
                unloadedOtherPlayersAvatars.Add(userId, avatarTemp);
                avatarGenerationScheduler.AddAvatar(avatarTemp);
            }
        }

        public void InitChairInRegionPrefabSettings() {
            // Copies every in-region chair setting into a new array of the same length on
            // LanneVoManager. With no source settings, the existing array stays.
            if (VRMeetingPrefabManager.instance.PropPrefabsCategory.chairInRegionPrefabSettings != null) {
                LanneVo.LanneVoManager.instance.ChairPrefabSettings = new LanneVo.LanneVoManager.ChairPrefabSetting[VRMeetingPrefabManager.instance.PropPrefabsCategory.chairInRegionPrefabSettings.Length];
                for (int i = 0; i < VRMeetingPrefabManager.instance.PropPrefabsCategory.chairInRegionPrefabSettings.Length; i++) {
                    var setting = new LanneVo.LanneVoManager.ChairPrefabSetting();
                    setting.chairPrefab = VRMeetingPrefabManager.instance.PropPrefabsCategory.chairInRegionPrefabSettings[i].chairPrefab;
                    setting.chairAppearVFXPrefab = VRMeetingPrefabManager.instance.PropPrefabsCategory.chairInRegionPrefabSettings[i].chairAppearVFXPrefab;
                    setting.chairDisappearVFXPrefab = VRMeetingPrefabManager.instance.PropPrefabsCategory.chairInRegionPrefabSettings[i].chairDisappearVFXPrefab;
                    LanneVo.LanneVoManager.instance.ChairPrefabSettings[i] = setting;
                }
            }
        }

        private void DestroyOtherPlayersAvatars() {
            // Iterates over copies of the keys, because each destroy removes entries.
            foreach (string userId in new List<string>(unloadedOtherPlayersAvatars.Keys)) {
                DestroyOtherPlayersAvatar(userId);
            }
            foreach (string userId in new List<string>(otherPlayersAvatars.Keys)) {
                DestroyOtherPlayersAvatar(userId);
            }
        }

        private void DestroyOtherPlayersAvatar(string userId) {
            // Removes the id from the scheduler and from both maps, destroying each avatar found;
            // an unknown id does nothing.
            if (unloadedOtherPlayersAvatars.ContainsKey(userId)) {
                VRMeetingAvatar avatar = unloadedOtherPlayersAvatars[userId];
                avatarGenerationScheduler.RemoveAvatar(avatar);
                avatar.DestroyAvatar();
                unloadedOtherPlayersAvatars.Remove(userId);
            }
            if (otherPlayersAvatars.ContainsKey(userId)) {
                otherPlayersAvatars[userId].DestroyAvatar();
                otherPlayersAvatars.Remove(userId);
            }
        }

        protected virtual void OnInputFocusChanged(InputFocusChangedEvent evt) {
            Debug.Log("[VRMeetingAvatarManager][OnInputFocusChanged]: " + evt.inFocus);
            // Stores the focus flag that Update uses for hand idling.
            inFocus = evt.inFocus;
        }


        /// <summary>
        /// While debugging is on, shows world-space yellow text with the self avatar's idle flags
        /// and the activity detector's info.
        /// </summary>
        public class VRMeetingAvatarDebugInfoHandler {
            private VRMeetingAvatarManager avatarManager;
            private bool isDebug = false;
            private GameObject infoObject = null;
            private TextMesh infoTextMesh = null;
            public VRMeetingAvatarDebugInfoHandler(VRMeetingAvatarManager avatarManager) {
                this.avatarManager = avatarManager;
            }
            public void ToggleDebugInfo(bool isActive) {
                isDebug = isActive;
                if (isDebug) {
                    CreateInformationText();
                } else {
                    DestroyInformationText();
                }
            }
            public void Update() {
                if (isDebug) {
                    Transform hmd = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform;
                    // Each frame, places the text 7 units ahead of and 1 unit below the head,
                    // turned so its forward points away from the head.
                    infoObject.transform.position = (hmd.position + (hmd.forward * 7) - hmd.up);
                    infoObject.transform.forward = infoObject.transform.position - hmd.position;
                    infoTextMesh.text = string.Format("Is idle: {0}\nIs disable self avatar idle: {1}\nIs in BRB mode: {2}\nIs force to idle: {3}\n{4}", avatarManager.selfAvatar?.avatarController.IsForceToIdle, avatarManager.IsDisableSelfAvatarIdle, VRMeetingDataManager.instance.UsersData.Me.IsBRBMode, avatarManager.IsForceSelfAvatarToIdle, VRMeetingUserActivityDetector.instance.DebugInfoString);
                }
            }
            private void CreateInformationText() {
                if (infoObject != null) {
                    return;
                }
                infoObject = new GameObject("PoseDetectorInfoObject");
                infoObject.transform.parent = avatarManager.transform;
                infoObject.transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
                infoTextMesh = infoObject.AddComponent<TextMesh>();
                infoTextMesh.fontSize = 100;
                infoTextMesh.color = Color.yellow;
                infoTextMesh.anchor = TextAnchor.MiddleCenter;
                infoTextMesh.alignment = TextAlignment.Center;
                MeshRenderer renderer = infoTextMesh.GetComponent<MeshRenderer>();
                if (renderer != null && renderer.material != null) {
                    // A render queue of 9999 draws the text after the scene geometry.
                    renderer.material.renderQueue = 9999;
                }
            }
            private void DestroyInformationText() {
                if (infoObject != null) {
                    GameObject.Destroy(infoObject);
                }
            }
        }

        /// <summary>
        /// Owns the HMD height offsets and the sit detector. A 60-sample queue of calibrated head
        /// heights is shared with SitPoseDetector, and the detector's result is pushed into the
        /// manager every frame.
        /// </summary>
        public class VRMeetingHMDHeightAdjuster {
            private VRMeetingAvatarManager avatarManager;
            private bool isEnableAlwaysSitMode;
            private float heightOffset = 0.0f;
            private float sitModeOffset = 0.0f;
            private static readonly int HmdHeightQueueSize = 60;
            private ValueQueue hmdHeightQueue;
            private SitPoseDetector sitPoseDetector;
            public float UnscaledCalibratedHmdHeight {
                get {
                    // Head height above the rig in unscaled units, minus sitModeOffset; with an
                    // always-sit offset of −0.34, the reading is raised by 0.34.
                    return (VRSystem.instance.HmdManager.CameraHeadObj.transform.position.y - CommonComponent.VRSystem.instance.CameraRigRoot.transform.position.y) / VRSystem.instance.CameraRigRoot.transform.lossyScale.y - sitModeOffset;
                }
            }
            private FocusAutoCalibrator focusAutoCalibrator;
            private bool isEnableFocusAutoCalibration;
            public VRMeetingHMDHeightAdjuster(VRMeetingAvatarManager avatarManager) {
                this.avatarManager = avatarManager;
                isEnableAlwaysSitMode = false;
                heightOffset = 0.0f;
                sitModeOffset = 0.0f;
                hmdHeightQueue = new ValueQueue(HmdHeightQueueSize);
                sitPoseDetector = new SitPoseDetector(hmdHeightQueue);
            }
            public void EnableAlwaysSitMode() {
                // Only sets the flag; the offset is applied on the next Update.
                isEnableAlwaysSitMode = true;
            }
            public void DisableAlwaysSitMode() {
                // Clears the always-sit offset and immediately applies the remaining height
                // offset.
                isEnableAlwaysSitMode = false;
                sitModeOffset = 0.0f;
                UpdateHmdOffset();
            }
            public void SetFocusAutoCalibrationActive(bool isActive) {
                isEnableFocusAutoCalibration = isActive;
            }
            public void SetHMDHeight(float height) {
                // Offset that brings the head's local Y to the requested height: asking for 1.6
                // with the head at 1.4 stores 0.2, which is applied together with any always-sit
                // offset.
                heightOffset = height - VRSystem.instance.HmdManager.CameraHeadObj.transform.localPosition.y;
                UpdateHmdOffset();
            }
            public void UpdateSitDetectingThreshold() {
                sitPoseDetector.UpdateDetectingThreshold();
            }
            public void Update() {
                // Samples the head height, and runs auto calibration only when it is enabled and
                // the device is one of two specific headset types. It then updates sit detection
                // and reports the result to the manager. In always-sit mode a standing user gets
                // an offset of minus the stand–sit gap and a seated user gets none: with 1.7 and
                // 1.36, standing gives −0.34.
                hmdHeightQueue.PushValue(this.UnscaledCalibratedHmdHeight);
                if (isEnableFocusAutoCalibration) {
                    if ((VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Focus) || (VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Hubble)) {
                        focusAutoCalibrator?.Update();
                    }
                }
                sitPoseDetector.Update();
                // Assigning this can rescale the rig when the state flips while always-stand mode
                // is on.
                avatarManager.IsSitPoseDetected = sitPoseDetector.IsSitPoseDetected;
                if (isEnableAlwaysSitMode) {
                    float unscaledStandSitPoseHeightDifference = avatarManager.UnscaledStandPoseHmdHeight - avatarManager.UnscaledSitPoseHmdHeight;
                    sitModeOffset = sitPoseDetector.IsSitPoseDetected ? 0 : -unscaledStandSitPoseHeightDifference;
                    UpdateHmdOffset();
                }
            }
            private void UpdateHmdOffset() {
                // The height offset and the always-sit offset are summed into a single HMD offset.
                VRSystem.instance.HeightAdjuster.SetHMDOffset(heightOffset + sitModeOffset);
            }
        }
    }
}

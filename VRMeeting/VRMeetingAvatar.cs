/*
 * Drives one meeting participant's avatar. Tracked poses are written into dummy transforms, and a
 * model is requested from the creator manager by avatar data, avatar ID or preset index. A failed
 * load is either retried or replaced by preset index 0. When the model arrives, a coroutine on the
 * avatar manager attaches the controller, hand-pose, voice, speaking, eye-focus, collider,
 * handshake, hair and blend-shape helpers, then sets the loaded flag and fires the callback and a
 * creation event. Update must run every frame, and it only moves the dummies until loading ends.
 * DestroyAvatar sets the destroyed flag first, so a model that loads late is discarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using LanneVo;
using LanneVo.AvatarData;
using VRMeeting.Data;
using VRMeeting.AvatarCollider;
using VRMeeting.HandTracking;
using VRMeeting.Menu;
using VRMeeting.NameCard;
//using VRMeeting.Network;
using VRMeeting.SafeZone;
using VRMeeting.Users;
using VRMeeting.Events.AvatarEvents;

namespace VRMeeting {
    /// <summary>
    /// A instance of virtual reality meeting avatar
    /// </summary>
    public class VRMeetingAvatar {
        // ====== Identifications ======
        public bool isLocal;                         // Is the avatar controlled by local user
        /// <summary>
        /// The ID of the owner of this avatar
        /// </summary>
        public string userId;                        // The ID of the owner of this avatar

        // ====== Transform Component ======
        /// <summary>
        /// The parent object of the avatar
        /// </summary>
        public Transform root;                       // The parent object of the avatar
        /// <summary>
        /// The dummy object representing the position and Revolution of the avatars vitual reality staion/rig
        /// </summary>
        public Transform rig;                        // The dummy object representing the position and Revolution of the avatars vitual reality staion/rig
        /// <summary>
        /// The dummy object representing the position and Revolution of the Head-mounted display
        /// </summary>
        public Transform hmd;                        // The dummy object representing the position and Revolution of the Head-mounted display
        /// <summary>
        /// The dummy object representing the position and Revolution of the left vitual reality controller
        /// </summary>
        public Transform leftController;             // The dummy object representing the position and Revolution of the left vitual reality controller
        /// <summary>
        /// The dummy object representing the position and Revolution of the right vitual reality controller
        /// </summary>
        public Transform rightController;            // The dummy object representing the position and Revolution of the right vitual reality controller
        /// <summary>
        /// The dummy object representing the position of the left elbow
        /// </summary>
        public Transform leftElbow;                  // The dummy object representing the position of the left elbow
        /// <summary>
        /// The dummy object representing the position of the right elbow
        /// </summary>
        public Transform rightElbow;                 // The dummy object representing the position of the right elbow

        // ====== Tracker Data ======
        public Vector3? lastCameraRigPos = null;
        /// <summary>
        /// Together with lastCameraRigPos, this holds the rig pose that Update applied on the
        /// previous loaded frame. Both start null, so the first loaded frame adds no platform
        /// motion and skips the teleport check. Every later frame measures its motion and rotation
        /// jump against these cached values.
        /// </summary>
        public Quaternion? lastCameraRigRot = null;

        // ====== Avatar Component ======
        /// <summary>
        /// The parent object of the avatar meshes
        /// </summary>
        public GameObject avatarObj;                 // The parent object of the avatar meshes
        /// <summary>
        /// The AvatarController component of the avatar
        /// </summary>
        public LanneVoController avatarController;  // The AvatarController component of the avatar

        /// <summary>
        /// The avatar data used to create the avatar
        /// </summary>
        private LanneVoData newAvatarData;          // The avatar data used to create the avatar
        /// <summary>
        /// Cached owner record for this avatar. It is filled lazily by AvatarUser and stays null
        /// until that property is first read.
        /// </summary>
        private VRMeeting.Users.User avatarUser;
        /// <summary>
        /// Looks the owner up once: the local user record when isLocal is set, otherwise the online
        /// user matching userId. A null lookup result is not cached, so the next read repeats the
        /// lookup instead of returning a stale null.
        /// </summary>
        private VRMeeting.Users.User AvatarUser {
            get {
                if (this.avatarUser == null) {
                    if (this.isLocal) {
                        this.avatarUser = VRMeetingDataManager.instance.UsersData.Me;
                    } else {
                        this.avatarUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId);
                    }
                }
                return this.avatarUser;
            }
        }

        /// <summary>
        /// The pre-defined avatar ID
        /// </summary>
        private long? avatarId;                      // The pre-defined avatar ID
        /// <summary>
        /// Avatar data takes priority here. Once newAvatarData is set, by the constructor or by
        /// OnAvatarLoaded, its Id is returned. Otherwise the pre-defined ID passed in is returned,
        /// which is null for avatars built from a preset index.
        /// </summary>
        public long? AvatarId { get {
            if (this.newAvatarData != null) {
                return this.newAvatarData.Id;
            }
            return this.avatarId;
        } }
        /// <summary>
        /// Null until data is supplied or a model finishes loading. OnAvatarLoaded replaces it with
        /// the data the creator manager returned, which may describe the fallback preset rather
        /// than the requested avatar.
        /// </summary>
        public LanneVoData NewGenAvatarData { 
            get {
                return this.newAvatarData;
            } 
        }

        /// <summary>
        /// The pre-defined avatar index
        /// </summary>
        private int avatarIndex;                     // The pre-defined avatar index

        // ====== Avatar Initialization ======
        /// <summary>
        /// Does avatar show appearing VFX when the avatar is instantiated
        /// </summary>
        private bool isShowAppearVFX;                // Does avatar show appearing VFX when the avatar is instantiated
        /// <summary>
        /// Does avatar play spawn sound when the avatar is instantiated (For local Only)
        /// </summary>
        private bool isPlaySpawnSound;               // Does avatar play spawn sound when the avatar is instantiated (For local Only)
        /// <summary>
        /// Should avatar spawn at specific position (For local Only)
        /// </summary>
        private Vector3 spawnPosition;               // Should avatar spawn at specific position (For local Only)
        /// <summary>
        /// Should avatar spawn at specific rotation (For local Only)
        /// </summary>
        private Quaternion spawnRotation;            // Should avatar spawn at specific rotation (For local Only)

        /// <summary>
        /// Is the avatar mesh combined to reduce drawcall
        /// </summary>
        private bool isCombineMesh;                  // Is the avatar mesh combined to reduce drawcall
        /// <summary>
        /// Is the avatar shadow mesh combined to reduce drawcall
        /// </summary>
        private bool isCombineShadowMesh;            // Is the avatar shadow mesh combined to reduce drawcall

        /// <summary>
        /// Exposes the constructor flag. The same value is passed to the controller's Initialize
        /// during setup.
        /// </summary>
        public bool IsShowAppearVFX { get { return this.isShowAppearVFX; } }

        // ====== Voice ======
        /// <summary>
        /// The component handling the speaking status of the avatar
        /// </summary>
        private VRMeetingAvatarSpeakingController avatarSpeakingController;         // The component handling the speaking status of the avatar
        /// <summary>
        /// The component handling the voice of the avatar
        /// </summary>
        private VRMeetingAvatarVoiceChatController avatarVoiceChatController;       // The component handling the voice of the avatar

        // ====== Animation ======
        /// <summary>
        /// The component handling the eye focusing animation of the avatar
        /// </summary>
        private VRMeetingAvatarEyeFocusController avatarEyeFocusController;         // The component handling the eye focusing animation of the avatar
        /// <summary>
        /// The manager of the colliders on the avatar's hands and body
        /// </summary>
        private VRMeeting.AvatarCollider.AvatarColliderManager avatarColliderManager;
        /// <summary>
        /// Null until the setup coroutine creates the manager, and reset to null by DestroyAvatar,
        /// so callers must check it before use.
        /// </summary>
        public VRMeeting.AvatarCollider.AvatarColliderManager colliderManager { get { return this.avatarColliderManager; } }

        /// <summary>
        /// Added only when setup runs in the online-room state. Otherwise it stays null, and both
        /// handshake dummy properties then return null.
        /// </summary>
        private VRMeetingAvatarHandshakeController handshakeController;             // The component handling the avatar's handshake behavior
        /// <summary>
        /// Created only for remote avatars in the online-room state. While it is null, add and
        /// remove requests are ignored, and Update always applies the hand rotation limits.
        /// </summary>
        private AvatarReplacedTransformData replacedTransformData;

        /// <summary>
        /// Created only when the controller reports blend-shape facial expressions. Update skips
        /// blend-shape following while it is null.
        /// </summary>
        private VRMeetingFacialExpressionBlendShapeFollower blendShapeFollower;     // The component handling the avatar's blend shape animation

        /// <summary>
        /// The component handling the avatar's hair animation
        /// </summary>
        private AvatarHairHandler hairHandler;                                      // The component handling the avatar's hair animation

        /// <summary>
        /// The controller's position/ anim settings for avtars with no hand-tracking available (e.g Vive with hand-tracking off/ Daydream controller)
        /// </summary>
        private LanneVo.ControllerPose leftControllerPose;                         // The controller's position/ anim settings for avtars with no hand-tracking available (e.g Vive with hand-tracking off/ Daydream controller)
        /// <summary>
        /// Both controller poses are written only for the local avatar in Update, from the input
        /// system's touch pad, trigger and grip state, and are then handed to the controller.
        /// </summary>
        private LanneVo.ControllerPose rightControllerPose;                        // The controller's position/ anim settings for avtars with no hand-tracking available (e.g Vive with hand-tracking off/ Daydream controller)

        /// <summary>
        /// Component storing and handling hand pose raw data
        /// </summary>
        private AvatarHandPoseTracker handPoseTracker;                              // Component storing and handling hand pose raw data
        /// <summary>
        /// Null until the setup coroutine adds the tracker component to the model.
        /// </summary>
        public AvatarHandPoseTracker HandPoseTracker { get { return this.handPoseTracker; } }

        // ====== VRMeetingAvatarManager Controller ======
        /// <summary>
        /// The callback invoked when the avatar is successfully loaded
        /// </summary>
        private Action<VRMeetingAvatar> onAvatarLoadedCallback;
        /// <summary>
        /// Is Avatar generation Process started. This flag is used to avoid duplicated avatar creation
        /// </summary>
        private bool isStartGeneratingAvatar = false;
        /// <summary>
        /// Set by the first GenerateAvatar call and never cleared. Callers can use it to tell
        /// whether generation still has to be started when the constructor was told not to generate
        /// immediately.
        /// </summary>
        public bool IsStartGeneratingAvatar { get { return this.isStartGeneratingAvatar; } }
        /// <summary>
        /// The time (in seconds) Avatar generation Process started
        /// </summary>
        private float avatarGenerationStartTime = -1;
        /// <summary>
        /// Stays -1 until GenerateAvatar runs. After that it holds Time.realtimeSinceStartup from
        /// the latest attempt, retries included, so the elapsed load time is realtimeSinceStartup
        /// minus this value.
        /// </summary>
        public float AvatarGenerationStartTime { get { return this.avatarGenerationStartTime; } }
        /// <summary>
        /// Is the avatar's model successfully loaded and set up in scene
        /// </summary>
        private bool isAvatarLoaded = false;
        /// <summary>
        /// Becomes true only at the very end of setup, after every helper exists. Update and
        /// DestroyAvatar use it to choose between the pre-load path and the loaded path.
        /// </summary>
        public bool IsAvatarLoaded { get { return this.isAvatarLoaded; } }
        /// <summary>
        /// Is the avatar destroyed
        /// </summary>
        private bool isAvatarDestroyed = false;

        /// <summary>
        /// The coroutine of initializing all components of this avatar after the model is loaded
        /// </summary>
        private IEnumerator initAvatarCoroutine;

        // ====== Avatar Loading Status ======
        /// <summary>
        /// The rotate image UI-menu showing the avatar is being constructed and is waiting to be loaded
        /// </summary>
        private AvatarLoadingBoardMenuController loadingMenuController;             // The rotate image UI-menu showing the avatar is being constructed and is waiting to be loaded


        // ====== Avatar Last Modified Time ======
        public float UpdateTime {
            // Returns 0 when no avatar data exists, for example for avatars created from an ID or
            // an index whose model has not loaded yet.
            get {
                if (this.newAvatarData != null) {
                    return this.newAvatarData.UpdateTime;
                } else {
                    return 0f;
                }
            }
        }

        // ====== Avatar Settings ======
        private bool isPushElbowOffsetTowardOut;

        // ====== Safe Zone ======
        private bool isForcedBodyCollisionDetection = false;

        /// <summary>
        /// Set once the fallback to preset index 0 starts. From then on OnGenerateAvatarFail
        /// returns immediately, so a failing fallback cannot start another fallback or a retry.
        /// </summary>
        private bool isTryToLoadDefaultAvatar = false;

        /// <summary>
        /// Set when a sharing-violation failure schedules a retry. It lets the next GenerateAvatar
        /// call pass the reentry guard once, and GenerateAvatar clears it again straight away.
        /// </summary>
        private bool isTryToReLoadAvatar = false;

        /// <summary>
        /// Create a new virtual reality meeting avatar with a pre-defined avatar model
        /// </summary>
        /// <param name="isLocal">Is the avatar controlled by local user</param>
        /// <param name="userId">The ID of the owner of this avatar</param>
        /// <param name="avatarId">The pre-defined avatar ID for avatars made by Avatar SDK Studio</param>
        /// <param name="avatarIndex">The pre-defined avatar index for avatars made from default avatar assets</param>
        /// <param name="root">The parent object of the avatar</param>
        /// <param name="rig">The dummy object representing the position and Revolution of the avatars vitual reality staion/rig</param>
        /// <param name="hmd">The dummy object representing the position and Revolution of the Head-mounted display</param>
        /// <param name="leftController">The dummy object representing the position and Revolution of the left vitual reality controller</param>
        /// <param name="rightController">The dummy object representing the position and Revolution of the right vitual reality controller</param>
        /// <param name="isShowAppearVFX">Does avatar show appearing VFX when the avatar is instantiated</param>
        /// <param name="isPlaySpawnSound">Does avatar play spawn sound when the avatar is instantiated (For local Only)</param>
        /// <param name="spawnPosition">Should avatar spawn at specific position (For local Only)</param>
        /// <param name="spawnRotation">Should avatar spawn at specific rotation (For local Only)</param>
        /// <param name="isCombineMesh">Is the avatar mesh combined to reduce drawcall </param>
        /// <param name="isCombineShadowMesh">Is the avatar shadow mesh combined to reduce drawcall</param>
        /// <param name="onAvatarLoadedCallback">The callback invoked when the avatar is successfully loaded</param>
        /// <param name="isGenerateAvatarImmediately">Generate avatar model immediately after Avatar instantiate</param>
        public VRMeetingAvatar(
            bool isLocal,
            string userId,
            LanneVoData newAvatarData,
            long? avatarId,
            int avatarIndex,
            Transform root,
            Transform rig,
            Transform hmd,
            Transform leftController,
            Transform rightController,
            bool isShowAppearVFX,
            bool isPlaySpawnSound,
            Vector3 spawnPosition,
            Quaternion spawnRotation,
            bool isCombineMesh,
            bool isCombineShadowMesh,
            Action<VRMeetingAvatar> onAvatarLoadedCallback,
            bool isGenerateAvatarImmediately,
            bool isPushElbowOffsetTowardOut,
            bool isForcedBodyCollisionDetection) {
            // Set Identifications
            this.isLocal = isLocal;
            this.userId = userId;
            // Set Transform Data
            this.newAvatarData = newAvatarData;
            // All three avatar sources are stored. GenerateAvatar picks the avatar data first,
            // then the ID, then the preset index.
            this.avatarId = avatarId;
            this.avatarIndex = avatarIndex;
            this.root = root;
            this.rig = rig;
            this.hmd = hmd;
            this.leftController = leftController;
            this.rightController = rightController;

            // Set Avatar Initialization data
            this.isShowAppearVFX = isShowAppearVFX;
            this.isPlaySpawnSound = isPlaySpawnSound;
            this.spawnPosition = spawnPosition;
            this.spawnRotation = spawnRotation;
            this.isCombineMesh = isCombineMesh;
            this.isCombineShadowMesh = isCombineShadowMesh;

            // Set Avatar Callback
            this.onAvatarLoadedCallback = onAvatarLoadedCallback;

            // Reset Flag
            this.isAvatarLoaded = false;
            this.isAvatarDestroyed = false;

            // Set Avatar Settings
            this.isPushElbowOffsetTowardOut = isPushElbowOffsetTowardOut;

            // Set Safe zone settings
            this.isForcedBodyCollisionDetection = isForcedBodyCollisionDetection;

            // With true, the model request starts before the remote loading board exists. With
            // false, generation is left to a later GenerateAvatar call from outside this class.
            if (isGenerateAvatarImmediately) {
                this.GenerateAvatar();
            }

            // Remote avatars get a floating loading board showing the owner's profile name, turned
            // toward the local camera head; the local avatar gets none. This step needs userId to
            // be among the online users, because the profile name is read from that record.
            if (!isLocal) /* Others */ {
                    GameObject loadingMenu = UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.TBDPrefabsCategory.avatarLoadingMenuPrefab);
                    this.loadingMenuController = loadingMenu.GetComponent<AvatarLoadingBoardMenuController>();
                    this.loadingMenuController.SetName(VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId).Profile.Name);
                    this.loadingMenuController.SetFacingTarget(CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform);
                    // The board sits under the head, at the rig's floor height. For example, a
                    // head at (1, 1.6, 2) and a rig at height 0 give a board at (1, 0, 2). Update
                    // repeats this placement every frame until the model loads.
                    Vector3 floorPos = this.hmd.position;
                    floorPos.y = this.rig.position.y;
                    this.loadingMenuController.SetFloorPosition(floorPos);
            }
        }

        /// <summary>
        /// Generate avatar using current avatar information
        /// </summary>
        public void GenerateAvatar() {
            // A second call while generation is under way is refused, unless a sharing-violation
            // retry has set isTryToReLoadAvatar. So the model is requested at most once per
            // attempt.
            if (this.isStartGeneratingAvatar && !this.isTryToReLoadAvatar) {
                Debug.LogError("[VRMeetingAvatar::GenerateAvatar] Avatar generation has been started, so ignore it this time.");
                return; // To prevent reentrant
            }
            this.isStartGeneratingAvatar = true;
            this.isTryToReLoadAvatar = false;
            // Restamped on every attempt, so after a retry the start time reflects the latest
            // request rather than the first one.
            this.avatarGenerationStartTime = Time.realtimeSinceStartup;
            try {
                // Source priority: full avatar data first, then the avatar ID, then the preset
                // index. Every path gives the creator manager the same spawn pose and the same
                // success and failure callbacks.
                if (this.newAvatarData != null) {
                    // If we got new avatar data, we need to load avatar another way
                    Debug.Log("[VRMeetingAvatar::GenerateAvatar] Create avatar by new avatar data. "
                    + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty) +
                    ", Name: " + this.AvatarUser.Profile.Name);
                    VRMeetingAvatarCreatorManager.instance.GenerateAvatar(
                        newAvatarData,
                        this.isLocal,
                        this.spawnPosition,
                        this.spawnRotation,
                        OnAvatarLoaded,
                        OnGenerateAvatarFail
                        );
                    // Returning here keeps the ID and index paths from also being requested for an
                    // avatar that already has data.
                    return;
                }
                // Without data, a present ID selects the ID path; the index is used only when the
                // ID is null. A Builder on which neither setter was called passes index -1 down
                // this branch.
                if (this.avatarId.HasValue) {
                    Debug.Log("[VRMeetingAvatar::GenerateAvatar] Create avatar by avatar ID. "
                    + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty) +
                    ", Name: " + this.AvatarUser.Profile.Name +
                    ", Avatar ID: " + this.avatarId.Value);
                    VRMeetingAvatarCreatorManager.instance.GenerateAvatarByAvatarId(
                        this.avatarId.Value,
                        this.isLocal,
                        this.spawnPosition,
                        this.spawnRotation,
                        OnAvatarLoaded,
                        OnGenerateAvatarFail
                    );
                } else {
                    Debug.Log("[VRMeetingAvatar::GenerateAvatar] Create avatar by avatar index: " + this.avatarIndex + ". "
                    + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty));
                    VRMeetingAvatarCreatorManager.instance.GenerateAvatarByAvatarIndex(
                        this.avatarIndex,
                        this.isLocal,
                        this.spawnPosition,
                        this.spawnRotation,
                        OnAvatarLoaded,
                        OnGenerateAvatarFail
                    );
                }
            } catch (Exception e) {
                // An exception thrown while the request is being made goes through the same
                // failure handler as an asynchronous failure, with the full exception text as the
                // message. That text then decides between a retry and the fallback.
                string errorString = e.ToString();
                Debug.LogError("[VRMeetingAvatar:GenerateAvatar] Exception: " + errorString);
                this.OnGenerateAvatarFail(errorString);
            }
        }

        /// <summary>
        /// Generate default avatar after invalid avatar is failed
        /// </summary>
        private void OnGenerateAvatarFail(string errorString) {
            // Failures that arrive after DestroyAvatar, or after the default-avatar fallback has
            // begun, are ignored. This keeps a discarded avatar from loading again and keeps
            // failures from chaining.
            if (this == null || this.isAvatarDestroyed || this.isTryToLoadDefaultAvatar) {
                return;
            }

            // The match is an ordinal, case-sensitive substring test on the message. Only text
            // that contains that exact phrase takes the retry path. Everything else, including
            // exception text routed from GenerateAvatar's catch, falls through to the default
            // avatar.
            if (errorString.Contains("Sharing violation"))
            {
                // 如果是共享冲突，说明可能因为反复读取avatar工程包时，AssetBundle还没完全render出来，等待和重试即可
                Debug.LogError("[VRMeetingAvatar:OnGenerateAvatarFail] Failed to generate avatar. Retry to generate avatar later. "
                    + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty)
                    + ", Name: " + this.AvatarUser.Profile.Name);
                // Set before the retry is queued, so that the retried GenerateAvatar call gets
                // past its reentry guard.
                this.isTryToReLoadAvatar = true;
                // 每隔一段时间重试一次，直到成功为止
                VRMeetingAvatarCreatorManager.instance.RetryGenerateAvatar(this);
            } else {
                // Any other failure switches to preset index 0 for good and reports the failure on
                // the event bus.
                Debug.LogError("[VRMeetingAvatar:OnGenerateAvatarFail] Failed to generate avatar. Fallback to generate default avatar. "
                    + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty)
                    + ", Name: " + this.AvatarUser.Profile.Name
                    + ", Error: " + errorString);
                try {
                    // Set before the request, so any later call to this handler returns at once.
                    // The fallback's own failure goes to the logging lambda rather than back here,
                    // which keeps failures from looping.
                    this.isTryToLoadDefaultAvatar = true;
                    VRMeetingAvatarCreatorManager.instance.GenerateAvatarByAvatarIndex(
                        0, // The first preset avatar not depends on AvatarSDK or ReadyPlayerMe
                        this.isLocal,
                        this.spawnPosition,
                        this.spawnRotation,
                        OnAvatarLoaded,
                        (string msg) => {
                            Debug.LogError("[VRMeetingAvatar:OnGenerateAvatarFail] GenerateAvatarByAvatarIndex Failed: " + msg);
                        }
                    );
                } catch (Exception e) {
                    // A synchronous exception from the fallback request replaces the original
                    // message in what is logged and broadcast.
                    errorString = e.ToString();
                } finally {
                    Debug.LogError("[VRMeetingAvatar:OnGenerateAvatarFail] errorString: " + errorString);
                    // Raised in finally, so the failure event fires once per fallback whether or
                    // not the fallback request threw. The retry branch raises no event at all.
                    EventBus.TriggerEvent(new LoadAvatarFailedEvent(this.isLocal, errorString));
                }
            }
        }

        /// <summary>
        /// Start initializing the avatar after its model is loaded
        /// </summary>
        private void OnAvatarLoaded(GameObject avatarObj, LanneVoData avatarData) {
            // A model that finishes loading after DestroyAvatar is destroyed at once, because
            // nothing else owns it and the dummies it would follow are already gone.
            if (this.isAvatarDestroyed) {
                Debug.LogError("[VRMeetingAvatar:OnAvatarLoaded] Avatar is loaded but user has been removed, so destroy avatar. "
                    + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty));
                GameObject.Destroy(avatarObj);
                return;
            }
            
            // The creator manager's data replaces whatever was supplied. From now on AvatarId and
            // UpdateTime report the model that actually loaded, including a fallback preset.
            this.newAvatarData = avatarData;
            // Init avatar to make it stance, controller the motion and voice of avatar
            this.initAvatarCoroutine = this.InitAvatarCoroutine(avatarObj);
            // The enumerator is kept so that DestroyAvatar can stop setup midway. It runs on the
            // avatar manager because this class is not a MonoBehaviour and cannot start coroutines
            // itself.
            VRMeetingAvatarManager.instance.StartCoroutine(this.initAvatarCoroutine);
        }

        /// <summary>
        /// Initialize the avatar after its model is loaded
        /// </summary>
        private IEnumerator InitAvatarCoroutine(GameObject avatarObj) {
            // Setup order matters here. The controller is configured and initialized first,
            // because the gesture, hand-pose, voice, speaking, eye-focus and collider helpers all
            // take it or this avatar. The loading board is removed and the loaded flag is set only
            // at the end.
            Debug.Log("[VRMeetingAvatar::InitAvatarCoroutine] InitAvatarCoroutine starts. "
                + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty));
            // Set up the model's Transform data
            this.avatarObj = avatarObj;
            // Every object in the model hierarchy is moved to the Avatar layer before any helper
            // is attached.
            LayerUtils.SetLayerRecursively(avatarObj.transform, "Avatar");

            // Remote avatars get new elbow dummies, which Update positions from the received elbow
            // positions. The constructor never assigns the elbows, so for the local avatar they
            // stay unset, and its controller estimates elbows instead.
            if (!this.isLocal) {
                // Create a new dummy for storing data of projected elbow position of the avatar
                this.leftElbow = new GameObject("Left Elbow").transform;
                this.rightElbow = new GameObject("Right Elbow").transform;
            }

            // Setup VRMeetingAvatarController
            {
                // The hand mode decides whether both controllers drive the hands or only one.
                // Headsets in the first group, and unknown ones, always use both controllers.
                HandMode handMode                   = HandMode.Default;
                int avatarDeviceRenderModelId        = 0;

                // The headset is read from the owner's user record, so a remote avatar is set up
                // for the remote user's device rather than the local one.
                CommonComponent.VRHeadSetDevice others_device = AvatarUser.HeadSetDevice;
                switch (others_device) {
                    case CommonComponent.VRHeadSetDevice.Vive:
                    case CommonComponent.VRHeadSetDevice.VivePro:
                    case CommonComponent.VRHeadSetDevice.Horus:
                    case CommonComponent.VRHeadSetDevice.Sunrise:
                    case CommonComponent.VRHeadSetDevice.VivePro2: {
                            handMode = HandMode.Default;
                            break;
                        }
                    case CommonComponent.VRHeadSetDevice.Focus:
                    case CommonComponent.VRHeadSetDevice.Hubble: {
                            // The second headset group uses both controllers only when the owner's
                            // controllers are tracked with six degrees of freedom. Otherwise it
                            // picks the right-only mode when the local right controller manager
                            // reports being the dominant hand, and the left-only mode when it does
                            // not.
                            if (AvatarUser.ControllerTrackingMethod == VRMeeting.Users.UserDeviceTrackingMethod.Track6Dof) {
                                handMode = HandMode.Default;
                            } else if (CommonComponent.VRSystem.instance.RightControllerManager.isDominantHand) {
                                // Right hand is the dominant hand
                                handMode = HandMode.OnlyRightController;
                            } else {
                                // Left hand is the dominant hand
                                handMode = HandMode.OnlyLeftController;
                            }
                            break;
                        }
                    case CommonComponent.VRHeadSetDevice.Other:
                    default: {
                            handMode = HandMode.Default;
                            break;
                        }
                }

                // The controller is handed the same dummy transforms that Update writes the
                // tracked poses into.
                this.avatarController                       = avatarObj.GetComponent<LanneVoController>();
                this.avatarController.OriginHmd             = this.hmd;
                this.avatarController.OriginLeftController  = this.leftController;
                this.avatarController.OriginRightController = this.rightController;

                // Input timestamp detection is enabled only for remote avatars, matching Update,
                // which copies the received timestamps into the controller's input data only for
                // them. Only the local avatar estimates its own elbows; remote ones use the
                // dummies created above.
                this.avatarController.IsEnableInputTimestampDetection = !this.isLocal;
                this.avatarController.EstimateElbows        = this.isLocal;
                this.avatarController.LeftElbow             = this.leftElbow;
                this.avatarController.RightElbow            = this.rightElbow;
                // Sit height comes from the avatar manager for the local user and from the owner's
                // online record for a remote user.
                this.avatarController.AvatarData.SitHeight  = this.isLocal ?
                    VRMeetingAvatarManager.instance.SitPoseHmdHeight :
                    VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId).SitPoseHmdHeight;
                this.avatarController.IsLocal               = this.isLocal;

                this.avatarController.UserId                = this.userId;
                this.avatarController.HandMode              = handMode;
                this.avatarController.IsForcedBodyCollisionDetection = this.isForcedBodyCollisionDetection;
                this.avatarController.IsPushElbowOffsetTowardOut = this.isPushElbowOffsetTowardOut;

                // Head tilt is locked only for remote users on one specific headset value. The
                // local avatar never locks it.
                this.avatarController.ShouldLockHeadTilt = !this.isLocal && others_device == CommonComponent.VRHeadSetDevice.Horus;

                // Stand height and arm length come from the local user record or from the owner's
                // online record. Both go to Initialize together with an anchor offset chosen by
                // headset, tracking method and phone mode.
                float standPoseHmdHeight =
                    this.isLocal ?
                    VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight :
                    VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId).StandPoseHmdHeight;
                float armLength =
                    this.isLocal ?
                    VRMeetingDataManager.instance.UsersData.Me.ArmLength :
                    VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId).ArmLength;

                // Whether this avatar just holds a phone, otherwise by default the avatar is designed to holds the controllers.
                bool isPhoneAvatar = this.isLocal && ((CommonComponent.VRSystem.instance.LeftControllerManager.GetRenderModelType() == CommonComponent.VRControllerRenderModelType.Phone)
                    || (CommonComponent.VRSystem.instance.RightControllerManager.GetRenderModelType() == CommonComponent.VRControllerRenderModelType.Phone));
                // Setup waits here until the controller's Initialize finishes. The phone flag can
                // be true only for the local avatar, when either local controller renders as a
                // phone.
                yield return this.avatarController.Initialize(this.isShowAppearVFX, standPoseHmdHeight, armLength,
                    VRMeetingAvatarControllerAnchorUtils.GetAchorOffset(others_device, AvatarUser.ControllerTrackingMethod == VRMeeting.Users.UserDeviceTrackingMethod.Track6Dof, isPhoneAvatar));

                // Gestures are set only after initialization, because SetDefaultGesture calls into
                // the initialized controller.
                this.SetDefaultGesture();
            }

            // Hand Pose Tracker
            {
                // The hand-pose tracker is added to every avatar. Only the local one reads the
                // device; remote ones get pose data written in by Update.
                this.handPoseTracker = avatarObj.AddComponent<AvatarHandPoseTracker>();
                this.handPoseTracker.Initialize();
                this.handPoseTracker.IsGetDataFromDevice = this.isLocal;
            }

            // Custom settings for others' controller
            if (!this.isLocal) {
                // Remote avatars copy eye-tracking, lip-sync and pose state from the owner's
                // record once, here during setup.
                this.avatarController.EyeTrackingType = VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId).AvatarInfo.EyeTrackingType;
                this.avatarController.LipSyncType = VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId).AvatarInfo.LipSyncType;
                this.avatarController.AvatarPoseState = VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.userId).UserAvatarPoseState;
                Debug.Log("[VRMeetingAvatar::InitAvatarCoroutine] Others EyeTrackingType:" + this.avatarController.EyeTrackingType.ToString() +
                    " LipSyncType:" + this.avatarController.LipSyncType.ToString());
            } else {
                // The local avatar listens for changes on its own controller instead. Its current
                // types are written into the users data, and a sync event pushes its info to the
                // network. Each listener forwards its change as an event bus event.
                this.avatarController.StartListeningEyeTrackingTypeChangedEvent(this.OnSelfAvatarEyeTrackingTypeChanged);
                this.avatarController.StartListeningLipSyncTypeChangedEvent(this.OnSelfAvatarLipSyncTypeChanged);
                this.avatarController.StartListeningAvatarPoseStateChangedEvent(this.OnAvatarPoseStateChanged);
                VRMeetingDataManager.instance.UsersData.SetMyEyeTrackingType(this.avatarController.EyeTrackingType);
                VRMeetingDataManager.instance.UsersData.SetMyLipSyncType(this.avatarController.LipSyncType);
                Debug.Log("[VRMeetingAvatar::InitAvatarCoroutine] Self EyeTrackingType:" + this.avatarController.EyeTrackingType.ToString() +
                    " LipSyncType:" + this.avatarController.LipSyncType.ToString());

                EventBus.TriggerEvent(new SyncLocalAvatarInfoToNetworkEvent());
            }

            // Create VRMeetingAvatarVoiceChatController to get the mic data, trigger talking animation etc. based on vocal expression
            this.avatarVoiceChatController = new VRMeetingAvatarVoiceChatController();
            // The voice chat and speaking helpers are plain objects bound to the controller.
            // DestroyAvatar deinitializes them only when loading has finished, because only then
            // are they sure to exist.
            this.avatarVoiceChatController.Initialize(this.avatarController, this.isLocal);

            // Create VRMeetingAvatarSpeakingController to get talk status, and set up the timer start/stop talking
            this.avatarSpeakingController = new VRMeetingAvatarSpeakingController();
            this.avatarSpeakingController.Initialize(this.avatarController, this.isLocal);

            // Setup VRMeetingAvatarEyeFocusController to set up the eye focusing behavior (e.g. look at whom's talking, look at different parts on whiteboard)
            this.avatarEyeFocusController = new VRMeetingAvatarEyeFocusController();
            // Eye focus is given this avatar itself, and Update advances it on every loaded frame.
            this.avatarEyeFocusController.Initialize(this);

            // Setup Collider Manager
            this.avatarColliderManager = new VRMeeting.AvatarCollider.AvatarColliderManager();
            this.avatarColliderManager.Initialize(this, this.isLocal);
            // Create collider for clicking name card
            if (!this.isLocal) {
                // Remote avatars get a body collider on the Avatar layer, with 0.2 as its size
                // argument, anchored at the head dummy. It carries hover and name-card handlers
                // bound to userId. Both handlers are skipped if the manager returns no collider.
                GameObject bodyCollider = this.avatarColliderManager.CreateBodyCollider("BodyCollider", "Avatar", 0.2f, this.hmd);
                if (bodyCollider != null) {
                    HoverInteractable interactable = bodyCollider.AddComponent<HoverInteractable>();
                    NameCardInteraction nameCardInteraction = bodyCollider.AddComponent<NameCardInteraction>();
                    nameCardInteraction.SetUserId(this.userId);
                    nameCardInteraction.RegisterCallbacks(interactable);
                }
            }

            // Every avatar gets a hand collider on the AvatarHand layer, with 0.15 as its size
            // argument. It sits at the middle finger's proximal bone of each hand, as reported by
            // the model's humanoid Animator.
            Animator robotAnimator = avatarObj.GetComponent<Animator>();
            Transform leftHandAnchor = robotAnimator.GetBoneTransform(HumanBodyBones.LeftMiddleProximal);
            this.avatarColliderManager.CreateLeftHandCollider("LeftHandCollider", "AvatarHand", 0.15f, leftHandAnchor);
            Transform rightHandAnchor = robotAnimator.GetBoneTransform(HumanBodyBones.RightMiddleProximal);
            this.avatarColliderManager.CreateRightHandCollider("RightHandCollider", "AvatarHand", 0.15f, rightHandAnchor);

            // Only load Handshake controller and hair handler on online room state.
            VRMeetingStateEnum curState = (VRMeetingStateEnum)VRMeetingStateManager.instance.GetCurStateId();
            Debug.Log("Initial Avatar on state:" + curState);
            // Handshake, hair and SafeZoneSensor helpers are added only in the online-room state.
            // In any other state they stay null, and Update, DestroyAvatar and the handshake
            // properties all allow for that.
            if (curState == VRMeetingStateEnum.OnlineRoomState)
            {
                // Add handshake controller
                handshakeController = avatarObj.AddComponent<VRMeetingAvatarHandshakeController>();
                // Handshake setup takes the collider manager, so it must come after the hand
                // colliders are created above.
                handshakeController.Initialize(this, avatarColliderManager);

                // For the local avatar, a hair handler is added only when the current headset
                // counts as a non-VR device and the model has a hair bone component. A
                // SafeZoneSensor is added unless that feature is force-disabled.
                if (avatarController.IsLocal)
                {
                    // Disable handler on local avatar, because we will never see it when using headmounted display.
                    if (NoneVRPlayerUtils.IsNoneVRDevice(CommonComponent.VRSystem.instance.CurrentHeadSetDevice))
                    {
                        DynamicBone dynamicBone = avatarObj.GetComponentInChildren<DynamicBone>();
                        if (dynamicBone != null)
                        {
                            hairHandler = avatarObj.AddComponent<AvatarHairHandler>();
                            hairHandler.Initialize(dynamicBone);
                        }
                    }

                    // Safe Zone
                    if (!SafeZoneDevice.ForceDisableSafeZoneFeature) {
                        avatarObj.AddComponent<SafeZoneSensor>();
                    }
                }
                else
                {
                    //Add Replace transform data
                    replacedTransformData = new AvatarReplacedTransformData(this);

                    // Hair handler
                    DynamicBone dynamicBone = avatarObj.GetComponentInChildren<DynamicBone>();
                    // Remote avatars always get replaced-transform tracking in this state, and
                    // they get a hair handler whenever the model has a hair bone component.
                    if (dynamicBone != null)
                    {
                        hairHandler = avatarObj.AddComponent<AvatarHairHandler>();
                        hairHandler.Initialize(dynamicBone);
                    }
                }
            }

            // Blend-shape following assumes a fixed model layout: Model/Head holds the face and
            // eyebrow meshes as its first two children, and Model/Jaw holds teeth and mouth. A
            // missing part is passed as null; for example, a head with one child gives a face mesh
            // and a null eyebrow mesh.
            if (this.avatarController.FacialExpressionType == FacialExpressionType.BlendShape) {
                // Initialize Face Bleandshapes
                // Head
                Transform head = avatarObj.transform.Find("Model/Head");
                SkinnedMeshRenderer facialSkinMeshComponent = head && head.childCount > 0 ? head.GetChild(0).GetComponent<SkinnedMeshRenderer>() : null;
                SkinnedMeshRenderer eyebrowSkinMeshComponent = head && head.childCount > 1 ? head.GetChild(1).GetComponent<SkinnedMeshRenderer>() : null;

                // Jaw
                Transform jaw = avatarObj.transform.Find("Model/Jaw");
                SkinnedMeshRenderer teethSkinMeshComponent = jaw && jaw.childCount > 0 ? jaw.GetChild(0)?.GetComponent<SkinnedMeshRenderer>() : null;
                SkinnedMeshRenderer mouthSkinMeshComponent = jaw && jaw.childCount > 1 ? jaw.GetChild(1).GetComponent<SkinnedMeshRenderer>() : null;

                this.blendShapeFollower = new VRMeetingFacialExpressionBlendShapeFollower(facialSkinMeshComponent, eyebrowSkinMeshComponent, teethSkinMeshComponent, mouthSkinMeshComponent);
            }

            // Remove Loading Menu to show model instead
            if (this.loadingMenuController != null) {
                // The loading board is removed only now, so a remote user keeps seeing it until
                // every helper is ready.
                GameObject.Destroy(this.loadingMenuController.gameObject);
            }

            // Set the flag of avatar's loaded state
            this.isAvatarLoaded = true;
            // Clearing the stored enumerator tells DestroyAvatar that there is no setup left to
            // stop.
            this.initAvatarCoroutine = null;
            // The loaded flag is set before the callback and the creation event, so their
            // listeners already see IsAvatarLoaded as true.
            Debug.Log("[VRMeetingAvatar::InitAvatarCoroutine] InitAvatarCoroutine finished. "
                + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty));
            // Trigger call back
            this.onAvatarLoadedCallback?.Invoke(this);

            // Broadcast event
            EventBus.TriggerEvent(new CreateAvatarEvent(avatarObj, avatarController, isLocal, isPlaySpawnSound));
        }

        /// <summary>
        /// Update every frame
        /// </summary>
        public void Update(
            TransformData rigData,
            TransformData hmdData,
            TransformData leftControllerData,
            TransformData rightControllerData,
            Vector3? leftElbowPosition = null,
            Vector3? rightElbowPosition = null,
            AvatarFacialData facialData = null,
            AvatarHandPoseData leftHandPoseData = null,
            AvatarHandPoseData rightHandPoseData = null) {

            // Until loading ends, received poses are copied straight into the dummies with no rig
            // remapping. A null argument leaves its dummy unchanged.
            if (!this.isAvatarLoaded) {
                // If Avatar has not been loaded yet
                if (rigData != null) {
                    this.rig.position = rigData.position;
                    this.rig.rotation = rigData.rotation;
                }
                if (hmdData != null) {
                    this.hmd.position = hmdData.position;
                    this.hmd.rotation = hmdData.rotation;
                }
                if (leftControllerData != null) {
                    this.leftController.position = leftControllerData.position;
                    this.leftController.rotation = leftControllerData.rotation;
                }
                if (rightControllerData != null) {
                    this.rightController.position = rightControllerData.position;
                    this.rightController.rotation = rightControllerData.rotation;
                }
                // Keeps the remote loading board under the moving head at floor level.
                if (this.loadingMenuController != null) {
                    Vector3 floorPos = this.hmd.position;
                    floorPos.y = this.rig.position.y;
                    this.loadingMenuController.SetFloorPosition(floorPos);
                }
            } else {
                // Update avatar if data is available
                if (rigData != null) {
                    // Retrieve object position and rotation data that are used to sync
                    Vector3 rigPosition = rigData.position;
                    // rigRotationInv turns each received world pose into the rig's local frame.
                    // Multiplying by nextRigRotation and adding nextRigPosition then places it
                    // around the rig pose actually applied. The two rigs differ only while a
                    // remote rotation jump is being smoothed.
                    Quaternion rigRotation = rigData.rotation;
                    Quaternion rigRotationInv = Quaternion.Inverse(rigRotation);

                    Vector3 nextRigPosition;
                    Quaternion nextRigRotation;

                    // The local avatar always applies the received rig as it is. After the first
                    // loaded frame, the change since the last frame goes to the controller as
                    // platform motion. For example, a rig moving from (0,0,0) to (0,0,1) with no
                    // turn gives the offset (0,0,1) and an identity rotation.
                    if (this.isLocal) {
                        // Local
                        nextRigPosition = rigPosition;
                        nextRigRotation = rigRotation;

                        if (this.lastCameraRigPos != null && this.lastCameraRigRot != null) {
                            Vector3 platformMotionPositionOffset = rigPosition - this.lastCameraRigPos.Value;
                            Quaternion platformMotionRotationOffset = Quaternion.Inverse(this.lastCameraRigRot.Value) * rigRotation;

                            // Any nonzero movement or turn of the local rig tells the hair handler
                            // that a teleport has started.
                            if (this.hairHandler != null) {
                                if (platformMotionPositionOffset.sqrMagnitude > 0.0f || platformMotionRotationOffset != Quaternion.identity) {
                                    this.hairHandler.StartTeleporting();
                                }
                            }

                            avatarController.AddPlatformMotion(platformMotionPositionOffset, platformMotionRotationOffset, rigPosition);
                        }
                    } else {
                        // Remote
                        if (lastCameraRigRot != null && hmdData != null &&
                            Quaternion.Angle(lastCameraRigRot.Value, rigData.rotation) > 1.0f /* Consider as teleport */) {
                            // Teleport
                            // Check the angle sum to eliminate the dizzness when teleportation angle over 1 degree.
                            nextRigRotation = Quaternion.Slerp(lastCameraRigRot.Value, rigRotation, 0.15f);

                            // For stable alignment results, we will calculate platform motion by a fixed pose to generate Platform Motion coordinates.
                            // For most third-person experiences the stability of coordinates is priority, because teleportation detection and platform motion balance the head orientation.
                            // When choosing a reference frame, remote proxy should replace and reproduce the dynamic local platform motion along the head.
                            //
                            // However, in our special case we want to preserve human body, so the retaget and remap process seems to be the better method.
                            Vector3 headOffsetPos = Quaternion.Inverse(hmdData.rotation) * (rigPosition - hmdData.position);
                            // When a remote rig turns more than 1 degree away from the last
                            // applied rotation, and head data exists, the applied rotation moves
                            // only 15% of the way per frame. A 40 degree jump shows 6 degrees,
                            // then 11.1, and so on, until the gap is within 1 degree and it snaps.
                            // The rig's offset from the head is rotated by that difference, which
                            // keeps the head dummy at the received head position.
                            nextRigPosition = nextRigRotation * rigRotationInv * hmdData.rotation * headOffsetPos + hmdData.position;

                            if (this.hairHandler != null) {
                                this.hairHandler.StartTeleporting();
                            }
                        } else {
                            // With no jump over 1 degree, or with no head data, the received rig
                            // pose is applied unchanged.
                            nextRigRotation = rigRotation;
                            nextRigPosition = rigPosition;
                        }
                        
                        // -------------- [Update Platform Motion] --------------
                        if (lastCameraRigPos != null && lastCameraRigRot != null) {
                            // When head data exists and the applied rotation differs from last
                            // frame's, the offset is the gap between the received head and where
                            // the head dummy sat last frame. The dummy is only updated further
                            // down. Otherwise the offset is the plain rig movement since the last
                            // frame.
                            Vector3 platformMotionPositionOffset = hmdData != null && nextRigRotation != lastCameraRigRot.Value 
                                ? hmdData.position - hmd.position /* What user sees in MY headset */ : rigPosition - lastCameraRigPos.Value;

                            // RotationMotion always equals None due to remap.
                            if (this.hairHandler != null) {
                                if (platformMotionPositionOffset.sqrMagnitude > 0.0f) {
                                    this.hairHandler.StartTeleporting();
                                }
                            }

                            avatarController.AddPlatformMotion(platformMotionPositionOffset, Quaternion.identity, nextRigPosition);
                        }
                    }

                    // Keep the avatar model at the rig's height
                    Vector3 pos = this.avatarObj.transform.position;
                    // Only the height of the model root follows the rig; its horizontal position
                    // is left as it is here.
                    pos.y = nextRigPosition.y;
                    this.avatarObj.transform.position = pos;

                    // Cache last frame's data for teleportation detection
                    this.lastCameraRigPos = new Vector3?(nextRigPosition);
                    // The applied rig pose is cached, not the received one, so the next frame's
                    // teleport check and smoothing start from what was actually shown.
                    this.lastCameraRigRot = new Quaternion?(nextRigRotation);

                    // Set object's position and rotation
                    this.rig.position = nextRigPosition;
                    this.rig.rotation = nextRigRotation;

                    if (hmdData != null) {
                        // The head is re-expressed relative to the applied rig. For example, with
                        // the received rig unrotated at (0,0,0) and the head at (0,1.6,0.2), the
                        // local offset is (0,1.6,0.2). With the applied rig at (1,0,0) and no
                        // turn, the dummy lands at (1,1.6,0.2).
                        Vector3 localHmdPos = rigRotationInv * (hmdData.position - rigPosition);
                        Quaternion localHmdRot = rigRotationInv * hmdData.rotation;

                        this.hmd.position = nextRigRotation * localHmdPos + nextRigPosition;
                        this.hmd.rotation = nextRigRotation * localHmdRot;

                        // Set controller input timestamp
                        if (!this.isLocal) {
                            // Remote avatars copy the sender's timestamp into the controller's
                            // input data, for the timestamp detection that setup enables on remote
                            // avatars.
                            this.avatarController.HmdInputTransformData.Timestamp = hmdData.timestamp;
                        }
                    }
                    if (leftControllerData != null) {
                        // Both controllers use the same received-to-applied rig remap as the head.
                        Vector3 localLeftControllerPos = rigRotationInv * (leftControllerData.position - rigPosition);
                        Quaternion localLeftControllerRot = rigRotationInv * leftControllerData.rotation;

                        this.leftController.position = nextRigRotation * localLeftControllerPos + nextRigPosition;
                        this.leftController.rotation = nextRigRotation * localLeftControllerRot;

                        // Set controller input timestamp
                        if (!this.isLocal) {
                            this.avatarController.LeftControllerInputTransformData.Timestamp = leftControllerData.timestamp;
                        }
                    }
                    if (rightControllerData != null) {
                        Vector3 localRightControllerPos = rigRotationInv * (rightControllerData.position - rigPosition);
                        Quaternion localRightControllerRot = rigRotationInv * rightControllerData.rotation;

                        this.rightController.position = nextRigRotation * localRightControllerPos + nextRigPosition;
                        this.rightController.rotation = nextRigRotation * localRightControllerRot;

                        // Set controller input timestamp
                        if (!this.isLocal) {
                            this.avatarController.RightControllerInputTransformData.Timestamp = rightControllerData.timestamp;
                        }
                    }

                    // Elbows are remapped in the same way, but only their position is carried
                    // over.
                    if (leftElbowPosition != null) {
                        Vector3 localLeftElbowPos = rigRotationInv * (leftElbowPosition.Value - rigPosition);
                        this.leftElbow.position = nextRigRotation * localLeftElbowPos + nextRigPosition;
                    }
                    if (rightElbowPosition != null) {
                        Vector3 localRightElbowPos = rigRotationInv * (rightElbowPosition.Value - rigPosition);
                        this.rightElbow.position = nextRigRotation * localRightElbowPos + nextRigPosition;
                    }

                    // Update Hand Poses
                    if (this.isLocal) {
                        // Update palm orientation
                        this.handPoseTracker.UpdatePalmOrientation();

                        // Left hand
                        if (CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected) {
                            // While the local hand tracking system detects a hand, the controller
                            // dummy is overwritten from the palm pose, replacing the controller
                            // pose written above. The rotation limit call is told whether the hand
                            // is missing.
                            this.UpdateControllerPositionFromHandPose(
                                this.handPoseTracker.LeftPoseTracker.PalmPosition,
                                this.handPoseTracker.LeftPoseTracker.PalmRotation,
                                this.avatarController.AvatarData.LeftHandToAnchorPosition,
                                this.avatarController.AvatarData.LeftHandToAnchorRotation,
                                rigPosition,
                                rigRotationInv,
                                nextRigPosition,
                                nextRigRotation,
                                this.leftController
                            );
                        }
                        // Update animator pipeline
                        this.avatarController.ApplyLeftHandRotationLimit(!CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected);

                        // Right hand
                        if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected) {
                            this.UpdateControllerPositionFromHandPose(
                                this.handPoseTracker.RightPoseTracker.PalmPosition,
                                this.handPoseTracker.RightPoseTracker.PalmRotation,
                                this.avatarController.AvatarData.RightHandToAnchorPosition,
                                this.avatarController.AvatarData.RightHandToAnchorRotation,
                                rigPosition,
                                rigRotationInv,
                                nextRigPosition,
                                nextRigRotation,
                                this.rightController
                            );
                        }
                        // Update animator pipeline
                        this.avatarController.ApplyRightHandRotationLimit(!CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected);
                    } else /* Network side */ {
                        // Left
                        this.handPoseTracker.LeftHandPoseData = leftHandPoseData;
                        // Remote hand poses replace the tracker's data every frame, so a null
                        // argument clears it. When present, the palm drives the controller dummy,
                        // and the input timestamp is set to the local clock in Unix milliseconds
                        // rather than the sender's time.
                        if (leftHandPoseData != null) {
                            this.UpdateControllerPositionFromHandPose(
                                leftHandPoseData.palmPosition,
                                leftHandPoseData.palmRotation,
                                this.avatarController.AvatarData.LeftHandToAnchorPosition,
                                this.avatarController.AvatarData.LeftHandToAnchorRotation,
                                rigPosition,
                                rigRotationInv,
                                nextRigPosition,
                                nextRigRotation,
                                this.leftController
                            );
                            this.avatarController.LeftControllerInputTransformData.Timestamp = (long)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                        }
                        // The rotation limit is skipped for a hand whose transform is currently
                        // replaced. Without replaced-transform tracking, for example outside the
                        // online room, it is always applied, based on whether pose data is
                        // missing.
                        if (replacedTransformData == null || !replacedTransformData.IsTransformReplaced(AvatarReplacedTransformData.ReplacedPart.LeftHand)) {
                            this.avatarController.ApplyLeftHandRotationLimit(this.handPoseTracker.LeftHandPoseData == null);
                        }

                        // Right
                        this.handPoseTracker.RightHandPoseData = rightHandPoseData;
                        if (rightHandPoseData != null) {
                            this.UpdateControllerPositionFromHandPose(
                                rightHandPoseData.palmPosition,
                                rightHandPoseData.palmRotation,
                                this.avatarController.AvatarData.RightHandToAnchorPosition,
                                this.avatarController.AvatarData.RightHandToAnchorRotation,
                                rigPosition,
                                rigRotationInv,
                                nextRigPosition,
                                nextRigRotation,
                                this.rightController
                            );
                            this.avatarController.RightControllerInputTransformData.Timestamp = (long)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                        }
                        if (replacedTransformData == null || !replacedTransformData.IsTransformReplaced(AvatarReplacedTransformData.ReplacedPart.RightHand)) {
                            this.avatarController.ApplyRightHandRotationLimit(this.handPoseTracker.RightHandPoseData == null);
                        }
                    }
                }

                // Facial data is applied only for the channels the controller is set to use. Gaze
                // and eye weightings apply for full or eye-only eye tracking, and lip weightings
                // for two of the lip-sync types; other types ignore the matching fields.
                if (facialData != null) {
                    // Update Eyes

                    if (this.avatarController.EyeTrackingType == EyeTrackingType.Full || this.avatarController.EyeTrackingType == EyeTrackingType.EyeOnly) {
                        this.avatarController.LeftEyeGazeDirection = facialData.leftEyeGazeDirection;
                        this.avatarController.RightEyeGazeDirection = facialData.rightEyeGazeDirection;
                        this.avatarController.EyeWeightings = facialData.eyeWeightings;
                    }

                    // Update Lips

                    if (this.avatarController.LipSyncType == LipSyncType.SALSA || this.avatarController.LipSyncType == LipSyncType.LipSyncPlugin) {
                        this.avatarController.LipWeightings = facialData.lipWeightings;
                    }
                }

                // Eye Focus Controller
                this.avatarEyeFocusController.UpdateEyeFocus();

                // Blend shapes are followed every loaded frame, but only when setup found a
                // blend-shape face. Eye focus also runs every frame, even when no rig or facial
                // data arrived.
                if (this.blendShapeFollower != null) {
                    this.blendShapeFollower.UpdateBlendShapes();
                }

                // Update controller pose and animations
                if (isLocal) {
                    // Left Controller
                    if (CommonComponent.VRSystem.instance.LeftControllerManager.GetRenderModelType() != CommonComponent.VRControllerRenderModelType.Phone) {
                        // Set trigger value
                        this.leftControllerPose.isTouchPadTouched = CommonComponent.VRSystem.instance.Input.GetTouch(CommonComponent.ButtonId.TOUCH_PAD, CommonComponent.Hand.LEFT);
                        // For the local avatar, each controller that does not render as a phone
                        // passes its touch pad, trigger and grip state to the controller pose
                        // every frame. Phone-mode controllers keep the gesture set by
                        // SetDefaultGesture.
                        this.leftControllerPose.triggerValue = CommonComponent.VRSystem.instance.Input.GetTriggerValue(CommonComponent.Hand.LEFT);
                        this.leftControllerPose.isGripPressed = CommonComponent.VRSystem.instance.Input.GetPress(CommonComponent.ButtonId.GRIP, CommonComponent.Hand.LEFT);
                        this.avatarController.SetLeftControllerPose(this.leftControllerPose);
                    }

                    // Right Controller
                    if (CommonComponent.VRSystem.instance.RightControllerManager.GetRenderModelType() != CommonComponent.VRControllerRenderModelType.Phone) {
                        // Set trigger value
                        this.rightControllerPose.isTouchPadTouched = CommonComponent.VRSystem.instance.Input.GetTouch(CommonComponent.ButtonId.TOUCH_PAD, CommonComponent.Hand.RIGHT);
                        this.rightControllerPose.triggerValue = CommonComponent.VRSystem.instance.Input.GetTriggerValue(CommonComponent.Hand.RIGHT);
                        this.rightControllerPose.isGripPressed = CommonComponent.VRSystem.instance.Input.GetPress(CommonComponent.ButtonId.GRIP, CommonComponent.Hand.RIGHT);
                        this.avatarController.SetRightControllerPose(this.rightControllerPose);
                    }
                }
            }
        }

        /// <summary>
        /// Destroy the avatar instance
        /// </summary>
        public void DestroyAvatar() {
            // Order matters here. The destroyed flag is set before anything else, so a model that
            // finishes loading later is thrown away by OnAvatarLoaded, and later failure callbacks
            // return early.
            Debug.Log("[VRMeetingAvatar::DestroyAvatar] Destroy avatar. "
                + "UserID: " + this.userId + (this.isLocal ? " (Local)" : string.Empty));
            // Set destroyed flag
            this.isAvatarDestroyed = true;

            // Broadcast event
            EventBus.TriggerEvent(new DestroyAvatarEvent(avatarObj, this.isLocal));

            // Remove all callbacks This must be done before anything is destroyed
            if (this.initAvatarCoroutine != null) {
                // Stopping setup first keeps it from touching objects destroyed below. The stored
                // enumerator is non-null only while setup is midway.
                VRMeetingAvatarManager.instance.StopCoroutine(this.initAvatarCoroutine);
                this.initAvatarCoroutine = null;
            }
            if (this.loadingMenuController != null) {
                GameObject.Destroy(this.loadingMenuController.gameObject);
            }

            // Destroy dummies
            GameObject.Destroy(this.rig.gameObject);
            // Unity's Object.Destroy takes effect after the current frame's update, so the dummies
            // and the root still exist for the rest of this call.
            GameObject.Destroy(this.hmd.gameObject);
            GameObject.Destroy(this.leftController.gameObject);
            GameObject.Destroy(this.rightController.gameObject);
            GameObject.Destroy(this.root.gameObject);

            // Stop callbacks if possible.
            if (this.isAvatarLoaded) {
                // The voice and speaking helpers, and the local eye-tracking and lip-sync
                // listeners, exist only after setup has completed, hence the loaded-flag check.
                avatarVoiceChatController.Deinitialize();
                avatarSpeakingController.Deinitialize();

                if (isLocal) {
                    // status Change
                    avatarController.StopListeningEyeTrackingTypeChangedEvent(OnSelfAvatarEyeTrackingTypeChanged);
                    avatarController.StopListeningLipSyncTypeChangedEvent(OnSelfAvatarLipSyncTypeChanged);
                }
            }

            // Destroy the Handshake Controller
            if (this.handshakeController != null) {
                // The handshake controller is a component on the model. It is destroyed on its own
                // and the field is cleared, so the handshake dummy properties return null
                // afterwards.
                GameObject.Destroy(this.handshakeController);
                this.handshakeController = null;
            }

            // Collider
            if (this.avatarColliderManager != null) {
                // The manager's own Destroy is called and the field is cleared, so
                // SetAvatarForceHidden does nothing afterwards.
                this.avatarColliderManager.Destroy();
                this.avatarColliderManager = null;
            }

            // Destroy elbow dummies
            if (this.leftElbow != null) {
                // Elbow dummies are created only for remote avatars, hence the null checks.
                GameObject.Destroy(this.leftElbow.gameObject);
            }
            if (this.rightElbow != null) {
                GameObject.Destroy(this.rightElbow.gameObject);
            }

            // Destroy avatar model
            if (this.avatarObj != null) {
                // The model goes last. The hand-pose tracker, hair handler and SafeZoneSensor
                // components added to it are destroyed with it.
                GameObject.Destroy(this.avatarObj);
            }
        }

        /// <summary>
        /// Updates the controller position from hand pose.
        /// </summary>
        /// <param name="handPosition">Required: The tracked hand position in world space.</param>
        /// <param name="handRotation">Required: The tracked hand rotation in world space.</param>
        /// <param name="rigPosition">Required: The rig position in world space where the hand position data was captured.</param>
        /// <param name="rigRotationInv">Required: The inverse rig rotation in world space where the hand position data was captured.</param>
        /// <param name="nextRigPosition">Required: The rig position in world space to be applied to the hand.</param>
        /// <param name="nextRigRotation">Required: The rig rotation in world space to be applied to the hand.</param>
        /// <param name="controllerTransform">Required: The transform of the hand controller being applied.</param>
        private void UpdateControllerPositionFromHandPose(Vector3 handPosition, Quaternion handRotation, Vector3 handToAnchorPosition, Quaternion handToAnchorRotation,
            Vector3 rigPosition, Quaternion rigRotationInv, Vector3 nextRigPosition, Quaternion nextRigRotation, Transform controllerTransform) {
            // Turns a palm pose into the pose the controller dummy needs for the avatar's hand to
            // land on that palm. It then applies the same rig remap as the other dummies.
            var controllerPosition
                = this.MapFromHandToControllerPosition(
                     handPosition
                    ,handRotation
                    ,handToAnchorPosition
                    ,handToAnchorRotation
                );

            var controllerRotation
                = this.MapFromHandToControllerRotation(
                     handRotation
                    ,handToAnchorRotation
                );

            // This is the same received-to-applied remap used in Update. For the local avatar both
            // rigs are equal, so the pose comes out unchanged.
            var localControllerPosition = rigRotationInv * (controllerPosition - rigPosition);
            var localControllerRotation = rigRotationInv * controllerRotation;

            controllerTransform.position = nextRigRotation * localControllerPosition + nextRigPosition;
            controllerTransform.rotation = nextRigRotation * localControllerRotation;
        }

        private Vector3 MapFromHandToControllerPosition(Vector3 handPosition, Quaternion handRotation, Vector3 handToAnchorPosition, Quaternion handToAnchorRotation) {
            // Undoes the hand-to-anchor offset. The offset is negated, rotated by the inverse
            // offset rotation, then by the hand rotation. For example, with identity rotations and
            // an offset of (0,0,0.1), a palm at (0,1,0) maps to (0,1,-0.1).
            return handPosition + handRotation * Quaternion.Inverse(handToAnchorRotation) * -handToAnchorPosition;
        }

        private Quaternion MapFromHandToControllerRotation(Quaternion handRotation, Quaternion handToAnchorRotation) {
            // Removes the hand-to-anchor rotation from the hand rotation. With an identity offset
            // rotation, the controller rotation equals the hand rotation.
            return handRotation * Quaternion.Inverse(handToAnchorRotation);
        }

        // ====== Event Listening ======
        private void OnSelfAvatarEyeTrackingTypeChanged(LanneVo.EyeTrackingType eyeTrackingType) {
            // These handlers are registered during setup for the local avatar only, and each one
            // re-broadcasts a controller change on the event bus.
            EventBus.TriggerEvent(new AvatarEyeTrackingTypeChangeEvent(eyeTrackingType));
        }

        private void OnSelfAvatarLipSyncTypeChanged(LanneVo.LipSyncType lipSyncType) {
            EventBus.TriggerEvent(new AvatarLipSyncTypeChangeEvent(lipSyncType));
        }

        private void OnAvatarPoseStateChanged(LanneVo.AvatarPoseState state) {
            EventBus.TriggerEvent(new AvatarPoseStateChangeEvent(state));
        }
        /// <summary>
        /// A local hand uses the phone gesture only when that side's controller renders as a phone
        /// and is also the dominant hand. Every other local hand, and every remote avatar, uses the
        /// normal gesture. This needs avatarController, so it must run after setup.
        /// </summary>
        public void SetDefaultGesture() {
            if (isLocal)
            {
                if (CommonComponent.VRSystem.instance.LeftControllerManager.GetRenderModelType() == CommonComponent.VRControllerRenderModelType.Phone
                    && CommonComponent.VRSystem.instance.LeftControllerManager.isDominantHand)
                {
                    avatarController.SetLeftGesture(LanneVo.GestureType.Phone);
                }
                else
                {
                    avatarController.SetLeftGesture(LanneVo.GestureType.Normal);
                }
                if (CommonComponent.VRSystem.instance.RightControllerManager.GetRenderModelType() == CommonComponent.VRControllerRenderModelType.Phone
                    && CommonComponent.VRSystem.instance.RightControllerManager.isDominantHand)
                {
                    avatarController.SetRightGesture(LanneVo.GestureType.Phone);
                }
                else
                {
                    avatarController.SetRightGesture(LanneVo.GestureType.Normal);
                }
            }
            else
            {
                avatarController.SetGesture(LanneVo.GestureType.Normal);
            }
        }

        public void HideAvatarModel() {
            // Only the model root under the avatar base component is deactivated; the avatar
            // object, colliders and dummies stay active. Nothing happens before the model loads or
            // when that component is absent.
            if (avatarObj == null) {
                return;
            }
            LanneVo.AvatarCreator.AvatarBase avatarBase = avatarObj.GetComponent<LanneVo.AvatarCreator.AvatarBase>();
            if (avatarBase != null) {
                avatarBase.ModelRoot.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Reruns the voice chat helper, which exists only after setup has finished.
        /// </summary>
        public void RetrieveMicClip() {
            avatarVoiceChatController.ReRun();
        }
        /// <summary>
        /// Ignored unless replaced-transform tracking was set up, which happens only for remote
        /// avatars in the online room. While a hand is replaced, Update stops applying that hand's
        /// rotation limit.
        /// </summary>
        public void AddReplaceTransformData(AvatarReplacedTransformData.ReplacedPart replacedPart, AvatarReplacedTransformData.ReplacedMethod replacedMethod, Transform replaceTransform) {
            if (replacedTransformData != null) {
                replacedTransformData.AddReplacedTransform(replacedPart, replacedMethod, replaceTransform);
            }
        }
        public void RemoveReplaceTransformData(AvatarReplacedTransformData.ReplacedPart replacedPart) {
            if (replacedTransformData != null) {
                replacedTransformData.RemoveReplacedTransform(replacedPart);
            }
        }
        /// <summary>
        /// Returns null until a handshake controller exists, that is before setup or outside the
        /// online room.
        /// </summary>
        public UnityEngine.Transform LeftHandshakeDummyTrans {
            get {
                if (this.handshakeController == null) {
                    return null;
                } else {
                    return this.handshakeController.LeftHandshakeDummyTrans;
                }
            }
        }
        public UnityEngine.Transform RightHandshakeDummyTrans {
            get {
                if (this.handshakeController == null) {
                    return null;
                } else {
                    return this.handshakeController.RightHandshakeDummyTrans;
                }
            }
        }

        // ====== Availability Control ======

        /// <summary>
        /// Set avatar chair (seat) availability
        /// </summary>
        private void SetChairForcedHidden(bool isForcedHidden) {
            // Chair hiding needs the controller, so calls made before setup are ignored.
            if (this.avatarController == null) {
                return;
            }

            this.avatarController.IsChairForcedHidden = isForcedHidden;
        }

        /// <summary>
        /// Set avatar's colliders availability
        /// </summary>
        private void SetColliderForceHidden(bool isForcedHidden) {
            if (this.avatarColliderManager == null) {
                return;
            }

            // All three collider kinds are toggled together, although the body collider is created
            // only for remote avatars.
            bool isEnabled = !isForcedHidden;
            this.avatarColliderManager.SetColliderEnabled(AvatarColliderType.BodyCollider, isEnabled);
            this.avatarColliderManager.SetColliderEnabled(AvatarColliderType.LeftHandCollider, isEnabled);
            this.avatarColliderManager.SetColliderEnabled(AvatarColliderType.RightHandCollider, isEnabled);
        }

        /// <summary>
        /// Set availability for all components of avatar
        /// </summary>
        public void SetAvatarForceHidden(bool isForcedHidden) {
            // Applies to the chair and the colliders. The requested state is not stored, so a call
            // made before setup has no effect on the loaded avatar.
            this.SetChairForcedHidden(isForcedHidden);
            this.SetColliderForceHidden(isForcedHidden);
        }

        // ====== Builder ======

        /// <summary>
        /// Builder of VRMeetingAvatar
        /// </summary>
        public class Builder {
            // ====== Identifications ======
            private bool isLocal;
            private string userId;

            // ====== Transform Component ======
            private Transform root;
            private Transform rig;
            private Transform hmd;
            private Transform leftController;
            private Transform rightController;

            // ====== Avatar Initialization ======
            private bool isShowAppearVFX;
            private bool isPlaySpawnSound;
            private Vector3 spawnPosition;
            private Quaternion spawnRotation;
            private bool isCombineMesh;
            private bool isCombineShadowMesh;

            // ====== Avatar ID ======
            private long? avatarId;
            /// <summary>
            /// avatarId stays null unless SetAvatarId is called, and avatarIndex defaults to -1 in
            /// the constructor.
            /// </summary>
            private int avatarIndex;
            private LanneVoData newAvatarData;

            // ====== VRMeetingAvatarManager Controller ======
            private Action<VRMeetingAvatar> onAvatarLoadedCallback;
            private bool isPushElbowOffsetTowardOut;

            private bool isForcedBodyCollisionDetection;

            /// <summary>
            /// Create Builder to create VRMeetingAvatar
            /// </summary>
            /// <param name="isLocal">Is the avatar controlled by local user</param>
            /// <param name="userId">The ID of the owner of this avatar</param>
            /// <param name="root">The parent object of the avatar</param>
            /// <param name="rig">The dummy object representing the position and Revolution of the avatars vitual reality staion/rig</param>
            /// <param name="hmd">The dummy object representing the position and Revolution of the Head-mounted display</param>
            /// <param name="leftController">The dummy object representing the position and Revolution of the left vitual reality controller</param>
            /// <param name="rightController">The dummy object representing the position and Revolution of the right vitual reality controller</param>
            /// <param name="isShowAppearVFX">Does avatar show appearing VFX when the avatar is instantiated</param>
            /// <param name="isPlaySpawnSound">Does avatar play spawn sound when the avatar is instantiated (For local Only)</param>
            /// <param name="spawnPosition">Should avatar spawn at specific position (For local Only)</param>
            /// <param name="spawnRotation">Should avatar spawn at specific rotation (For local Only)</param>
            /// <param name="isCombineMesh">Is the avatar mesh combined to reduce drawcall</param>
            /// <param name="isCombineShadowMesh">Is the avatar shadow mesh combined to reduce drawcall</param>
            /// <param name="onAvatarLoadedCallback">The callback invoked when the avatar is successfully loaded</param>
            /// <param name="isPushElbowOffsetTowardOut">Is arm-wrestling with network control</param>
            public Builder(
                bool isLocal,
                string userId,
                Transform root,
                Transform rig,
                Transform hmd,
                Transform leftController,
                Transform rightController,
                bool isShowAppearVFX,
                bool isPlaySpawnSound,
                Vector3 spawnPosition,
                Quaternion spawnRotation,
                bool isCombineMesh,
                bool isCombineShadowMesh,
                bool isPushElbowOffsetTowardOut,
                bool isForcedBodyCollisionDetection,
                Action<VRMeetingAvatar> onAvatarLoadedCallback = null) {
                // Captures everything except the avatar source. Data, ID and index are added by
                // the setters, which return the builder so calls can be chained before Create.
                this.isLocal = isLocal;
                this.userId = userId;
                this.root = root;
                this.rig = rig;
                this.hmd = hmd;
                this.leftController = leftController;
                this.rightController = rightController;
                this.isShowAppearVFX = isShowAppearVFX;
                this.isPlaySpawnSound = isPlaySpawnSound;
                this.spawnPosition = spawnPosition;
                this.spawnRotation = spawnRotation;
                this.isCombineMesh = isCombineMesh;
                this.isCombineShadowMesh = isCombineShadowMesh;
                // An index of -1 means no preset was chosen. GenerateAvatar passes it on only when
                // neither data nor an ID was set.
                this.avatarIndex = -1;
                this.newAvatarData = null;
                this.onAvatarLoadedCallback = onAvatarLoadedCallback;
                this.isPushElbowOffsetTowardOut = isPushElbowOffsetTowardOut;
                this.isForcedBodyCollisionDetection = isForcedBodyCollisionDetection;
            }

            /// <summary>
            /// Data, when set, wins over both the ID and the index in GenerateAvatar.
            /// </summary>
            public Builder SetNewAvatarData(LanneVoData avatarData) {
                this.newAvatarData = avatarData;
                return this;
            }

            /// <summary>
            /// Setting an ID leaves the index unused, because GenerateAvatar checks the ID first.
            /// </summary>
            public Builder SetAvatarId(long avatarId) {
                this.avatarId = avatarId;
                return this;
            }

            public Builder SetAvatarIndex(int avatarIndex) {
                this.avatarIndex = avatarIndex;
                return this;
            }

            /// <summary>
            /// Generates immediately by default; with false, the caller must call GenerateAvatar
            /// later. Each call builds a new avatar, including a new loading board for remote
            /// users.
            /// </summary>
            public VRMeetingAvatar Create(bool isGenerateAvatarImmediately = true) {
                return new VRMeetingAvatar(
                    this.isLocal,
                    this.userId,
                    this.newAvatarData,
                    this.avatarId,
                    this.avatarIndex,
                    this.root,
                    this.rig,
                    this.hmd,
                    this.leftController,
                    this.rightController,
                    this.isShowAppearVFX,
                    this.isPlaySpawnSound,
                    this.spawnPosition,
                    this.spawnRotation,
                    this.isCombineMesh,
                    this.isCombineShadowMesh,
                    this.onAvatarLoadedCallback,
                    isGenerateAvatarImmediately,
                    this.isPushElbowOffsetTowardOut,
                    this.isForcedBodyCollisionDetection);
            }
        }
    }
}

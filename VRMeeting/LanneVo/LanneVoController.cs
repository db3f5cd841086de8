/*
 * Drives one tracked VR avatar by turning head and controller transforms into a calibrated,
 * animated body with IK, locomotion, lip sync, eye tracking, facial expressions and self-view
 * culling. Initialize is a coroutine that spreads setup over several frames: it hides every mesh,
 * scales the rig to the target height, measures the skeleton, builds the input modifier and limb
 * mapping, attaches pluggable controller components chosen by the type fields, measures sitting
 * height, and finally reveals the avatar after a delay. Once the state is Initialized, Update
 * pushes fresh input through the modifier and mapping and then ticks each active controller. The
 * nested LanneVoData holds the measured proportions and the head, hand and anchor offsets that the
 * rest of the rig reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using ViveSR.anipal.Eye;
using ViveSR.anipal.Lip;
using VRM;
using LanneVo.AvatarCreator;

namespace LanneVo
{
    /// <summary>
    /// Lives on the avatar root next to its Animator. Nearly every helper it creates is added to
    /// this same GameObject and is handed this controller as its AvatarController, so they all read
    /// shared state through the public properties below.
    /// </summary>
    public class LanneVoController : MonoBehaviour
    {
        /// <summary>
        /// Fixed once setup starts: the EstimateElbows setter refuses changes unless the state is
        /// still NotInitialized, so the value seen by the IK setup holds for the avatar's lifetime.
        /// </summary>
        [SerializeField] private bool estimateElbows = true;

        #region References

        /// <summary>
        /// Raw tracked inputs, exposed as OriginHmd and the Origin controller properties.
        /// InputModifier derives modified or replaced copies from them, and the lazily created
        /// InputTransformData components are attached to these same transforms.
        /// </summary>
        [SerializeField] private Transform hmd;
        [SerializeField] private Transform leftController;
        [SerializeField] private Transform rightController;
        [SerializeField] private Transform leftElbow;
        [SerializeField] private Transform rightElbow;
        /// <summary>
        /// Stored here and exposed only through MachineLearningAlgorithmPrefab; nothing in this
        /// class reads it directly.
        /// </summary>
        [SerializeField] private GameObject machineLearningAlgorithmPrefab = null;
        [SerializeField] private AudioSource audioSource;
        /// <summary>
        /// The head mesh is put on the self-culling list, gets the BoneInitializer when the avatar
        /// appears, and is the mesh whose blend shape names the editor validation reads.
        /// AutoDetectReferences fills it by looking for a child named exactly "Head".
        /// </summary>
        [SerializeField] private SkinnedMeshRenderer headSkinnedMesh;
        [SerializeField] private SkinnedMeshRenderer bodySkinnedMesh;

        #endregion

        #region Variables

        /// <summary>
        /// Only stored and returned through ClothColor in this class.
        /// </summary>
        private UnityEngine.Color clothColor;

        /// <summary>
        /// Serialized so the skeleton type, head bone, eye offset, anchors and sit settings chosen
        /// in the inspector survive into play mode; Initialize then calls Init to measure the rest
        /// at runtime.
        /// </summary>
        [SerializeField]
        private LanneVoData avatarData = new LanneVoData();

        /// <summary>
        /// Only acts together with IsLocal: both must be true before the culling controller and the
        /// scene view controller are created, and before the appear VFX is added to the cull list.
        /// </summary>
        [SerializeField]
        private bool cullSelfAvatarsHead = true;

        /// <summary>
        /// Extra transforms appended to the self-culling list. They are read once, inside
        /// InitCullingController, so they must be set before Initialize reaches that step.
        /// </summary>
        [SerializeField]
        private Transform[] cameraCullingTransforms;

        /// <summary>
        /// Gates Update and the lip sync and eye tracking setters. It moves only forward, from
        /// NotInitialized to Initializing at the first step of Initialize and to Initialized at its
        /// end.
        /// </summary>
        private InitializationState initializationState = InitializationState.NotInitialized;

        /// <summary>
        /// Starts at -1; every write through ChairIndex also asks the pose modifier's chair
        /// container to refresh.
        /// </summary>
        private int chairIndex = -1;

        private bool isAvatarAppeared = false;

        /// <summary>
        /// These pose and detection flags, and the pose mode below, are only stored and exposed
        /// through their properties in this class; writing them triggers no work here.
        /// </summary>
        private bool isForceToIdle;

        private bool isForceLeftHandToIdle;

        private bool isForceRightHandToIdle;

        private bool isEnableInputTimestampDetection;

        private bool isForcedBodyCollisionDetection;

        private bool isPushElbowOffsetTowardOut;

        private AvatarPoseMode poseMode;

        private bool isForceCullingAllMeshes;

        private bool isChairForcedHidden;

        /// <summary>
        /// Cached per input transform and filled on first property read by
        /// LazyLoadInputTransformData; each stays null while its transform is unassigned.
        /// </summary>
        private InputTransformData hmdInputTransformData;
        private InputTransformData leftControllerInputTransformData;
        private InputTransformData rightControllerInputTransformData;

        /// <summary>
        /// Defaults used when nothing is set before Initialize. Lip sync, eye tracking and facial
        /// expressions start at None, and for the local avatar InitControllerTypes may still
        /// upgrade lip sync and eye tracking to the SRanipal variants.
        /// </summary>
        private CalibrationType calibrationType = CalibrationType.AvatarSkeletonAdjustment;
        private IKType ikType = IKType.VRMachineLearningIK;
        private LocomotionType locomotionType = LocomotionType.AnimationBlend;
        private LipSyncType lipSyncType = LipSyncType.None;
        private EyeTrackingType eyeTrackingType = EyeTrackingType.None;
        private FacialExpressionType facialType = FacialExpressionType.None;
        /// <summary>
        /// Each holds the live component for its chosen type, or null when that type is None. The
        /// Init methods replace them, and Update and OnDestroy call them through null-conditional
        /// operators so a None type is simply skipped.
        /// </summary>
        private BaseIKController ikController;
        private BaseLocomotionController locomotionController;
        private BaseLipSyncController lipSyncController;
        private BaseEyeTrackingController eyeTrackingController;
        private BaseCalibrationController calibrationController;

        /// <summary>
        /// Created in InitIKComponents with lanneVoIK then lookAtIK as its components. Initialize
        /// disables it while the animator runs unconstrained poses for height measurement and
        /// enables it again afterwards.
        /// </summary>
        private IKExecutionOrder ikExecutionOrder;

        private LanneVoIK lanneVoIK;
        private LookAtIK lookAtIK;

        private InputModifier inputModifier;
        private LimbsMapping limbsMapping;
        private AvatarMeshCullingController cullingController;
        private LanneVoSceneViewController sceneViewController;
        private LanneVoPoseModifier poseModifier;
        private LanneVoStateModifier stateModifier;
        private LanneVoPoseDetector poseDetector;
        private LanneVoFacialController facialController;
        private Animator animator;
        /// <summary>
        /// Saved just before Initialize forces AlwaysAnimate; only remote avatars get it back, so
        /// the local avatar keeps animating even when not visible to a camera.
        /// </summary>
        private AnimatorCullingMode originAnimatorCullingMode;
        private bool isLocal;
        private string userId;
        private HandMode handMode;
        /// <summary>
        /// Holds a pose state that arrived before stateModifier existed. Only the remote branch at
        /// the end of Initialize applies it; a later assignment clears it once the modifier is
        /// present.
        /// </summary>
        private AvatarPoseState? avatarPoseStateTemp = null;
        /// <summary>
        /// Multicast delegates; the matching Start and Stop listening methods add and remove
        /// handlers, and removing a handler that was never added leaves the list unchanged.
        /// </summary>
        private System.Action<EyeTrackingType> onEyeTrackingTypeChangedListeners;
        private System.Action<LipSyncType> onLipSyncTypeChangedListeners;
        private System.Action<AvatarPoseState> onAvatarPoseStateChangedListeners;
        /// <summary>
        /// Passed into the SRanipal lip and eye controllers when those are created, so they must be
        /// assigned before Initialize reaches lip sync and eye tracking, or before the type is
        /// changed afterwards.
        /// </summary>
        public CheckEyeTrackingAvailableCallback isEyeTrackingAvailableCallback;
        public CheckLipTrackingAvailableCallback isLipTrackingAvailableCallback;
        public GetEyeTrackingDataCallback<Dictionary<EyeShape_v2, float>, Vector3> getEyeDataFromDeviceCallback;
        public GetLipTrackingDataCallback<Dictionary<LipShape_v2, float>> getLipDataFromDeviceCallback;

        #endregion

        #region Variables: Properties

        /// <summary>
        /// Setting rebuilds the IK controller at once, before the new value is stored, and without
        /// checking the initialization state. Assigning the same type still destroys and recreates
        /// the component.
        /// </summary>
        public IKType IKType
        {
            get => ikType;
            set
            {
                InitIK(value);
                ikType = value;
            }
        }

        /// <summary>
        /// Works like IKType: InitLocomotion runs immediately on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public LocomotionType LocomotionType
        {
            get => locomotionType;
            set
            {
                InitLocomotion(value);
                locomotionType = value;
            }
        }

        /// <summary>
        /// Listeners fire first, only on a real change, and receive the requested value. The
        /// controller is rebuilt only once the avatar is Initialized; before then the value is just
        /// stored, and Initialize builds the controller from it in its lip sync step.
        /// </summary>
        public LipSyncType LipSyncType
        {
            get => lipSyncType;
            set
            {
                if (lipSyncType != value)
                {
                    onLipSyncTypeChangedListeners?.Invoke(value);
                }
                if(initializationState == InitializationState.Initialized)
                {
                    InitLipSync(value);
                }
                lipSyncType = value;
            }
        }

        /// <summary>
        /// Same order as LipSyncType: notify listeners on change, rebuild only after
        /// initialization, then store the value.
        /// </summary>
        public EyeTrackingType EyeTrackingType
        {
            get => eyeTrackingType;
            set
            {
                if (eyeTrackingType != value)
                {
                    onEyeTrackingTypeChangedListeners?.Invoke(value);
                }
                if (initializationState == InitializationState.Initialized)
                {
                    InitEyeTracking(value);
                }
                eyeTrackingType = value;
            }
        }

        /// <summary>
        /// Read once in DelayShowAvatar to pick the facial controller; changing it afterwards does
        /// not replace the controller already created.
        /// </summary>
        public FacialExpressionType FacialExpressionType
        {
            get => facialType;
            set
            {
                facialType = value;
            }
        }

        /// <summary>
        /// Write-only; both CalibrateAvatar overloads and Initialize read the field when they run.
        /// </summary>
        public CalibrationType CalibrationType
        {
            set => calibrationType = value;
        }

        /// <summary>
        /// Exposed so callers can see the component that orders the LanneVoIK and LookAtIK solvers
        /// after animation.
        /// </summary>
        public IKExecutionOrder IkComponentExecutionOrder => ikExecutionOrder;

        public LanneVoIK LanneVoIK => lanneVoIK;

        public LookAtIK VrLookAtIK => lookAtIK;

        public Animator Animator => animator;

        public LanneVoData AvatarData => avatarData;

        public GameObject MachineLearningAlgorithmPrefab
        {
            get => machineLearningAlgorithmPrefab;
            set => machineLearningAlgorithmPrefab = value;
        }

        public AudioSource LipSyncAudioSource
        {
            get => audioSource;
            set => audioSource = value;
        }

        public SkinnedMeshRenderer HeadSkinnedMesh => headSkinnedMesh;

        public SkinnedMeshRenderer BodySkinnedMesh
        {
            get => bodySkinnedMesh;
            set => bodySkinnedMesh = value;
        }

        public BaseLocomotionController LocomotionController => locomotionController;

        /// <summary>
        /// These three mapped limbs come from limbsMapping, which Initialize creates, so they are
        /// unavailable until that step has run.
        /// </summary>
        public Transform Head => limbsMapping.MappedHead;
        
        public Transform LeftHand => limbsMapping.MappedLeftHand;
        
        public Transform RightHand => limbsMapping.MappedRightHand;

        public InputModifier InputModifier => inputModifier;
        
        /// <summary>
        /// The pose the rig actually follows: a replacement transform when the input modifier has
        /// replacement switched on for this device, otherwise the modified copy of the raw input.
        /// The two controller properties below pick in the same way.
        /// </summary>
        public Transform FinalHmd
        {
            get
            {
                return inputModifier.ReplacedHmd.IsReplaceInput ? inputModifier.ReplacedHmd.ReplacedTransform : inputModifier.ModifiedHmd;
            }
        }
        
        public Transform FinalLeftController
        {
            get
            {
                return inputModifier.ReplacedLeftController.IsReplaceInput ? inputModifier.ReplacedLeftController.ReplacedTransform : inputModifier.ModifiedLeftController;
            }
        }
        
        public Transform FinalRightController
        {
            get
            {
                return inputModifier.ReplacedRightController.IsReplaceInput ? inputModifier.ReplacedRightController.ReplacedTransform : inputModifier.ModifiedRightController;
            }
        }

        /// <summary>
        /// Reassigning a raw input does not refresh its cached InputTransformData; the lazy loader
        /// only fills a field that is still null.
        /// </summary>
        public Transform OriginHmd
        {
            get => hmd;
            set => hmd = value;
        }
        
        public Transform OriginLeftController
        {
            get => leftController;
            set => leftController = value;
        }
        
        public Transform OriginRightController
        {
            get => rightController;
            set => rightController = value;
        }

        /// <summary>
        /// The Modified and Replaced properties read the input modifier directly, so they too need
        /// Initialize to have created it.
        /// </summary>
        public Transform ModifiedHmd => inputModifier.ModifiedHmd;

        public Transform ModifiedLeftController => inputModifier.ModifiedLeftController;

        public Transform ModifiedRightController => inputModifier.ModifiedRightController;
        
        public Transform ReplacedHmd => inputModifier.ReplacedHmd.ReplacedTransform;

        public Transform ReplacedLeftController => inputModifier.ReplacedLeftController.ReplacedTransform;

        public Transform ReplacedRightController => inputModifier.ReplacedRightController.ReplacedTransform;

        public bool ShouldLockHeadTilt { get; set; }

        /// <summary>
        /// Attaches or reuses an InputTransformData on the HMD transform on first read; the result
        /// stays null while hmd is unset.
        /// </summary>
        public InputTransformData HmdInputTransformData
        {
            get
            {
                LazyLoadInputTransformData(ref hmdInputTransformData, hmd);
                return hmdInputTransformData;
            }
        }
        
        public InputTransformData LeftControllerInputTransformData
        {
            get
            {
                LazyLoadInputTransformData(ref leftControllerInputTransformData, leftController);
                return leftControllerInputTransformData;
            }
        }
        
        public InputTransformData RightControllerInputTransformData
        {
            get
            {
                LazyLoadInputTransformData(ref rightControllerInputTransformData, rightController);
                return rightControllerInputTransformData;
            }
        }

        /// <summary>
        /// Write-only; read once when the culling controller is built.
        /// </summary>
        public Transform[] CameraCullingTransforms { set => cameraCullingTransforms = value; }

        /// <summary>
        /// After Initialize has begun, a write logs an error and keeps the old value instead of
        /// changing the IK setup mid-flight.
        /// </summary>
        public bool EstimateElbows 
        {
            get => estimateElbows;
            set {
                if (initializationState != InitializationState.NotInitialized)
                {
                    Debug.LogError("[LanneVoController] You can only set EstimateElbows flag before initialization.");
                } 
                else
                {
                    estimateElbows = value;
                }
            } 
        }

        public Transform LeftElbow
        {
            get => leftElbow;
            set => leftElbow = value;
        }
        
        public Transform RightElbow
        {
            get => rightElbow;
            set => rightElbow = value;
        }

        public LimbsMapping LimbsMapping => limbsMapping;

        public bool IsLocal
        {
            get => isLocal;
            set => isLocal = value;
        }

        public string UserId
        {
            get => userId;
            set => userId = value;
        }

        public HandMode HandMode
        {
            get => handMode;
            set => handMode = value;
        }

        public Color ClothColor
        {
            get => clothColor;
            set => clothColor = value;
        }

        /// <summary>
        /// The getter casts the pose modifier's current state id straight to the enum, so pose
        /// modifier ids and enum values must match. The setter forwards to the state modifier when
        /// it exists and otherwise buffers the value in avatarPoseStateTemp.
        /// </summary>
        public AvatarPoseState AvatarPoseState
        {
            get => (AvatarPoseState)poseModifier.GetCurStateId();
            set
            {
                if (stateModifier != null)
                {
                    stateModifier.StateToChange = value;
                    this.avatarPoseStateTemp = null;
                }
                else
                {
                    this.avatarPoseStateTemp = value;
                }
            }
        }

        public bool IsForceToIdle
        {
            get => isForceToIdle; 
            set => isForceToIdle = value;
        }

        public bool IsForceLeftHandToIdle
        {
            get => isForceLeftHandToIdle; 
            set => isForceLeftHandToIdle = value;
        }

        public bool IsForceRightHandToIdle
        {
            get => isForceRightHandToIdle; 
            set => isForceRightHandToIdle = value;
        }

        public bool IsEnableInputTimestampDetection 
        { 
            get => isEnableInputTimestampDetection; 
            set => isEnableInputTimestampDetection = value;
        }

        public bool IsForcedBodyCollisionDetection
        {
            get => isForcedBodyCollisionDetection;
            set => isForcedBodyCollisionDetection = value;
        }

        public bool IsPushElbowOffsetTowardOut
        {
            get => isPushElbowOffsetTowardOut;
            set => isPushElbowOffsetTowardOut = value;
        }

        public AvatarPoseMode PoseMode
        {
            get => poseMode;
            set => poseMode = value;
        }

        /// <summary>
        /// The new index is stored before the chair container is refreshed, so the refresh sees it.
        /// poseModifier is only assigned inside Initialize, so this setter needs that step to have
        /// run.
        /// </summary>
        public int ChairIndex
        {
            get => chairIndex;
            set
            {
                chairIndex = value;
                poseModifier.ChairContainer.UpdateChair();
            }
        }

        public bool IsAvatarAppeared
        {
            get => isAvatarAppeared;
        }

        /// <summary>
        /// Before the culling controller exists the flag is kept locally and copied into the
        /// controller when InitCullingController creates it; afterwards reads and writes go to the
        /// controller.
        /// </summary>
        public bool IsForceCullingAllMeshes
        {
            get
            {
                return cullingController != null ? cullingController.IsForceCullingAllMeshes : this.isForceCullingAllMeshes;
            }
            set
            {
                this.isForceCullingAllMeshes = value;
                if (this.cullingController != null)
                {
                    this.cullingController.IsForceCullingAllMeshes = this.isForceCullingAllMeshes;
                }
            }
        }

        /// <summary>
        /// Has effect only when the eye controller is an SRanipalEyeTrackingV2Controller or derives
        /// from it; otherwise the getter returns Vector3.forward and the setter is ignored.
        /// </summary>
        public Vector3 LeftEyeGazeDirection
        {
            get => (this.eyeTrackingController as SRanipalEyeTrackingV2Controller)?.GazeDirection ?? Vector3.forward;
            set
            {
                if (this.eyeTrackingController is SRanipalEyeTrackingV2Controller controller)
                {
                    controller.GazeDirection = value;
                }
            }
        }

        /// <summary>
        /// Both eyes share one gaze direction, so this reads and writes the same value as
        /// LeftEyeGazeDirection.
        /// </summary>
        public Vector3 RightEyeGazeDirection
        {
            get => this.LeftEyeGazeDirection;
            set => this.LeftEyeGazeDirection = value;
        }

        /// <summary>
        /// Null unless the active eye controller is an SRanipalEyeTrackingV2Controller; writes are
        /// dropped in that case.
        /// </summary>
        public Dictionary<EyeShape_v2, float> EyeWeightings
        {
            get => (this.eyeTrackingController as SRanipalEyeTrackingV2Controller)?.EyeWeightings ?? null;
            set
            {
                if (this.eyeTrackingController is SRanipalEyeTrackingV2Controller controller)
                {
                    controller.EyeWeightings = value;
                }
            }
        }

        /// <summary>
        /// Mirrors EyeWeightings for lip shapes, through an SRanipalLipSyncV2Controller.
        /// </summary>
        public Dictionary<LipShape_v2, float> LipWeightings
        {
            get => (this.lipSyncController as SRanipalLipSyncV2Controller)?.LipWeightings ?? null;
            set
            {
                if (this.lipSyncController is SRanipalLipSyncV2Controller controller)
                {
                    controller.LipWeightings = value;
                }
            }
        }

        /// <summary>
        /// Only the two LookAtIK eye modes use the LookAtIK solver target; for every other mode the
        /// getter reports Vector3.zero and the setter does nothing.
        /// </summary>
        public Vector3 EyeFocusPosition
        {
            get => this.eyeTrackingType == EyeTrackingType.LookAtIK || this.eyeTrackingType == EyeTrackingType.LookAtIKForVRM ? this.lookAtIK.solver.IKPosition : Vector3.zero;
            set
            {
                if (this.eyeTrackingType == EyeTrackingType.LookAtIK || this.eyeTrackingType == EyeTrackingType.LookAtIKForVRM)
                {
                    this.lookAtIK.solver.IKPosition = value;
                }
            }
        }

        /// <summary>
        /// The LookAtIK solver starts with weight 0 in InitIKComponents, so a focus position has no
        /// visible effect until this weight is raised.
        /// </summary>
        public float EyeFocusWeight
        {
            get => this.eyeTrackingType == EyeTrackingType.LookAtIK || this.eyeTrackingType == EyeTrackingType.LookAtIKForVRM ? this.lookAtIK.solver.IKPositionWeight : 0;
            set
            {
                if (this.eyeTrackingType == EyeTrackingType.LookAtIK || this.eyeTrackingType == EyeTrackingType.LookAtIKForVRM)
                {
                    this.lookAtIK.solver.IKPositionWeight = value;
                }
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Lazy load a InputTransformData component from the input transform.
        /// </summary>
        private void LazyLoadInputTransformData(ref InputTransformData inputTransformData, Transform inputTransform)
        {
            // Returns at once if a component is already cached or there is no transform to attach
            // one to; this makes every later read a plain field read.
            if (inputTransformData != null || inputTransform == null) return;

            // Reuse a component already on the transform before adding one, so several avatars or
            // systems sharing one input transform end up sharing one component.
            inputTransformData = inputTransform.GetComponent<InputTransformData>();
            if (inputTransformData == null)
            {
                inputTransformData = inputTransform.gameObject.AddComponent<InputTransformData>();
            }
        }

        /// <summary>
        /// Only the local avatar is considered. When the manager allows self facial and automatic
        /// SRanipal, each working SRanipal framework replaces the configured type: lip sync becomes
        /// SRanipalForVRM if it was SalsaLipSyncForVRM and SRanipal otherwise, including from None.
        /// The fields are written directly, bypassing the properties, so no change listeners fire.
        /// Init then switches plain SRanipal to the VRM variant for VRM skeletons.
        /// </summary>
        private void InitControllerTypes()
        {
            if (isLocal && LanneVoManager.instance.IsEnableSelfAvatarFacial && LanneVoManager.instance.IsAutoEnableSRanipal)
            {
                if (LanneVoManager.instance.IsEnableSRanipalFacialTracking && SRanipal_Lip_Framework.Status == SRanipal_Lip_Framework.FrameworkStatus.WORKING)
                {
                    if(this.lipSyncType == LipSyncType.SalsaLipSyncForVRM)
                    {
                        this.lipSyncType = LipSyncType.SRanipalForVRM;
                    }
                    else
                    {
                        this.lipSyncType = LipSyncType.SRanipal;
                    }
                }

                if (LanneVoManager.instance.IsEnableSRanipalEyeTracking && SRanipal_Eye_Framework.Status == SRanipal_Eye_Framework.FrameworkStatus.WORKING)
                {
                    if (this.eyeTrackingType == EyeTrackingType.LookAtIKForVRM)
                    {
                        this.eyeTrackingType = EyeTrackingType.SRanipalForVRM;
                    }
                    else
                    {
                        this.eyeTrackingType = EyeTrackingType.SRanipal;
                    }
                }
            }
            // Logs every input to the decision above together with the resulting types, for the
            // local avatar only.
            if(isLocal)
            {
                Debug.Log("[LanneVoController::InitControllerTypes] IsEnableSelfAvatarFacial: " + LanneVoManager.instance.IsEnableSelfAvatarFacial
                    + ", IsAutoEnableSRanipal: " + LanneVoManager.instance.IsAutoEnableSRanipal
                    + ", IsEnableSRanipalFacialTracking: " + LanneVoManager.instance.IsEnableSRanipalFacialTracking
                    + ", SRanipal_Lip_Framework.Status: " + SRanipal_Lip_Framework.Status
                    + ", IsEnableSRanipalEyeTracking: " + LanneVoManager.instance.IsEnableSRanipalEyeTracking
                    + ", SRanipal_Eye_Framework.Status: " + SRanipal_Eye_Framework.Status + ", LipSyncType: " + lipSyncType
                    + ", EyeTrackingType: " + eyeTrackingType);
            }
        }

        /// <summary>
        /// Subtracts a per-skeleton amount from the requested height before calibrating: for a Male
        /// skeleton 1.75 becomes 1.60, while a Vrm skeleton keeps 1.75 unchanged. The arm length
        /// passed on is always -1.
        /// </summary>
        public void CalibrateAvatar(float targetHeight, bool applyHeightByLoadingAnimation = false)
        {
            Debug.Log("[LanneVoController::CalibrateAvatar] Calibration type: " + calibrationType + " targetHeight: " + targetHeight);
            float adjustmentHeight = targetHeight;
            switch (avatarData.AvatarSkeletonType)
            {
                case SkeletonType.Male:
                    adjustmentHeight = targetHeight - 0.15f;
                    break;
                case SkeletonType.Female:
                    // For a Female skeleton every height below 1.7 loses 0.14 and 1.7 or more
                    // loses 0.13; for example 1.60 becomes 1.46 and 1.80 becomes 1.67.
                    if (targetHeight > 1.5f && targetHeight < 1.7f)
                    {
                        adjustmentHeight = targetHeight - 0.14f;
                    }
                    else if (targetHeight <= 1.5f)
                    {
                        adjustmentHeight = targetHeight - 0.14f;
                    }
                    else
                    {
                        adjustmentHeight = targetHeight - 0.13f;
                    }
                    break;
                case SkeletonType.Vrm:
                    adjustmentHeight = targetHeight;
                    break;
            }
            CalibrateAvatar(calibrationType, adjustmentHeight, -1f);
            // Reloading the animator controller only happens for skeleton adjustment and loads it
            // with HandMode.Both rather than the stored handMode.
            if (calibrationType == CalibrationType.AvatarSkeletonAdjustment && applyHeightByLoadingAnimation)
            {
                // Covers calls made before Initialize has cached the Animator.
                if (this.animator == null)
                {
                    this.animator = this.GetComponent<Animator>();
                }
                AvatarAnimationUtils.LoadAnimatorControllerIntoAnimator(this.animator, this.avatarData.AvatarSkeletonType, HandMode.Both);
            }
        }

        /// <summary>
        /// Creates a fresh calibration controller on every call and links it to this avatar before
        /// calibrating, so the controller sees the avatar's current data. None only clears the
        /// reference, leaving the rig at its present scale.
        /// </summary>
        private void CalibrateAvatar(CalibrationType type, float targetHeight, float targetArmLength)
        {
            switch(type)
            {
                case CalibrationType.AvatarSkeletonAdjustment:
                    calibrationController = new BoneAdjustedCalibrationController();
                    calibrationController.AvatarController = this;
                    calibrationController.Calibrate(targetHeight, targetArmLength);
                    break;
                case CalibrationType.UniformScale:
                    calibrationController = new UniformScaleCalibrationController();
                    calibrationController.AvatarController = this;
                    calibrationController.Calibrate(targetHeight, targetArmLength);
                    break;
                case CalibrationType.None:
                    calibrationController = null;
                    break;
            }
        }

        /// <summary>
        /// Tears down the previous controller before attaching the new one; None leaves
        /// ikController null, which Update skips. The other Init methods follow the same pattern.
        /// </summary>
        private void InitIK(IKType type)
        {
            if (ikController != null)
            {
                // Deinitialize runs first so the old controller can detach while the avatar is
                // intact. Unity delays destruction of a component until the end of the frame, so
                // the old and new components briefly coexist.
                ikController.Deinitialize();
                Destroy(ikController);
            }

            switch (type)
            {
                case IKType.VRIK:
                    ikController = gameObject.AddComponent<VRIKController>();
                    // The avatar link is set before Initialize so the new controller can read this
                    // controller's transforms and data as it sets itself up.
                    ikController.AvatarController = this;
                    ikController.Initialize();
                    break;
                case IKType.VRMachineLearningIK:
                    ikController = gameObject.AddComponent<VRIKMachineLearningController>();
                    ikController.AvatarController = this;
                    ikController.Initialize();
                    break;
                case IKType.LanneVoIK:
                    ikController = gameObject.AddComponent<LanneVoIKController>();
                    ikController.AvatarController = this;
                    ikController.Initialize();
                    break;
                case IKType.None:
                    ikController = null;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the locomotion component for the given type; the old component is deinitialized
        /// and destroyed first, and None leaves no controller.
        /// </summary>
        private void InitLocomotion(LocomotionType type)
        {
            if (locomotionController != null)
            {
                locomotionController.Deinitialize();
                Destroy(locomotionController);
            }

            switch (type)
            {
                case LocomotionType.LanneVoIK:
                    locomotionController = gameObject.AddComponent<LanneVoIKLocomotionController>();
                    locomotionController.AvatarController = this;
                    locomotionController.Initialize();
                    break;
                case LocomotionType.AnimationBlend:
                    locomotionController = gameObject.AddComponent<AnimBlendLocomotionController>();
                    locomotionController.AvatarController = this;
                    locomotionController.Initialize();
                    break;
                case LocomotionType.None:
                    locomotionController = null;
                    break;
            }
        }

        /// <summary>
        /// Besides building the controller, this keeps lipSyncType consistent with the skeleton: a
        /// Vrm skeleton always ends on a ForVRM variant and any other skeleton on a plain one. For
        /// example SRanipal on a Vrm skeleton becomes SRanipalForVRM, and SalsaLipSyncForVRM on
        /// another skeleton becomes SalsaLipSyncV2.
        /// </summary>
        private void InitLipSync(LipSyncType type)
        {
            if (lipSyncController != null)
            {
                lipSyncController.Deinitialize();
                Destroy(lipSyncController);
            }
            switch (type)
            {
                // Both Salsa versions use the same VRM controller; only non-VRM skeletons
                // distinguish the first SalsaLipSyncController from the V2 one.
                case LipSyncType.SalsaLipSync:
                    if (avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.lipSyncType = LipSyncType.SalsaLipSyncForVRM;
                        this.lipSyncController = gameObject.AddComponent<SalsaLipSyncV2ForVRMController>();
                    }
                    else
                    {
                        this.lipSyncController = gameObject.AddComponent<SalsaLipSyncController>();
                    }
                    this.lipSyncController.AvatarController = this;
                    this.lipSyncController.Initialize();
                    break;
                case LipSyncType.SalsaLipSyncV2:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.lipSyncType = LipSyncType.SalsaLipSyncForVRM;
                        this.lipSyncController = gameObject.AddComponent<SalsaLipSyncV2ForVRMController>();
                    }
                    else
                    {
                        this.lipSyncController = gameObject.AddComponent<SalsaLipSyncV2Controller>();
                    }
                    this.lipSyncController.AvatarController = this;
                    this.lipSyncController.Initialize();
                    break;
                // The availability and data callbacks are copied onto the SRanipal controller
                // before its Initialize runs, so they are in place during initialization. A
                // callback assigned to this controller later does not reach the existing
                // component.
                case LipSyncType.SRanipal:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.lipSyncType = LipSyncType.SRanipalForVRM;
                        this.lipSyncController = gameObject.AddComponent<SRanipalLipSyncV2ForVRMController>();
                        this.lipSyncController.AvatarController = this;
                        (this.lipSyncController as SRanipalLipSyncV2ForVRMController).IsLipTrackingAvailableCallback = this.isLipTrackingAvailableCallback;
                        (this.lipSyncController as SRanipalLipSyncV2ForVRMController).GetDataFromDeviceCallback= this.getLipDataFromDeviceCallback;
                    }
                    else
                    {
                        this.lipSyncController = gameObject.AddComponent<SRanipalLipSyncV2Controller>();
                        this.lipSyncController.AvatarController = this;
                        (this.lipSyncController as SRanipalLipSyncV2Controller).IsLipTrackingAvailableCallback = this.isLipTrackingAvailableCallback;
                        (this.lipSyncController as SRanipalLipSyncV2Controller).GetDataFromDeviceCallback = this.getLipDataFromDeviceCallback;
                    }
                    this.lipSyncController.Initialize();
                    break;
                // An explicit VRM type on a non-VRM skeleton falls back to the plain V2 controller
                // and the field is rewritten to match.
                case LipSyncType.SalsaLipSyncForVRM:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.lipSyncController = gameObject.AddComponent<SalsaLipSyncV2ForVRMController>();
                    }
                    else
                    {
                        this.lipSyncType = LipSyncType.SalsaLipSyncV2;
                        this.lipSyncController = gameObject.AddComponent<SalsaLipSyncV2Controller>();
                    }
                    this.lipSyncController.AvatarController = this;
                    this.lipSyncController.Initialize();
                    break;
                case LipSyncType.SRanipalForVRM:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.lipSyncController = gameObject.AddComponent<SRanipalLipSyncV2ForVRMController>();
                        this.lipSyncController.AvatarController = this;
                        (this.lipSyncController as SRanipalLipSyncV2ForVRMController).IsLipTrackingAvailableCallback = this.isLipTrackingAvailableCallback;
                        (this.lipSyncController as SRanipalLipSyncV2ForVRMController).GetDataFromDeviceCallback = this.getLipDataFromDeviceCallback;
                    }
                    else
                    {
                        this.lipSyncType = LipSyncType.SRanipal;
                        this.lipSyncController = gameObject.AddComponent<SRanipalLipSyncV2Controller>();
                        this.lipSyncController.AvatarController = this;
                        (this.lipSyncController as SRanipalLipSyncV2Controller).IsLipTrackingAvailableCallback = this.isLipTrackingAvailableCallback;
                        (this.lipSyncController as SRanipalLipSyncV2Controller).GetDataFromDeviceCallback = this.getLipDataFromDeviceCallback;
                    }
                    this.lipSyncController.Initialize();
                    break;
                // No lip controller; any previous one was already destroyed above.
                case LipSyncType.None:
                    lipSyncController = null;
                    break;
            }
        }

        /// <summary>
        /// Mirrors InitLipSync for eyes: LookAtIK and SRanipal each have a VRM variant,
        /// eyeTrackingType is rewritten to the variant that suits the skeleton, and the SRanipal
        /// controllers receive the eye callbacks before Initialize.
        /// </summary>
        private void InitEyeTracking(EyeTrackingType type)
        {
            if (eyeTrackingController != null)
            {
                eyeTrackingController.Deinitialize();
                Destroy(eyeTrackingController);
            }
            switch (type)
            {
                case EyeTrackingType.LookAtIK:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.eyeTrackingType = EyeTrackingType.LookAtIKForVRM;
                        this.eyeTrackingController = gameObject.AddComponent<LookAtIKEyeTrackingForVRMController>();
                    }
                    else
                    {
                        this.eyeTrackingController = gameObject.AddComponent<LookAtIKEyeTrackingController>();
                    }
                    this.eyeTrackingController.AvatarController = this;
                    this.eyeTrackingController.Initialize();
                    break;
                case EyeTrackingType.SRanipal:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.eyeTrackingType = EyeTrackingType.SRanipalForVRM;
                        this.eyeTrackingController = gameObject.AddComponent<SRanipalEyeTrackingV2ForVRMController>();
                        this.eyeTrackingController.AvatarController = this;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2ForVRMController).IsEyeTrackingAvailableCallback = this.isEyeTrackingAvailableCallback;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2ForVRMController).GetDataFromDeviceCallback = this.getEyeDataFromDeviceCallback;
                    }
                    else
                    {
                        this.eyeTrackingController = gameObject.AddComponent<SRanipalEyeTrackingV2Controller>();
                        this.eyeTrackingController.AvatarController = this;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2Controller).IsEyeTrackingAvailableCallback = this.isEyeTrackingAvailableCallback;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2Controller).GetDataFromDeviceCallback = this.getEyeDataFromDeviceCallback;
                    }
                    this.eyeTrackingController.Initialize();
                    break;
                case EyeTrackingType.LookAtIKForVRM:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.eyeTrackingController = gameObject.AddComponent<LookAtIKEyeTrackingForVRMController>();
                    }
                    else
                    {
                        this.eyeTrackingType = EyeTrackingType.LookAtIK;
                        this.eyeTrackingController = gameObject.AddComponent<LookAtIKEyeTrackingController>();
                    }
                    this.eyeTrackingController.AvatarController = this;
                    this.eyeTrackingController.Initialize();
                    break;
                case EyeTrackingType.SRanipalForVRM:
                    if(avatarData.AvatarSkeletonType == SkeletonType.Vrm)
                    {
                        this.eyeTrackingController = gameObject.AddComponent<SRanipalEyeTrackingV2ForVRMController>();
                        this.eyeTrackingController.AvatarController = this;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2ForVRMController).IsEyeTrackingAvailableCallback = this.isEyeTrackingAvailableCallback;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2ForVRMController).GetDataFromDeviceCallback = this.getEyeDataFromDeviceCallback;
                    }
                    else
                    {
                        this.eyeTrackingType = EyeTrackingType.SRanipal;
                        this.eyeTrackingController = gameObject.AddComponent<SRanipalEyeTrackingV2Controller>();
                        this.eyeTrackingController.AvatarController = this;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2Controller).IsEyeTrackingAvailableCallback = this.isEyeTrackingAvailableCallback;
                        (this.eyeTrackingController as SRanipalEyeTrackingV2Controller).GetDataFromDeviceCallback = this.getEyeDataFromDeviceCallback;
                    }
                    this.eyeTrackingController.Initialize();
                    break;
                case EyeTrackingType.None:
                    eyeTrackingController = null;
                    break;
            }
        }

        /// <summary>
        /// The local avatar gets four TwistRelaxer components wired to the LanneVoIK solver: the
        /// two forearms at weight 0.15 with the hand as child, and the hands' parent bones with
        /// their default settings. Remote avatars get a single LanneVoWristBoneAdjuster instead.
        /// </summary>
        private void InitBoneAdjuster()
        {
            if (isLocal)
            {
                var leftForeTRelaxer = lanneVoIK.references.leftForearm.gameObject.AddComponent<TwistRelaxer>();
                leftForeTRelaxer.ik = lanneVoIK;
                leftForeTRelaxer.child = lanneVoIK.references.leftHand;
                leftForeTRelaxer.weight = 0.15f;

                var rightForeTRelaxer = lanneVoIK.references.rightForearm.gameObject.AddComponent<TwistRelaxer>();
                rightForeTRelaxer.ik = lanneVoIK;
                rightForeTRelaxer.child = lanneVoIK.references.rightHand;
                rightForeTRelaxer.weight = 0.15f;

                var leftHandTRelaxer = lanneVoIK.references.leftHand.parent.gameObject.AddComponent<TwistRelaxer>();
                leftHandTRelaxer.ik = lanneVoIK;

                var rightHandTRelaxer = lanneVoIK.references.rightHand.parent.gameObject.AddComponent<TwistRelaxer>();
                rightHandTRelaxer.ik = lanneVoIK;
            }
            else
            {
                gameObject.AddComponent<LanneVoWristBoneAdjuster>().Initialize(this);
            }
        }

        /// <summary>
        /// The limit component is added disabled and is instead applied from the solver's
        /// post-update event, so it constrains the bone after each LanneVoIK solve. Initialize uses
        /// it for the head with a 35 degree swing and a 15 degree twist limit about the up axis.
        /// </summary>
        private void InitLimitAngle(HumanBodyBones bones, LanneVoIK ik, Animator animator, Vector3 axis, float limit, float twistLimit)
        {
            RotationLimitAngle rotationLimit = animator.GetBoneTransform(bones).gameObject.AddComponent<RotationLimitAngle>();
            rotationLimit.enabled = false;
            rotationLimit.axis = axis;
            rotationLimit.limit = limit;
            rotationLimit.twistLimit = twistLimit;
            // The lambda captures the new component, so the solver keeps invoking it for as long
            // as the solver lives.
            ik.solver.OnPostUpdate += () => { rotationLimit.Apply(); };
        }

        /// <summary>
        /// Only for the local avatar with head culling switched on. The cull list is the head mesh,
        /// the head bone and any extra camera culling transforms; the render list is every active
        /// renderer under the avatar. The force-culling flag stored before this point is then
        /// copied in.
        /// </summary>
        private void InitCullingController(Animator animator)
        {
            if (this.IsLocal && this.cullSelfAvatarsHead)
            {
                var cullInvisibleObjList = new List<Transform>();
                if (this.HeadSkinnedMesh != null)
                {
                    cullInvisibleObjList.Add(this.HeadSkinnedMesh.transform);
                }
                Transform headBone = animator.GetBoneTransform(HumanBodyBones.Head);
                if(null != headBone)
                {
                    cullInvisibleObjList.Add(headBone);
                }

                if (this.cameraCullingTransforms != null && this.cameraCullingTransforms.Length > 0)
                {
                    cullInvisibleObjList.AddRange(cameraCullingTransforms);
                }

                // GetComponentsInChildren without the include-inactive flag skips renderers on
                // inactive objects, so those never reach the culling controller.
                Renderer[] rendererArray = transform.GetComponentsInChildren<Renderer>();
                List<Transform> rendererTransformList = new List<Transform>();
                foreach (var renderer in rendererArray)
                {
                    rendererTransformList.Add(renderer.transform);
                }

                this.cullingController = new AvatarMeshCullingController(this, rendererTransformList, cullInvisibleObjList);
                this.cullingController.IsForceCullingAllMeshes = this.isForceCullingAllMeshes;
            }
        }

        /// <summary>
        /// Created under the same condition as the culling controller.
        /// </summary>
        private void InitSceneViewController()
        {
            if (this.IsLocal && this.cullSelfAvatarsHead)
            {
                this.sceneViewController = this.gameObject.AddComponent<LanneVoSceneViewController>();
                this.sceneViewController.Initialize(this);
            }
        }
        #endregion
        /// <summary>
        /// Applies a moving platform's motion: translate first, then rotate about the pivot. With
        /// the pivot at the origin, the avatar at (1,0,0), no translation and 90 degrees about Y,
        /// the avatar ends at (0,0,-1) and turns 90 degrees. Locomotion and pose modifier receive
        /// the same deltas so their own stored positions follow.
        /// </summary>
        public void AddPlatformMotion(Vector3 deltaPosition, Quaternion deltaRotation, Vector3 platformPivot)
        {
            transform.position += deltaPosition;

            transform.position = platformPivot + (deltaRotation * (transform.position - platformPivot));
            transform.rotation = deltaRotation * transform.rotation;

            if (locomotionController != null)
            {
                locomotionController.AddPlatformMotion(deltaPosition, deltaRotation, platformPivot);
            }
            if (poseModifier != null)
            {
                poseModifier.AddPlatformMotion(deltaPosition, deltaRotation, platformPivot);
            }
        }

        /// <summary>
        /// Only the machine learning IK controller supports elbow visualization; other IK types
        /// ignore the call.
        /// </summary>
        public void ToggleElbowVisualization(bool isActive)
        {
            if (this.ikController is VRIKMachineLearningController controller)
            {
                controller.ToggleElbowVisualization(isActive);
            }
        }

        public void TogglePoseDetectVisualization(bool isActive)
        {
            poseDetector?.TogglePoseDetectVisualization(isActive);
        }

        /// <summary>
        /// Run as a coroutine. Each yield return null pushes the next step to a later frame, and
        /// several steps depend on earlier ones, so the order below should be kept when adding
        /// work.
        /// </summary>
        public IEnumerator Initialize(bool isShowAppearVFX = false, float targetHeight = -1.0f, float targetArmLength = -1.0f, AnchorValues? anchorValues = default)
        {
            // StartCoroutine runs this up to the first yield at once, so the state changes in the
            // same call and Start will not launch a second initialization.
            this.initializationState = InitializationState.Initializing;

            #region Inspector initialization

            // All renderers stay hidden and the animator stays off until DelayShowAvatar, so the
            // unscaled, unposed rig is never drawn.
            this.SetAllMeshesEnabled(false);
            this.animator = this.GetComponent<Animator>();
            this.animator.enabled = false;
            yield return null;

            #region Part 1: Calculate the scale of the rig and adjust it to match user's height

            // The hand-to-pelvis transform is recorded before calibration changes the skeleton,
            // and the state modifier is linked to the pose modifier before any pose state can be
            // set through it.
            this.poseModifier = gameObject.AddComponent<LanneVoPoseModifier>();
            poseModifier.RecordHandToPelvisTransform(this, this.animator);
            this.stateModifier = gameObject.AddComponent<LanneVoStateModifier>();
            this.stateModifier.AvatarController = this;
            this.stateModifier.PoseModifier = this.poseModifier;
            yield return null;

            #region Adjust the scale of the rig and adjust it to match user's height
            // Calibration runs with the raw arguments here; the skeleton-specific height offsets
            // in the public CalibrateAvatar are not applied on this path.
            CalibrateAvatar(calibrationType, targetHeight, targetArmLength);
            yield return null;
            #endregion Adjust the scale of the rig and adjust it to match user's height

            // The animator controller for the skeleton and hand mode is loaded after calibration.
            // AlwaysAnimate keeps the animator running during setup even when no camera sees the
            // hidden avatar.
            AvatarAnimationUtils.LoadAnimatorControllerIntoAnimator(this.animator, this.avatarData.AvatarSkeletonType, this.handMode);
            this.originAnimatorCullingMode = this.animator.cullingMode;
            this.animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            // avatarData.Init measures heights and records originScale after calibration, so these
            // describe the calibrated rig. InputModifier and LimbsMapping are created next and
            // updated once so the mapped head and hands hold values before they are read.
            this.avatarData.Init(transform, this, anchorValues);
            this.inputModifier = new InputModifier(transform, this);
            inputModifier.Update();
            this.limbsMapping = new LimbsMapping(this);
            this.limbsMapping.Update();
            yield return null;
            #endregion Part 1: Calculate the scale of the rig and adjust it to match user's height

            #region Part 2: Initialize IK and Locomotion controllers

            // The shared LanneVoIK, LookAtIK and execution-order components must exist before
            // InitIK, because the IK controllers and later steps reach them through this
            // controller.
            InitIKComponents(avatarData.AvatarSkeletonType);
            yield return null;
            // Type resolution runs before any facial controller is built, so SRanipal upgrades are
            // in place by the lip sync and eye tracking steps.
            InitControllerTypes();
            // Needs the limb mapping updated above; it moves the root under the mapped head before
            // IK and locomotion initialize.
            UpdateAvatarInitPosition();
            InitIK(ikType);
            InitLocomotion(locomotionType);
            yield return null;
            #endregion Part 2: Initialize IK and Locomotion controllers

            #region Part 3: Initialize pose modifier

            // The head rotation limit needs lanneVoIK from InitIKComponents, since it hooks that
            // solver's post-update event.
            InitLimitAngle(HumanBodyBones.Head, lanneVoIK, animator, Vector3.up, 35, 15);

            yield return null;
            poseModifier.Init(this, this.lanneVoIK, this.animator);
            // The wrapper reads onAvatarPoseStateChangedListeners at the moment of each event, so
            // listeners registered after initialization still receive pose changes.
            this.poseModifier.OnAvatarPoseStateChangedListeners += delegate(AvatarPoseState state) {
                if (this.onAvatarPoseStateChangedListeners != null)
                {
                    this.onAvatarPoseStateChangedListeners(state);
                }
            };

            #endregion Part 3: Initialize pose modifier

            #region Part 4: Initialize lip sync

            yield return null;
            // Lip sync and eye tracking are created here directly rather than through their
            // properties, so no type-change listeners fire for the initial types.
            InitLipSync(lipSyncType);

            #endregion Part 4: Initialize lip sync

            #region Part 5: Initialize eye tracking
            yield return null;
            InitEyeTracking(eyeTrackingType);
            #endregion Part 5: Initialize eye tracking

            #region Part 6: Initialize culling controller
            yield return null;

            // Culling and scene view controllers are created only for the local avatar with head
            // culling enabled; both methods do nothing otherwise.
            this.InitCullingController(animator);
            this.InitSceneViewController();

            #endregion Part 6: Initialize culling controller

            yield return null;

            // With the IK order off and the animator on, the next frame shows the skeleton in its
            // pure animated pose, which the height measurements below depend on.
            this.ikExecutionOrder.enabled = false;
            this.animator.enabled = true;

            #region Part 8: Calculate avatar height

            yield return null;
            // The hand position adjuster and the standing height are taken from that unconstrained
            // pose one frame after the animator was enabled.
            this.poseModifier.InitHandPositionAdjuster();
            avatarData.UpdateAvatarHeightFromCurrentPose();

            
            // SitDefault is crossfaded with zero duration and one frame allowed to pass, so the
            // sit height is measured from the fully seated pose. This overwrites the estimate
            // computed by UpdateAvatarHeightFromCurrentPose.
            this.InitBoneAdjuster();
            animator.CrossFade("Base Layer.SitDefault", 0);
            yield return null;

            avatarData.UpdateAvatarSitHeightFromCurrentPose();
            // Return to standing before IK is switched back on.
            animator.CrossFade("Base Layer.StandDefault", 0);
            
            this.ikExecutionOrder.enabled = true;
            #endregion Part 8: Calculate avatar height

            // Remote avatars get their original culling mode back; the local one keeps
            // AlwaysAnimate.
            if (!this.isLocal)
            {
                this.animator.cullingMode = this.originAnimatorCullingMode;
            }

            #region Part 10：Initialize pose detector
            // Only the local avatar detects its own pose; remote avatars instead apply any pose
            // state buffered through AvatarPoseState before the state modifier existed.
            if (this.isLocal)
            {
                this.poseDetector = this.gameObject.AddComponent<LanneVoPoseDetector>();
                this.poseDetector.Init(this, this.poseModifier);
            } else
            {
                if(this.avatarPoseStateTemp.HasValue)
                {
                    this.stateModifier.StateToChange = this.avatarPoseStateTemp.Value;
                }
            }
            #endregion Part 10：Initialize pose detector
            // Appearing runs as a separate coroutine, so the state below becomes Initialized and
            // Update starts ticking before the meshes are shown.
            this.StartCoroutine(this.DelayShowAvatar(this.animator, isShowAppearVFX));

            #endregion Inspector initialization

            this.initializationState = InitializationState.Initialized;
        }

        public void StartListeningEyeTrackingTypeChangedEvent(System.Action<EyeTrackingType> listener)
        {
            this.onEyeTrackingTypeChangedListeners += listener;
        }

        public void StopListeningEyeTrackingTypeChangedEvent(System.Action<EyeTrackingType> listener)
        {
            this.onEyeTrackingTypeChangedListeners -= listener;
        }

        public void StartListeningLipSyncTypeChangedEvent(System.Action<LipSyncType> listener)
        {
            this.onLipSyncTypeChangedListeners += listener;
        }

        public void StopListeningLipSyncTypeChangedEvent(System.Action<LipSyncType> listener)
        {
            this.onLipSyncTypeChangedListeners -= listener;
        }

        public void StartListeningAvatarPoseStateChangedEvent(System.Action<AvatarPoseState> listener)
        {
            this.onAvatarPoseStateChangedListeners += listener;
        }

        public void StopListeningAvatarPoseStateChangedEvent(System.Action<AvatarPoseState> listener)
        {
            this.onAvatarPoseStateChangedListeners -= listener;
        }

        /// <summary>
        /// Both culling calls are ignored until the avatar has appeared, because DelayShowAvatar
        /// enables every mesh and then restores culling itself.
        /// </summary>
        public void RenderAllMesh()
        {
            if (this.cullingController != null && isAvatarAppeared)
            {
                this.cullingController.RenderAllMesh();
            }
        }

        public void RestoreCulling()
        {
            if (this.cullingController != null && isAvatarAppeared)
            {
                this.cullingController.RestoreCulling();
            }
        }

        /// <summary>
        /// Starts a default initialization only if nothing else has begun one; a caller wanting a
        /// target height or anchors must start Initialize before Start runs.
        /// </summary>
        private void Start()
        {
            if (initializationState == InitializationState.NotInitialized)
            {
                StartCoroutine(Initialize());
            }
        }

        /// <summary>
        /// Input modifier and limb mapping refresh first so the facial, IK, locomotion, lip and eye
        /// controllers all work from this frame's tracked poses.
        /// </summary>
        private void Update()
        {
            if (initializationState != InitializationState.Initialized)
                return;

            inputModifier.Update();
            limbsMapping.Update();
            this.facialController?.UpdateController();
            this.ikController?.UpdateController();
            this.locomotionController?.UpdateController();
            this.lipSyncController?.UpdateController();
            this.eyeTrackingController?.UpdateController();

        }

        /// <summary>
        /// Every helper gets a Deinitialize call; null-conditional calls cover avatars destroyed
        /// before or during initialization.
        /// </summary>
        private void OnDestroy()
        {
            this.facialController?.Deinitialize();
            this.ikController?.Deinitialize();
            this.locomotionController?.Deinitialize();
            this.lipSyncController?.Deinitialize();
            this.eyeTrackingController?.Deinitialize();
            this.cullingController?.Deinitialize();
            this.sceneViewController?.Deinitialize();
            this.inputModifier?.Deinitialize();
            this.limbsMapping?.Deinitialize();
        }

        /// <summary>
        /// Editor validation only: choosing no IK also forces locomotion off.
        /// </summary>
        void OnValidate()
        {
            if (ikType == IKType.None)
            {
                locomotionType = LocomotionType.None;
            }
        }


        /// <summary>
        /// Draws the eye center gizmo through the avatar data whenever the scene view renders
        /// gizmos.
        /// </summary>
        private void OnDrawGizmos()
        {
            avatarData.DrawEyeCenter();
        }

        /// <summary>
        /// Moves the root horizontally under the mapped head while keeping its height, and faces it
        /// along the head's forward flattened onto the ground. A head at (0.1, 1.6, 0.05) over a
        /// root at height 0 moves the root to (0.1, 0, 0.05).
        /// </summary>
        private void UpdateAvatarInitPosition()
        {
            Vector3 avatarForward = limbsMapping.MappedHead.position;
            avatarForward.y = transform.position.y;
            Vector3 nextForward = limbsMapping.MappedHead.forward;
            nextForward.y = 0;
            transform.position = avatarForward;
            transform.forward = nextForward;
        }

        /// <summary>
        /// An existing LanneVoIK keeps its inspector setup; only a newly added one auto-detects
        /// bones and takes skeleton defaults. A new LookAtIK is always added with zero weight, and
        /// the execution order runs LanneVoIK before LookAtIK.
        /// </summary>
        private void InitIKComponents(SkeletonType avatarSkeletonType)
        {
            lanneVoIK = gameObject.GetComponent<LanneVoIK>();
            if (lanneVoIK == null)
            {
                lanneVoIK = gameObject.AddComponent<LanneVoIK>();
                lanneVoIK.AutoDetectReferences();
                lanneVoIK.SetupDefaultParams(avatarSkeletonType);
            }

            lookAtIK = gameObject.AddComponent<LookAtIK>();
            lookAtIK.solver.IKPositionWeight = 0f;

            ikExecutionOrder = gameObject.AddComponent<IKExecutionOrder>();
            ikExecutionOrder.IKComponents = new IK[]{lanneVoIK, lookAtIK};
            ikExecutionOrder.animator = gameObject.GetComponent<Animator>();
        }

#region Editor helper functions

        /// <summary>
        /// Editor helper that finds the head bone, the controller anchor locators and the head and
        /// body meshes by their child names.
        /// </summary>
        [ContextMenu("Auto-detect References")]
        void AutoDetectReferences()
        {
            avatarData.DetectHead(transform);
            avatarData.DetectControllerAnchorPoints(transform);
            headSkinnedMesh = this.FindComponentInChildren<SkinnedMeshRenderer>("Head");
            bodySkinnedMesh = this.FindComponentInChildren<SkinnedMeshRenderer>("Body");
        }

        /// <summary>
        /// Chooses which blend shape name check the validation utility runs.
        /// </summary>
        enum BlendShapeVersion
        {
            V1,
            V2
        }

        [ContextMenu("Check validation of BlendShapes")]
        void CheckValidationOfBlendShapes()
        {
            CheckValidationOfBlendShapes(BlendShapeVersion.V1);
        }

        [ContextMenu("Check validation of BlendShapes V2")]
        void CheckValidationOfBlendShapesV2()
        {
            CheckValidationOfBlendShapes(BlendShapeVersion.V2);
        }

        /// <summary>
        /// Collects every blend shape name from the head mesh's shared mesh in index order and
        /// hands the array to the validation utility for the chosen version.
        /// </summary>
        void CheckValidationOfBlendShapes(BlendShapeVersion version)
        {
            if (headSkinnedMesh == null)
            {
                Debug.LogError("Head skin mesh isn't assigned.");
                return;
            }

            int blendShapeCount = headSkinnedMesh.sharedMesh.blendShapeCount;
            string[] blendShapeNames = new string[blendShapeCount];

            for (int i = 0; i < blendShapeCount; ++i)
            {
                blendShapeNames[i] = headSkinnedMesh.sharedMesh.GetBlendShapeName(i);
            }

            switch (version)
            {
                case BlendShapeVersion.V1:
                    AvatarValidationCheckUtils.CheckValidationOfBlendShapes(blendShapeNames);
                    break;
                case BlendShapeVersion.V2:
                    AvatarValidationCheckUtils.CheckValidationOfBlendShapesV2(blendShapeNames);
                    break;

            }
        }
        
        /// <summary>
        /// Editor shortcuts that forward to the avatar data anchor helpers.
        /// </summary>
        [ContextMenu("Calculate Left Controller Anchor By Reflecting Right Anchor")]
        void CalculateLeftControllerAnchor()
        {
            avatarData.CalculateLeftControllerAnchor();
        }
        
        [ContextMenu("Set Anchor Position to Default Value for Vive Controller")]
        void SetAnchorValueToDefault()
        {
            avatarData.SetAnchorValueToDefault();
        }

        /// <summary>
        /// Returns the first component whose GameObject name matches exactly, searching this object
        /// and its active children; null when none match.
        /// </summary>
        private T FindComponentInChildren<T>(string name) where T : UnityEngine.Component
        {
            var components = this.GetComponentsInChildren<T>();
            foreach (var component in components)
            {
                if (component.name == name)
                {
                    return component;
                }
            }
            return null;
        }
#endregion

#region Pose modifier


        /// <summary>
        /// Waits 0.5 seconds for the local avatar and 1.0 for remote ones, then the end of the
        /// frame. With the appear effect it spawns the VFX at hip position dropped to root height
        /// and waits another 1.5 seconds before building the facial controller and revealing the
        /// meshes.
        /// </summary>
        private IEnumerator DelayShowAvatar(Animator animator, bool isShowAppearVFX)
        {
            if (this.isLocal)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }
            yield return new WaitForEndOfFrame();

            if (isShowAppearVFX)
            {
                Vector3 avatarMidPoint = animator.GetBoneTransform(HumanBodyBones.Hips).position;
                avatarMidPoint.y = transform.position.y;
                GameObject vfxGameObject = Instantiate(LanneVoManager.instance.AvatarAppearVFXPrefab);
                vfxGameObject.transform.position = avatarMidPoint;
                // Add vfx to cull list
                if (this.isLocal && this.cullSelfAvatarsHead)
                {
                    // The VFX joins the self-culling data so the local player's camera treats it
                    // like the avatar's own meshes.
                    this.cullingController.AddVfxRenderData(new List<Transform>()
                    {
                        vfxGameObject.transform
                    });
                }
                yield return new WaitForSeconds(1.5f);
            }

            if (this.headSkinnedMesh != null)
            {
                // The head mesh gets a BoneInitializer linked to LanneVoIK with a destroy time of
                // 0.5.
                BoneInitializer initializer = this.headSkinnedMesh.gameObject.AddComponent<BoneInitializer>();
                initializer.IK = this.lanneVoIK;
                initializer.destroyTime = 0.5f;
            }
            switch(this.FacialExpressionType)
            {
                case FacialExpressionType.BlendShape:
                    this.facialController = gameObject.AddComponent<LanneVoRandomFacialController>();
                    this.facialController.Initialize(this);
                    break;
                case FacialExpressionType.VRM:
                    // The VRM facial controller is skipped when SRanipal drives the VRM eyes or
                    // lips, leaving the face to the tracking controllers.
                    if(this.eyeTrackingType != EyeTrackingType.SRanipalForVRM 
                        && this.lipSyncType != LipSyncType.SRanipalForVRM)
                    {
                        this.facialController = gameObject.AddComponent<LanneVoVRMFacialController>();
                        this.facialController.Initialize(this);
                    }
                    break;
            }

            // Enabling all meshes also turns on the head of the local avatar, so culling is
            // restored right after; only then is the avatar marked as appeared, which unlocks
            // RenderAllMesh and RestoreCulling.
            this.SetAllMeshesEnabled(true);
            if (this.cullingController != null)
            {
                this.cullingController.RestoreCulling();
            }
            this.isAvatarAppeared = true;
        }

        /// <summary>
        /// Includes inactive children, so renderers on objects activated later also carry the same
        /// enabled state.
        /// </summary>
        private void SetAllMeshesEnabled(bool isEnable)
        {
            var renderers = this.GetComponentsInChildren<Renderer>(true);
            foreach(var renderer in renderers)
            {
                renderer.enabled = isEnable;
            }
        }
        #endregion


        /// <summary>
        /// Both hand limit toggles are ignored until the pose modifier exists.
        /// </summary>
        public void ApplyLeftHandRotationLimit(bool isEnable)
        {
            if (this.poseModifier == null)
            {
                return;
            }
            poseModifier.IsApplyLeftHandLimit = isEnable;
        }

        public void ApplyRightHandRotationLimit(bool isEnable)
        {
            if (this.poseModifier == null)
            {
                return;
            }
            poseModifier.IsApplyRightHandLimit = isEnable;
        }

        /// <summary>
        /// Applies one gesture to both hands; each side returns early if the pose modifier or its
        /// gesture controller is not yet available.
        /// </summary>
        public void SetGesture(GestureType gesture)
        {
        	this.SetLeftGesture(gesture);
            this.SetRightGesture(gesture);
        }

        public void SetLeftGesture(GestureType gesture)
        {
            if (this.poseModifier == null || this.poseModifier.GestureController == null)
            {
                return;
            }
            this.poseModifier.GestureController.LeftGesture = gesture;
        }

        public void SetRightGesture(GestureType gesture)
        {
            if (this.poseModifier == null || this.poseModifier.GestureController == null)
            {
                return;
            }
            this.poseModifier.GestureController.RightGesture = gesture;
        }

        public void SetLeftControllerPose(ControllerPose controllerPose)
        {
            if (this.poseModifier == null || this.poseModifier.GestureController == null)
            {
                return;
            }
            this.poseModifier.GestureController.LeftControllerPose = controllerPose;
        }

        public void SetRightControllerPose(ControllerPose controllerPose)
        {
            if (this.poseModifier == null || this.poseModifier.GestureController == null)
            {
                return;
            }
            this.poseModifier.GestureController.RightControllerPose = controllerPose;
        }

        /// <summary>
        /// Forwards directly to the talking animation controller through the pose modifier, which
        /// must already exist.
        /// </summary>
        public void SetTalkingPose(PoseType pose, TalkingPose talkingPose)
        {
            this.poseModifier.TalkingAnimationController.SetTalkinPose(pose, talkingPose);
        }
        
        /// <summary>
        /// The flag is stored first and then forwarded only when the pose modifier and its chair
        /// container exist.
        /// </summary>
        public bool IsChairForcedHidden
        {
            get => this.isChairForcedHidden; 
            set
            {
                this.isChairForcedHidden = value;
                this.poseModifier?.ChairContainer?.SetForcedHidden(value);
            }
        }


        /// <summary>
        /// Both speaking calls do nothing when no facial controller was created.
        /// </summary>
        public void StartSpeaking()
        {
            this.facialController?.StartSpeaking();
        }

        public void StopSpeaking()
        {
            this.facialController?.StopSpeaking();
        }

#region Avatar Data

        /// <summary>
        /// Serializable so inspector-set bones, offsets and sit settings persist; Init fills in the
        /// measured proportions and the head and hand offsets at runtime, and the remaining fields
        /// stay at their defaults until then.
        /// </summary>
        [System.Serializable]
        public class LanneVoData
        {
            [SerializeField] private SkeletonType avatarSkeletonType;

            [SerializeField] private Transform head;
            [SerializeField] private Vector3 eyeCenterOffset;

            /// <summary>
            /// The sit height used for the local avatar; remote avatars use the height derived from
            /// measurement instead.
            /// </summary>
            [SerializeField] private float sitHeight = 1.2f;

            [Tooltip("Adjust default sit height. 1 means sit straight and thighs are placed horizontally.")]
            [SerializeField, Range(0, 1)] private float sitHeightScaleFactor = 1;

            [Tooltip("Specify the gap between pelvis bone and chair.")]
            [SerializeField] private float chairPelvisMargin = 0.12f;

            /// <summary>
            /// Optional marker transforms. When an anchor is present, head and hand offsets are
            /// measured against it; when missing, the code falls back to the eye center offset or
            /// to a hand frame built from finger bones.
            /// </summary>
            [SerializeField] private Transform headAnchor, leftControllerAnchor, rightControllerAnchor;

            /// <summary>
            /// Radius of the eye center gizmo sphere.
            /// </summary>
            private readonly float indicatorSize = 0.02f;

            // Controller anchor to Hmd's head
            private Vector3 headToHmdPosition = Vector3.zero;
            /// <summary>
            /// The head bone's position and rotation relative to the HMD point, computed once in
            /// Init by ComputeHeadOrientation.
            /// </summary>
            private Quaternion headToHmdRotation = Quaternion.identity;

            // Hand effector to controller's anchor
            private Vector3 leftHandToAnchorPosition = Vector3.zero;
            /// <summary>
            /// The hand bone's pose relative to its controller anchor, computed once in Init by
            /// ComputeHandsOrientation.
            /// </summary>
            private Quaternion leftHandToAnchorRotation = Quaternion.identity;

            private Vector3 rightHandToAnchorPosition = Vector3.zero;
            private Quaternion rightHandToAnchorRotation = Quaternion.identity;

            private Transform root;
            private LanneVoController avatarController;

            // Avatar properties
            private Vector3 originScale;
            /// <summary>
            /// All measured relative to the root's height by UpdateAvatarHeightFromCurrentPose,
            /// except the sit height, which is overwritten from the seated pose.
            /// </summary>
            private float height;
            private float headBoneHeight;
            private float headBoneSitHeight;
            private float spineLength;
            private float thighLength;
            private float calfLength;
            private float defaultHeadBoneSitHeight;

            /// <summary>
            /// The head-local direction that pointed along the root's forward when Init ran.
            /// </summary>
            private Vector3 headForwardAxis;

            // Head & Neck position
            public Transform Head => head;

            public SkeletonType AvatarSkeletonType { get => avatarSkeletonType; set => avatarSkeletonType = value; }

            public Vector3 EyeCenterOffset { get => eyeCenterOffset; set => eyeCenterOffset = value; }

            #region Controller anchors

            public Transform HeadAnchor => headAnchor;

            public Vector3 HeadToHmdPosition => headToHmdPosition;

            public Quaternion HeadToHmdRotation => headToHmdRotation;

            public Vector3 LeftHandToAnchorPosition => leftHandToAnchorPosition;

            public Quaternion LeftHandToAnchorRotation => leftHandToAnchorRotation;

            public Vector3 RightHandToAnchorPosition => rightHandToAnchorPosition;

            public Quaternion RightHandToAnchorRotation => rightHandToAnchorRotation;

            public bool HasLeftControllerAncher => leftControllerAnchor != null;
            public bool HasRightControllerAncher => rightControllerAnchor != null;

            #endregion

            #region Avatar properties

            public Vector3 OriginScale => originScale;
            public float Height { get => height; set => height = value; }
            /// <summary>
            /// The local avatar reads the stored value, default 1.2; remote avatars read
            /// DefaultSitHeight.
            /// </summary>
            public float SitHeight 
            { 
                get => avatarController.IsLocal ? sitHeight : DefaultSitHeight; 
                set => sitHeight = value; 
            }
            
            /// <summary>
            /// The seated head bone height minus the head's vertical offset from the HMD point.
            /// With a seated head at 1.05 and a head offset y of -0.08 this gives 1.13, and
            /// HeadBoneSitHeight adds the offset back, so 1.13 + (-0.08) returns 1.05.
            /// </summary>
            public float DefaultSitHeight => defaultHeadBoneSitHeight - headToHmdPosition.y;
            public float HeadBoneHeight => headBoneHeight;
            public float HeadBoneSitHeight => SitHeight + headToHmdPosition.y;
            public float DefaultHeadBoneSitHeight => defaultHeadBoneSitHeight;

            public float SitHeightScaleFactor
            {
                get => sitHeightScaleFactor;
                // Clamped, so writing 1.4 stores 1 and writing -0.2 stores 0, matching the
                // inspector range.
                set => sitHeightScaleFactor = Mathf.Clamp01(value);
            }

            public float ChairPelvisMargin
            {
                get => chairPelvisMargin;
                set => chairPelvisMargin = value;
            }

            public float SpineLength => spineLength;

            public float ThighLength => thighLength;

            public float CalfLength => calfLength;

            /// <summary>
            /// Rotating the stored axis by the current head rotation gives the direction the face
            /// points now, independent of how the bone's own axes are oriented.
            /// </summary>
            public Vector3 HeadForward => head.rotation * headForwardAxis;

            #endregion
            /// <summary>
            /// Leaves head unchanged when there is no Animator or the rig is not humanoid.
            /// </summary>
            public void DetectHead(Transform root)
            {
                Animator animator = root.GetComponentInChildren<Animator>();
                if (animator == null || animator.isHuman == false) return;

                head = animator.GetBoneTransform(HumanBodyBones.Head);
            }

            /// <summary>
            /// Puts the right anchor at a fixed local pose and derives the left anchor by mirroring
            /// it; nothing happens to an anchor that is missing.
            /// </summary>
            public void SetAnchorValueToDefault()
            {
                if (HasRightControllerAncher)
                {
                    rightControllerAnchor.transform.localPosition = new Vector3(-0.1759f, 0.0559f, -0.0472f);
                    rightControllerAnchor.transform.localRotation = Quaternion.Euler(-16.494f, -91.128f, -18.648f);
                }

                if (HasLeftControllerAncher)
                {
                    CalculateLeftControllerAnchor();
                }
            }

            /// <summary>
            /// Mirrors the right anchor across the world X = 0 plane using world coordinates,
            /// unlike Init, which mirrors in the root's local space.
            /// </summary>
            public void CalculateLeftControllerAnchor()
            {
                if(leftControllerAnchor != null && rightControllerAnchor != null)
                {
                    leftControllerAnchor.transform.position = ReflectPosition(rightControllerAnchor.transform.position);
                    leftControllerAnchor.transform.rotation = ReflectRotation(rightControllerAnchor.transform.rotation);
                }
            }

            /// <summary>
            /// Matches child names exactly; if a name appears more than once the last match wins,
            /// and an anchor with no match keeps its previous value. Inactive children are skipped.
            /// </summary>
            public void DetectControllerAnchorPoints(Transform root)
            {
                Transform[] children = root.GetComponentsInChildren<Transform>();
                foreach (Transform child in children)
                {
                    if (child.name == "Locator_L")
                        leftControllerAnchor = child;
                    else if (child.name == "Locator_R")
                        rightControllerAnchor = child;
                }
            }

            /// <summary>
            /// root and avatarController must be set first, because the height measurement and
            /// SitHeight read them.
            /// </summary>
            public void Init(Transform root, LanneVoController avatarController, AnchorValues? anchorValue = null)
            {
                this.root = root;
                this.avatarController = avatarController;

                UpdateAvatarHeightFromCurrentPose();
                // Recorded after the height measurement and, when called from Initialize, after
                // calibration, so it is the calibrated scale.
                originScale = root.localScale;
                // In case anchor are assigned from initial pose
                if(this.HasRightControllerAncher && anchorValue != null)
                {
                    // With anchor values given, the right anchor is set to the base local pose and
                    // then nudged by the offsets in world space.
                    this.rightControllerAnchor.transform.localPosition = anchorValue.Value.rightControllerPositionBase;
                    this.rightControllerAnchor.transform.localRotation = anchorValue.Value.rightControllerRotationBase;
                    this.rightControllerAnchor.transform.Translate(anchorValue.Value.rightControllerPositionOffset, Space.World);
                    this.rightControllerAnchor.transform.Rotate(anchorValue.Value.rightControllerRotationOffset.eulerAngles, Space.World);
                }
                if (this.HasLeftControllerAncher && anchorValue != null)
                {
                    // The left anchor copies the right one mirrored in root space: convert to
                    // root-local coordinates, flip across the root's X axis, convert back to
                    // world. This keeps the mirror correct wherever the root stands or faces.
                    Vector3 position = root.transform.InverseTransformPoint(this.rightControllerAnchor.transform.position);
                    Quaternion rotation = Quaternion.Inverse(root.transform.rotation) * this.rightControllerAnchor.transform.rotation;
                    position = ReflectPosition(position);
                    rotation = ReflectRotation(rotation);
                    rotation = root.transform.rotation * rotation;
                    position = root.transform.TransformPoint(position);
                    this.leftControllerAnchor.transform.position = position;
                    this.leftControllerAnchor.transform.rotation = rotation;
                }

                // Head and hand offsets are measured after the anchors are final, since both use
                // the anchor transforms.
                ComputeHeadOrientation(root);

                var animator = root.GetComponent<Animator>();
                ComputeHandsOrientation(animator);
                
                // Must follow the head assignment; Init needs a head bone to be set.
                headForwardAxis = Quaternion.Inverse(head.rotation) * root.forward;
            }

            /// <summary>
            /// Height is the eye point above the root, taken from the head anchor if present or
            /// from the eye center offset. Because spineLength + hips.y equals the head bone
            /// height, the default seated head height is head height minus thigh length, scaled: a
            /// head at 1.5 with 0.45 thigh and factor 1 gives 1.05, and factor 0.9 gives 0.945.
            /// </summary>
            public void UpdateAvatarHeightFromCurrentPose()
            {
                var animator = root.GetComponent<Animator>();
                height = ((headAnchor != null ? headAnchor.position.y : head.TransformPoint(eyeCenterOffset).y) - root.position.y );
                headBoneHeight = head.position.y - root.position.y;
                var hips = animator.GetBoneTransform(HumanBodyBones.Hips).position;
                var leftKnee = animator.GetBoneTransform(HumanBodyBones.LeftLowerLeg).position;
                var leftThigh = animator.GetBoneTransform(HumanBodyBones.LeftUpperLeg).position;
                spineLength = head.position.y - hips.y;
                // Thigh and calf lengths are vertical drops on the left leg, so they match true
                // bone lengths only in a straight standing pose.
                thighLength = leftThigh.y - leftKnee.y;
                calfLength = leftKnee.y - root.position.y;
                defaultHeadBoneSitHeight = (spineLength + hips.y - thighLength - root.position.y) * sitHeightScaleFactor;
            }

            /// <summary>
            /// Measures the head bone height straight from the current pose; Initialize calls this
            /// while the SitDefault animation is playing.
            /// </summary>
            public void UpdateAvatarSitHeightFromCurrentPose()
            {
                var animator = root.GetComponent<Animator>();
                defaultHeadBoneSitHeight = (head.position.y - root.position.y);
            }

            public void ComputeHeadOrientation(Transform root)
            {
                headToHmdRotation = ComputeHeadToHmdRotation(root);
                headToHmdPosition = ComputeHeadToHmdPosition(root);
            }

            /// <summary>
            /// With a head anchor the head's rotation is expressed in the anchor's frame; without
            /// one, in a frame facing along the root's forward and up.
            /// </summary>
            public Quaternion ComputeHeadToHmdRotation(Transform root)
            {
                if (headAnchor != null)
                {
                    return Quaternion.Inverse(headAnchor.rotation) * head.rotation;
                }

                return Quaternion.Inverse(Quaternion.LookRotation(root.forward, root.up)) * head.rotation;
            }

            /// <summary>
            /// With an anchor, the head bone position in the anchor's local space. Without one, the
            /// negated eye center offset is turned by the head's rotation relative to the root's
            /// facing and scaled by the root's world Y scale.
            /// </summary>
            public Vector3 ComputeHeadToHmdPosition(Transform root)
            {
                if (headAnchor != null)
                {
                    return headAnchor.InverseTransformPoint(head.position);
                }
                else
                {
                    return ( Quaternion.Inverse(Quaternion.LookRotation(root.forward, root.up)) * head.rotation * -eyeCenterOffset) * root.lossyScale.y;
                }
            }
        
            /// <summary>
            /// With a controller anchor, each hand's pose is measured in that anchor's local space.
            /// Without one, a hand frame is built from finger bones and combined with fixed
            /// rotation and position offsets; the right side repeats the left with its own fixed
            /// values.
            /// </summary>
            public void ComputeHandsOrientation(Animator animator)
            {
                var avatar = avatarController.GetComponent<AvatarBase>();

                if (this.leftControllerAnchor != null)
                {
                    Debug.Log("[ComputeHandsOrientation] has left controller anchor");
                    leftHandToAnchorRotation = Quaternion.Inverse(leftControllerAnchor.rotation) * animator.GetBoneTransform(HumanBodyBones.LeftHand).rotation;
                    leftHandToAnchorPosition = leftControllerAnchor.InverseTransformPoint(animator.GetBoneTransform(HumanBodyBones.LeftHand).position);
                }
                else
                {
                    Debug.Log("[ComputeHandsOrientation] has no left controller anchor");
                    Vector3 leftHandPosition = animator.GetBoneTransform(HumanBodyBones.LeftHand).position;
                    // Finger lookups fall back from distal to intermediate to proximal, and
                    // finally to the hand position itself when the rig has no such fingers.
                    var leftMiddleFinger = animator.GetBoneTransform(HumanBodyBones.LeftMiddleDistal);
                    if(leftMiddleFinger == null)
                    {
                        leftMiddleFinger = animator.GetBoneTransform(HumanBodyBones.LeftMiddleIntermediate);
                    }
                    if (leftMiddleFinger == null)
                    {
                        leftMiddleFinger = animator.GetBoneTransform(HumanBodyBones.LeftMiddleProximal);
                    }
                    Vector3 leftMiddleFingerPosition = leftMiddleFinger == null ? leftHandPosition : leftMiddleFinger.position;

                    var leftThumb = animator.GetBoneTransform(HumanBodyBones.LeftThumbDistal);
                    if(leftThumb == null)
                    {
                        leftThumb = animator.GetBoneTransform(HumanBodyBones.LeftThumbIntermediate);
                    }
                    if(leftThumb == null)
                    {
                        leftThumb = animator.GetBoneTransform(HumanBodyBones.LeftThumbProximal);
                    }
                    Vector3 leftThumbPosition = leftThumb == null ? leftHandPosition : leftThumb.position;
                    
                    // The hand-local forward points toward the middle finger and up toward the
                    // thumb. When the fallback landed on the hand position itself the difference
                    // is zero, and Normalize leaves a zero vector.
                    Vector3 leftForward = animator.GetBoneTransform(HumanBodyBones.LeftHand).InverseTransformDirection(leftMiddleFingerPosition - leftHandPosition);
                    leftForward.Normalize();
                    Vector3 leftUp = animator.GetBoneTransform(HumanBodyBones.LeftHand).InverseTransformDirection(leftThumbPosition - leftHandPosition);
                    leftUp.Normalize();

                    var newLeftForward = new Vector3(-0.9910f, -0.0153f, 0.1332f);
                    var newLeftUp = new Vector3(-0.6723f, 0.6383f, 0.3749f);
                    // The rotation that carries the measured hand frame onto a fixed reference
                    // frame, so hands with differently oriented bones end up with a common offset.
                    var newLeftRot = Quaternion.LookRotation(newLeftForward, newLeftUp) * Quaternion.Inverse(Quaternion.LookRotation(leftForward, leftUp));
                    Vector3 eulerOffset = Vector3.zero;
                    Vector3 offset = Vector3.zero;
                    if (avatar.Type == AvatarType.CartoonFullBodyVrm)
                    {
                        // The finger reach is divided by the avatar's scale before comparing with
                        // 0.14: a 0.18 reach at scale 1.2 gives 0.15, which takes the first
                        // branch.
                        float fingerDistance = Vector3.Distance(leftHandPosition, leftMiddleFingerPosition) / avatarController.transform.localScale.y;
                        Debug.Log("[LanneVoData::ComputeHandsOrientation] L hand to middle finger: " + fingerDistance);
                        if (fingerDistance > 0.14f)
                        {
                            eulerOffset = new Vector3(0, 80, 18);
                            offset = new Vector3(-0.035f, 0.03f, -0.2f);
                        }
                        else
                        {
                            eulerOffset = new Vector3(0, 80, 21);
                            offset = new Vector3(-0.022f, 0.03f, -0.2f);
                        }
                    } else
                    {
                        eulerOffset = new Vector3(0, 80, 21);
                        offset = new Vector3(-0.035f, 0.018f, -0.2f);
                    }

                    leftHandToAnchorRotation = Quaternion.Euler(eulerOffset) * newLeftRot;
                    leftHandToAnchorPosition = offset;
                }

                if (this.rightControllerAnchor != null)
                {
                    Debug.Log("[LanneVoData::ComputeHandsOrientation] has right controller anchor");
                    rightHandToAnchorRotation = Quaternion.Inverse(rightControllerAnchor.rotation) * animator.GetBoneTransform(HumanBodyBones.RightHand).rotation;
                    rightHandToAnchorPosition = rightControllerAnchor.InverseTransformPoint(animator.GetBoneTransform(HumanBodyBones.RightHand).position);
                }
                else
                {
                    Debug.Log("[LanneVoData::ComputeHandsOrientation] has no right controller anchor");
                    Vector3 rightHandPosition = animator.GetBoneTransform(HumanBodyBones.RightHand).position;

                    var rightMiddleFinger = animator.GetBoneTransform(HumanBodyBones.RightMiddleDistal);
                    if (rightMiddleFinger == null)
                    {
                        rightMiddleFinger = animator.GetBoneTransform(HumanBodyBones.RightMiddleIntermediate);
                    }
                    if (rightMiddleFinger == null)
                    {
                        rightMiddleFinger = animator.GetBoneTransform(HumanBodyBones.RightMiddleProximal);
                    }
                    Vector3 rightMiddleFingerPosition = rightMiddleFinger == null ? rightHandPosition : rightMiddleFinger.position;

                    var rightThumb = animator.GetBoneTransform(HumanBodyBones.RightThumbDistal);
                    if (rightThumb == null)
                    {
                        rightThumb = animator.GetBoneTransform(HumanBodyBones.RightThumbIntermediate);
                    }
                    if (rightThumb == null)
                    {
                        rightThumb = animator.GetBoneTransform(HumanBodyBones.RightThumbProximal);
                    }
                    Vector3 rightThumbPosition = rightThumb == null ? rightHandPosition : rightThumb.position;

                    Vector3 rightForward = animator.GetBoneTransform(HumanBodyBones.RightHand).InverseTransformDirection(rightMiddleFingerPosition - rightHandPosition);
                    rightForward.Normalize();
                    Vector3 rightUp = animator.GetBoneTransform(HumanBodyBones.RightHand).InverseTransformDirection(rightThumbPosition - rightHandPosition);
                    rightUp.Normalize();

                    var newRightForward = new Vector3(-0.9966f, -0.0235f, -0.0788f);
                    var newRightUp = new Vector3(-0.6957f, 0.6254f, -0.3533f);
                    var newRightRot = Quaternion.LookRotation(newRightForward, newRightUp) * Quaternion.Inverse(Quaternion.LookRotation(rightForward, rightUp));

                    Vector3 eulerOffset = Vector3.zero;
                    Vector3 offset = Vector3.zero;
                    if (avatar.Type == AvatarType.CartoonFullBodyVrm)
                    {
                        float fingerDistance = Vector3.Distance(rightHandPosition, rightMiddleFingerPosition) / avatarController.transform.localScale.y;
                        Debug.Log("[LanneVoData::ComputeHandsOrientation] R hand to middle finger: " + fingerDistance);
                        if (fingerDistance > 0.14f)
                        {
                            eulerOffset = new Vector3(0, 100, 18);
                            offset = new Vector3(0.035f, 0.03f, -0.2f);
                        }
                        else
                        {
                            eulerOffset = new Vector3(0, 100, 21);
                            offset = new Vector3(0.022f, 0.03f, -0.2f);
                        }
                    } else
                    {
                        eulerOffset = new Vector3(0, 100, 21);
                        offset = new Vector3(0.035f, 0.018f, -0.2f);
                    }
                    rightHandToAnchorRotation = Quaternion.Euler(eulerOffset) * newRightRot;
                    rightHandToAnchorPosition = offset;
                }
            }

            public void DrawEyeCenter()
            {
                if (head != null)
                {
                    Gizmos.DrawSphere(head.TransformPoint(eyeCenterOffset), indicatorSize);
                }
            }

            /// <summary>
            /// Mirrors across the X = 0 plane by flipping only x, so (0.2, 1, 0.3) becomes (-0.2,
            /// 1, 0.3).
            /// </summary>
            private Vector3 ReflectPosition(Vector3 position)
            {
                return new Vector3(-position.x, position.y, position.z);
            }
            
            /// <summary>
            /// Negating y and z mirrors a rotation across the X = 0 plane: 90 degrees about Y,
            /// stored as (0, 0.707, 0, 0.707), becomes (0, -0.707, 0, 0.707), which is -90 degrees.
            /// </summary>
            private Quaternion ReflectRotation(Quaternion rotation)
            {
                return new Quaternion(rotation.x, -rotation.y, -rotation.z, rotation.w);
            }
        }


        /// <summary>
        /// Initialize drives the transitions; Update does nothing until Initialized, and
        /// EstimateElbows accepts writes only in NotInitialized.
        /// </summary>
        private enum InitializationState
        {
            NotInitialized,
            Initializing,
            Initialized
        }
        #endregion
    }
}

/*
 * Sets up the device layer for the running platform. Awake maps the runtime platform to a
 * VRPlatform and adds one rig builder, one HMD manager, one input manager and two controller
 * managers. Start then takes the head, eye and controller objects from the builder and hands them
 * to those managers. The managers exist from Awake on, but the rig objects are usable only once
 * CameraRigBuiltEvent has been raised. Non-VR mode starts from the reported headset and can be
 * changed later through SetNonVRMode.
 */
using UnityEngine;
using VRMeeting;

namespace CommonComponent
{
    /// <summary>
    /// The VR device layer: picks the platform's camera rig builder, HMD, controller and input managers, builds
    /// the camera rig and raises CameraRigBuiltEvent. Without a headset (desktop, phone) the platform's
    /// non-VR managers are used and the app runs in non-VR mode.
    /// </summary>
    public class VRSystem : MonoBehaviour
    {
        public enum VRPlatform
        {
            PC,
            MacOS,
            IOS,
            Android,
            SteamVR,
            WaveVR,
            OculusVRMobile,
        }

        public static readonly string LeftControllerManagerObjectName = "LeftControllerManager";
        public static readonly string RightControllerManagerObjectName = "RightControllerManager";

        /// <summary>The environment variable naming the headset attached to a PC (a VRHeadSetDevice name).</summary>
        private const string HeadsetVariable = "VRMEETING_HEADSET";

        private static VRSystem _instance;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. A read before Awake searches the scene once and
        /// caches the result, which is null when no VRSystem exists.
        /// </summary>
        public static VRSystem instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRSystem>();
                }
                return _instance;
            }
        }

        private VRPlatform currentPlatform;
        private ICameraRigBuilder cameraRigBuilder;
        private IHMDManager hmdManager;
        private IControllerManager leftControllerManager;
        private IControllerManager rightControllerManager;
        private IInputManager inputManager;
        private bool isNonVRMode;
        private bool isCameraRigBuilt;

        public VRPlatform CurrentPlatform
        {
            get { return currentPlatform; }
        }

        public IHMDManager HmdManager
        {
            get { return hmdManager; }
        }

        public IControllerManager LeftControllerManager
        {
            get { return leftControllerManager; }
        }

        public IControllerManager RightControllerManager
        {
            get { return rightControllerManager; }
        }

        public IInputManager Input
        {
            get { return inputManager; }
        }

        public GameObject CameraRigRoot
        {
            get { return cameraRigBuilder != null ? cameraRigBuilder.CameraRigObj : null; }
        }

        /// <summary>
        /// The first read adds a VRHeightAdjuster to the builder's height adjuster object when none
        /// is there, so later reads return that same component. It is null when there is no builder
        /// or no such object.
        /// </summary>
        public VRHeightAdjuster HeightAdjuster
        {
            get
            {
                GameObject adjusterObj = cameraRigBuilder != null ? cameraRigBuilder.HeightAdjusterObj : null;
                if (adjusterObj == null)
                {
                    return null;
                }
                VRHeightAdjuster adjuster = adjusterObj.GetComponent<VRHeightAdjuster>();
                return adjuster != null ? adjuster : adjusterObj.AddComponent<VRHeightAdjuster>();
            }
        }

        public VRHeadSetDevice CurrentHeadSetDevice
        {
            get { return hmdManager != null ? hmdManager.HeadsetDeviceType() : VRHeadSetDevice.NotDefined; }
        }

        /// <summary>True when a headset drives the app (not a desktop or phone screen).</summary>
        public bool HasVRDevice
        {
            // Gives false both for NotDefined and for any device that
            // NoneVRPlayerUtils.IsNoneVRDevice accepts.
            get { return !NoneVRPlayerUtils.IsNoneVRDevice(CurrentHeadSetDevice) && CurrentHeadSetDevice != VRHeadSetDevice.NotDefined; }
        }

        public bool IsNonVRMode
        {
            get { return isNonVRMode; }
        }

        public void SetNonVRMode(bool nonVRMode)
        {
            Debug.Log("[VRSystem] Non-VR mode: " + nonVRMode);
            isNonVRMode = nonVRMode;
        }

        public bool IsDeviceReady()
        {
            // True only after BuildCameraRig has found a head object and the input manager and
            // both controller managers report ready. A failed rig build keeps it false.
            return isCameraRigBuilt && hmdManager != null && inputManager != null && inputManager.AreControllersReady()
                && leftControllerManager.IsReady() && rightControllerManager.IsReady();
        }

        private void Awake()
        {
            // Assigned here rather than left to the lazy getter, so this component is the
            // registered one even when another VRSystem exists.
            _instance = this;
            currentPlatform = PlatformOf(Application.platform);
            CreatePlatformManagers();
        }

        private void Start()
        {
            BuildCameraRig();
        }

        private void OnDestroy()
        {
            // Clears the static only when this is the registered instance, so destroying a second
            // VRSystem leaves the first one reachable.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Only iPhone, Android and the macOS player or editor are told apart. Every other runtime,
        /// such as Windows or Linux, counts as PC, so SteamVR, WaveVR and OculusVRMobile are never
        /// produced here.
        /// </summary>
        private static VRPlatform PlatformOf(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return VRPlatform.IOS;
                case RuntimePlatform.Android:
                    return VRPlatform.Android;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return VRPlatform.MacOS;
                default:
                    return VRPlatform.PC;
            }
        }

        private void CreatePlatformManagers()
        {
            // Both controller objects become children of this object without keeping their world
            // position, so they follow it and are destroyed with it.
            GameObject leftObj = new GameObject(LeftControllerManagerObjectName);
            GameObject rightObj = new GameObject(RightControllerManagerObjectName);
            leftObj.transform.SetParent(transform, false);
            rightObj.transform.SetParent(transform, false);

            switch (currentPlatform)
            {
                case VRPlatform.IOS:
                    cameraRigBuilder = gameObject.AddComponent<IOSCameraRigBuilder>();
                    hmdManager = gameObject.AddComponent<IOSHmdManager>();
                    leftControllerManager = leftObj.AddComponent<IOSControllerManager>();
                    rightControllerManager = rightObj.AddComponent<IOSControllerManager>();
                    inputManager = gameObject.AddComponent<IOSInputManager>();
                    break;
                case VRPlatform.Android:
                    // A phone: the mobile camera rig and screen, and the phone's input.
                    cameraRigBuilder = gameObject.AddComponent<IOSCameraRigBuilder>();
                    hmdManager = gameObject.AddComponent<IOSHmdManager>();
                    // Android reuses the iOS rig builder and HMD manager, so the device is set to
                    // PureAndroid explicitly; the VAD thresholds key on this value.
                    hmdManager.headsetDevice = VRHeadSetDevice.PureAndroid;
                    leftControllerManager = leftObj.AddComponent<AndroidControllerManager>();
                    rightControllerManager = rightObj.AddComponent<AndroidControllerManager>();
                    inputManager = gameObject.AddComponent<AndroidInputManager>();
                    break;
                case VRPlatform.MacOS:
                    cameraRigBuilder = gameObject.AddComponent<MacOSCameraRigBuilder>();
                    hmdManager = gameObject.AddComponent<MacOSHmdManager>();
                    leftControllerManager = leftObj.AddComponent<MacOSControllerManager>();
                    rightControllerManager = rightObj.AddComponent<MacOSControllerManager>();
                    inputManager = gameObject.AddComponent<MacOSInputManager>();
                    break;
                default:
                    // A PC: the PC camera rig, driven by mouse and keyboard like the macOS desktop; the headset the
                    // device layer reports (VRMEETING_HEADSET), or none (a plain PC screen).
                    cameraRigBuilder = gameObject.AddComponent<PCCameraRigBuilder>();
                    hmdManager = gameObject.AddComponent<MacOSHmdManager>();
                    hmdManager.headsetDevice = AttachedHeadset();
                    leftControllerManager = leftObj.AddComponent<MacOSControllerManager>();
                    rightControllerManager = rightObj.AddComponent<MacOSControllerManager>();
                    inputManager = gameObject.AddComponent<MacOSInputManager>();
                    break;
            }
            // Only the right hand is flagged as dominant; the left keeps the controller manager's
            // own default.
            rightControllerManager.isDominantHand = true;
            // Init has to follow the switch, because it takes the two controller managers that
            // each branch has just created.
            inputManager.Init(leftControllerManager, rightControllerManager);
            // Computed after headsetDevice has been assigned in the Android and PC branches, so it
            // reflects those values.
            isNonVRMode = NoneVRPlayerUtils.IsNoneVRDevice(CurrentHeadSetDevice);
            Debug.LogFormat("[VRSystem] Platform: {0}, headset: {1}, non-VR mode: {2}", currentPlatform, CurrentHeadSetDevice, isNonVRMode);
        }

        private static VRHeadSetDevice AttachedHeadset()
        {
            VRHeadSetDevice headset;
            string attached = System.Environment.GetEnvironmentVariable(HeadsetVariable);
            // Parsing ignores case, so "vivepro" and "VivePro" both give VivePro, and an unset,
            // empty or unknown name falls back to PurePc. Enum.TryParse also accepts a numeric
            // string, so "3" gives VivePro2.
            if (!string.IsNullOrEmpty(attached) && System.Enum.TryParse(attached, true, out headset))
            {
                return headset;
            }
            return VRHeadSetDevice.PurePc;
        }

        private void BuildCameraRig()
        {
            GameObject head, left, right;
            GameObject[] eyes;
            // The builder fills all four outputs, but only head is checked, so null controller
            // objects are passed on as they are.
            cameraRigBuilder.FindVRObjects(out head, out eyes, out left, out right);
            // Without a head the method returns before isCameraRigBuilt is set and before the
            // event, so IsDeviceReady stays false and CameraRigBuiltEvent is never raised.
            if (head == null)
            {
                Debug.LogError("[VRSystem] The camera rig could not be built.");
                return;
            }
            hmdManager.SetCameraObjs(head, eyes);
            leftControllerManager.SetControllerObj(left);
            rightControllerManager.SetControllerObj(right);
            isCameraRigBuilt = true;
            Debug.Log("[VRSystem] Camera rig built: " + CameraRigRoot.name);
            // Raised last, after the managers hold their objects, so listeners can already use
            // HmdManager and the controller managers.
            EventBus.TriggerEvent(new CameraRigBuiltEvent());
        }
    }
}

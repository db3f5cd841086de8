/*
 * Base for the headset. It holds the head camera and eye camera objects that the platform code
 * passes in through SetCameraObjs. Subclasses handle wear detection, the front camera and the
 * device type, and update their device index every frame. CameraEyeObj gives callers a usable
 * camera even when no eyes were set.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The head mounted display on the current platform: the head camera object, the eye cameras and the
    /// device type. VRSystem creates it once the camera rig is built.
    /// </summary>
    public abstract class IHMDManager : MonoBehaviour
    {
        [SerializeField]
        protected GameObject cameraHeadObj;

        protected GameObject[] cameraEyeObjs;

        /// <summary>
        /// Starts invalid; nothing in this class changes it.
        /// </summary>
        protected internal VRHeadSetDevice headsetDevice = VRHeadSetDevice.invalid;

        public GameObject CameraHeadObj
        {
            get { return cameraHeadObj; }
        }

        public GameObject[] CameraEyeObjs
        {
            get { return cameraEyeObjs; }
        }

        public GameObject CameraEyeObj
        {
            // Falls back to the head when the eye array is null or empty; it is null only if the
            // head is null as well.
            get { return (cameraEyeObjs != null && cameraEyeObjs.Length > 0) ? cameraEyeObjs[0] : cameraHeadObj; }
        }

        public bool IsDesktopMenuDeactive
        {
            set { }
        }

        public abstract bool IsWearingHeadset();

        public abstract void EnableFrontCamera();

        public abstract void DisableFrontCamera();

        public abstract void FadeoutFrontCameraRenderer(CallbackDefs.VoidDelegate inCb = null);

        public abstract Texture GetFrontCamRenderTexture();

        public abstract VRHeadSetDevice HeadsetDeviceType();

        protected abstract void UpdateHmdData(GameObject cameraHeadObj);

        protected abstract void UpdateHmdIndex();

        internal void SetCameraObjs(GameObject head, GameObject[] eyes)
        {
            cameraHeadObj = head;
            cameraEyeObjs = eyes;
            // The objects are stored first, so UpdateHmdData can already read them through the
            // properties.
            UpdateHmdData(head);
        }

        protected virtual void Update()
        {
            // A subclass that overrides Update must call the base to keep the index updated.
            UpdateHmdIndex();
        }
    }
}

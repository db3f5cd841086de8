/*
 * A plain C# class owned by one ScreenCaptureTool. It builds its camera GameObject on the first
 * Enable and keeps it through Disable, which only deactivates it. Size, field of view and mode sit
 * in fields, so calls made while the camera is absent or off still take effect on the next Enable.
 * Destroy removes the camera object and drops the texture reference, after which IsEnable is
 * false.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.ScreenCapture;

namespace VRMeeting.ScreenCapture
{
    /// <summary>
    /// The snapshot camera of the camera tool: a camera under the tool rendering into a texture of the capture size
    /// (the screenshot resolution setting), looking ahead (normal mode) or back at the user (selfie mode), with a field
    /// of view kept within the tool's range. A capture hands a copy of the picture to the note device (ScreenCaptureEvent).
    /// </summary>
    public class ScreenCaptureService
    {
        public const float DefaultFov = 60f;
        public const float MinFov = 20f;
        public const float MaxFov = 100f;
        public const int DefaultWidth = 1920;
        public const int DefaultHeight = 1080;

        private GameObject cameraObj;
        private Camera captureCamera;
        private RenderTexture cameraRenderTexture;
        private int textureWidth = DefaultWidth;
        private int textureHeight = DefaultHeight;
        private float fov = DefaultFov;
        private ScreenCaptureMode mode = ScreenCaptureMode.NormalMode;
        /// <summary>
        /// Base orientation given by the view; selfie mode is applied on top of it rather than
        /// stored in it.
        /// </summary>
        private Quaternion localRotation = Quaternion.identity;

        public bool IsEnable
        {
            // False before the first Enable, after Disable and after Destroy.
            get { return null != cameraObj && cameraObj.activeSelf; }
        }

        public RenderTexture CameraRenderTexture
        {
            get { return cameraRenderTexture; }
        }

        public void Enable(Transform parent, Vector3 localPosition, Quaternion localRotation, ScreenCaptureMode mode)
        {
            if (null == cameraObj)
            {
                cameraObj = new GameObject("ScreenCaptureCamera");
                captureCamera = cameraObj.AddComponent<Camera>();
            }
            cameraObj.transform.SetParent(parent, false);
            cameraObj.transform.localPosition = localPosition;
            this.localRotation = localRotation;
            // The texture is rebuilt only when it is missing or its size differs from the stored
            // size. Changing from 1920x1080 to 3840x2160 therefore takes effect at the next
            // Enable, not while the camera is already on.
            if (null == cameraRenderTexture || cameraRenderTexture.width != textureWidth || cameraRenderTexture.height != textureHeight)
            {
                cameraRenderTexture = new RenderTexture(textureWidth, textureHeight, 24);
            }
            captureCamera.targetTexture = cameraRenderTexture;
            captureCamera.fieldOfView = fov;
            // Sets the rotation from the stored base on every Enable, so a mode change made while
            // the camera was off is applied here.
            ChangeCameraDirection(mode);
            cameraObj.SetActive(true);
        }

        public void Disable()
        {
            if (null != cameraObj)
            {
                cameraObj.SetActive(false);
            }
        }

        /// <summary>The size of the pictures (taken by the camera from the next Enable).</summary>
        public void SetCaptureTextureSize(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }

        public void ChangeCameraFov(float degree)
        {
            // The value is clamped before it is stored, so a request of 150 becomes 100 and a
            // request of 10 becomes 20. It is kept even without a camera, and Enable applies it
            // later.
            fov = Mathf.Clamp(degree, MinFov, MaxFov);
            if (null != captureCamera)
            {
                captureCamera.fieldOfView = fov;
            }
        }

        public float GetCameraFov()
        {
            return fov;
        }

        /// <summary>Selfie mode turns the camera round to face the user.</summary>
        public void ChangeCameraDirection(ScreenCaptureMode captureMode)
        {
            mode = captureMode;
            if (null != cameraObj)
            {
                // Multiplying on the right turns the camera about its own up axis after the base
                // rotation. With an identity base, selfie mode makes the camera look along local
                // -Z.
                cameraObj.transform.localRotation = (ScreenCaptureMode.SelfieMode == captureMode)
                    ? localRotation * Quaternion.Euler(0f, 180f, 0f)
                    : localRotation;
            }
        }

        public void Capture()
        {
            if (!IsEnable)
            {
                return;
            }
            // The live texture keeps being rendered into, so the picture is copied into a new
            // texture of the same size. The event carries that copy, and the service keeps no
            // reference to it.
            RenderTexture picture = new RenderTexture(cameraRenderTexture.width, cameraRenderTexture.height, 24);
            Graphics.Blit(cameraRenderTexture, picture);
            EventBus.TriggerEvent(new ScreenCaptureEvent(picture, mode));
        }

        public void Destroy()
        {
            if (null != cameraObj)
            {
                // The references are cleared so that IsEnable reads false and a later Enable
                // builds a new camera.
                Object.Destroy(cameraObj);
                cameraObj = null;
                captureCamera = null;
            }
            cameraRenderTexture = null;
        }
    }
}

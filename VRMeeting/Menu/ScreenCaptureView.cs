/*
 * Holds where the hand tool's snapshot camera is placed and drives the screen that shows its
 * picture. Callers read the parent transform, local position and rotation to seat the camera. They
 * hand the camera's render texture to DisplayRenderTexture and show or hide the screen with the
 * open and close methods. Every member works with an unassigned screen or parent.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The camera tool in the hand: where its snapshot camera sits and the screen showing what the camera sees.
    /// </summary>
    public class ScreenCaptureView : MenuView
    {
        [SerializeField]
        private GameObject cameraParent = null;
        [SerializeField]
        private Vector3 cameraLocalPosition = new Vector3(0f, 0.02f, 0.03f);
        [SerializeField]
        private Vector3 cameraLocalEulerAngles = Vector3.zero;
        [SerializeField]
        private GameObject captureScreen = null;

        /// <summary>
        /// Falls back to this view's own transform when no parent is assigned, so the camera is
        /// always seated somewhere.
        /// </summary>
        public Transform CameraParentTransform { get { return null != cameraParent ? cameraParent.transform : transform; } }
        public Vector3 CameraLocalPosition { get { return cameraLocalPosition; } }
        public Quaternion CameraLocalQuaternion { get { return Quaternion.Euler(cameraLocalEulerAngles); } }

        public RenderTexture DisplayRenderTexture
        {
            set
            {
                // Renderer.material gives this renderer its own material instance; with no screen
                // or no Renderer the texture is dropped without error.
                Renderer screen = null != captureScreen ? captureScreen.GetComponent<Renderer>() : null;
                if (null != screen)
                {
                    screen.material.mainTexture = value;
                }
            }
        }

        public void OpenCaptureScreen()
        {
            if (null != captureScreen)
            {
                captureScreen.SetActive(true);
            }
        }

        // The screen closes at once; with the animation it would fold first.
        public void CloseCaptureScreen(bool isEnableCloseAnim)
        {
            if (null != captureScreen)
            {
                captureScreen.SetActive(false);
            }
        }
    }
}

/*
 * Drives a screen capture display: callers give it a render texture, read the camera's parent
 * transform and local pose, and switch the display material's _FlipX float. OpenCaptureScreen
 * shows the display and enable meshes. CloseCaptureScreen hides the display, then hides the enable
 * mesh either at once or after sliding it in a fixed-step coroutine. The enableView flag is shared
 * by these calls and the coroutine, so reopening during the slide ends it early. Disabling the
 * component stops the slide and clears the material's texture.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace VRMeeting.ScreenCapture
{
    public class ScreenCaptureToolView : MonoBehaviour
    {
        #region PUBLIC
        /// <summary>
        /// Write-only, it assigns straight into displayMaterial.mainTexture, which OnDisable clears
        /// again.
        /// </summary>
        public RenderTexture DisplayRenderTexture { set { displayMaterial.mainTexture = value; } }
        public Transform CameraParentTransform { get { return cameraParent.transform; } }
        public Vector3 CameraLocalPosition { get { return cameraLocalPosition; } }
        public Quaternion CameraLocalQuaternion { get { return cameraLocalQuaternion; } }
        #endregion

        #region PRIVATE
        [SerializeField] private GameObject meshForPc;
        [SerializeField] private GameObject meshForMobile;
        [SerializeField] private Material displayMaterial;
        [SerializeField] private GameObject cameraParent;
        [SerializeField] private Vector3 cameraLocalPosition;
        [SerializeField] private Quaternion cameraLocalQuaternion;
        [SerializeField] private GameObject capEnableMesh;
        [SerializeField] private GameObject displayMesh;
        [SerializeField] private TextMeshPro resolutionText;
        [SerializeField] private Vector3 closeForShiftSpeed = new Vector3(0, -0.01f, 0);
        [SerializeField] private float closeForShiftDuration = 0.5f;

        private bool enableView;
        private Coroutine disableCoroutine;
        #endregion

        #region MONO
        /// <summary>
        /// Only the PC mesh is kept; the mobile mesh is deactivated and then destroyed.
        /// </summary>
        private void Awake()
        {
            meshForPc.SetActive(true);
            meshForMobile.SetActive(false);
            Destroy(meshForMobile);
        }

        public void SetResolutionText(string resolutionString)
        {
            if (resolutionText.text != resolutionString)
                resolutionText.text = resolutionString;
        }

        #endregion

        #region SELF METHODS
        public void SetSelfieModeScreen()
        {
            displayMaterial.SetFloat("_FlipX", 1);
        }

        public void SetNormalModeScreen()
        {
            displayMaterial.SetFloat("_FlipX", 0);
        }

        /// <summary>
        /// Resets the enable mesh to its rest position, since an earlier close slide may have left
        /// it shifted.
        /// </summary>
        public void OpenCaptureScreen()
        {
            enableView = true;
            capEnableMesh.transform.localPosition = Vector3.zero;
            capEnableMesh.SetActive(true);
            displayMesh.SetActive(true);
        }

        public void CloseCaptureScreen(bool isEnableCloseAnim)
        {
            enableView = false;
            displayMesh.SetActive(false);
            // Stops any slide still running so two coroutines never move the mesh at once.
            if (disableCoroutine != null)
            {
                StopCoroutine(disableCoroutine);
                disableCoroutine = null;
            }

            // While the component is disabled, the enable mesh is hidden at once whatever
            // isEnableCloseAnim says.
            if (enabled)
            {
                if (isEnableCloseAnim)
                {
                    disableCoroutine = StartCoroutine(DisableAnimationCorutine());
                }
                else
                {
                    capEnableMesh.SetActive(false);
                }
            }
            else
            {
                capEnableMesh.SetActive(false);
            }

        }

        private void OnDisable()
        {
            if (disableCoroutine != null)
                StopCoroutine(disableCoroutine);
            if (displayMaterial != null && displayMaterial.mainTexture != null)
                displayMaterial.mainTexture = null;
        }

        /// <summary>
        /// Moves the mesh by closeForShiftSpeed once per fixed step until closeForShiftDuration
        /// runs out; with the defaults and a 0.02 s step that is 25 steps, 0.25 units down. It
        /// leaves early, with the mesh still visible, if OpenCaptureScreen set enableView again.
        /// </summary>
        private IEnumerator DisableAnimationCorutine()
        {
            var time = closeForShiftDuration;
            WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();
            while (time > 0f)
            {
                capEnableMesh.transform.localPosition += closeForShiftSpeed;
                time -= Time.fixedDeltaTime;
                yield return waitForFixedUpdate;
                if (enableView == true)
                    yield break;
            }

            if (enableView)
                yield return null;

            // Hides the mesh and puts it back at the origin for the next open.
            capEnableMesh.SetActive(false);
            capEnableMesh.transform.localPosition = Vector3.zero;
        }
        #endregion
    }
}

/*
 * Applies the option bar's state to its objects: the button for the current capture mode, the zoom
 * and resolution labels, the preview's visibility, and the preview camera's direction and field of
 * view. Every setter skips a reference left unassigned, so a partly built bar shows what it can
 * without errors.
 */
using SmartLocalization;
using UnityEngine;
using VRMeeting.ScreenCapture;

namespace VRMeeting.Menu.ScreenCapture
{
    /// <summary>
    /// The camera option bar: the capture mode button (normal / selfie), the zoom (field of view) text, the
    /// resolution text and the preview camera showing what the camera would take.
    /// </summary>
    public class ScreenCaptureOptionMenuView : MenuView
    {
        [SerializeField] private TMPro.TextMeshProUGUI fovDegreeText;
        [SerializeField] private TMPro.TextMeshProUGUI resolutionText;
        [SerializeField] private TMPro.TextMeshProUGUI titleText;
        [SerializeField] private GameObject normalModeBtnGo;
        [SerializeField] private GameObject selfieModeBtnGo;
        [SerializeField] private GameObject imagePreviewGo;
        [SerializeField] private Camera previewCamera;

        public void ChangeLanguage()
        {
            if (titleText != null)
            {
                titleText.text = LanguageManager.Instance.GetTextValue("STRING_ScreenCapture_Option_Title");
            }
        }

        public void ChangeCaptureModeButton(ScreenCaptureMode mode)
        {
            if (normalModeBtnGo != null)
            {
                // Exactly one of the two buttons is active for the two known modes; any other mode
                // hides both.
                normalModeBtnGo.SetActive(mode == ScreenCaptureMode.NormalMode);
            }
            if (selfieModeBtnGo != null)
            {
                selfieModeBtnGo.SetActive(mode == ScreenCaptureMode.SelfieMode);
            }
        }

        public void SetPreviewCameraMode(ScreenCaptureMode mode)
        {
            // Replaces the whole local rotation, so any tilt given to the camera in the editor is
            // reset.
            if (previewCamera != null)
            {
                // a selfie looks back at the user
                previewCamera.transform.localRotation = Quaternion.Euler(0f, mode == ScreenCaptureMode.SelfieMode ? 180f : 0f, 0f);
            }
        }

        public void SetFovDegreeText(string text)
        {
            if (fovDegreeText != null)
            {
                fovDegreeText.text = text;
            }
        }

        public void SetPreviewCameraFov(float fov)
        {
            if (previewCamera != null)
            {
                // Unity's field of view is the vertical angle in degrees, so a smaller value gives
                // a tighter, more zoomed-in preview.
                previewCamera.fieldOfView = fov;
            }
        }

        public void SetResolutionText(string text)
        {
            if (resolutionText != null)
            {
                resolutionText.text = text;
            }
        }

        public void SetImagePreviewVisible(bool visible)
        {
            if (imagePreviewGo != null)
            {
                // The controller toggles this every frame, depending on whether the user points at
                // the bar.
                imagePreviewGo.SetActive(visible);
            }
        }
    }
}

/*
 * Formats diagnostic values into labelled strings and writes them onto TextMeshPro labels. Every
 * setter goes through SetText, which skips any label left unassigned, so a prefab may wire only
 * some of them. Most values come from the caller as ready-made strings or raw numbers. The target
 * frame rate, screen size and anti-aliasing are read straight from Unity when their update method
 * runs. Nothing refreshes on its own, so each label keeps its last text until its setter is called
 * again.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The 2D viewer's debug panel (opened by a long press): frame rate, screen, cameras, temperature, the voice
    /// and phone audio switches, microphones and the view's rotate sensitivity.
    /// </summary>
    public class CommonDebugInfo2DView : MenuView
    {
        /// <summary>
        /// Objects switched on or off together by SetRootsVisible. Empty slots in the array are
        /// skipped, so a null entry never stops the rest from being toggled.
        /// </summary>
        [SerializeField]
        private GameObject[] roots = new GameObject[0];
        [SerializeField]
        private TextMeshProUGUI fpsText;
        [SerializeField]
        private TextMeshProUGUI targetFrameRateText;
        [SerializeField]
        private TextMeshProUGUI screenResolutionText;
        [SerializeField]
        private TextMeshProUGUI antiAliasText;
        [SerializeField]
        private TextMeshProUGUI cameraCountText;
        [SerializeField]
        private TextMeshProUGUI temperatureText;
        [SerializeField]
        private TextMeshProUGUI aecText;
        [SerializeField]
        private TextMeshProUGUI agcText;
        [SerializeField]
        private TextMeshProUGUI noiseSuppressionText;
        [SerializeField]
        private TextMeshProUGUI voiceDetectThresholdText;
        [SerializeField]
        private TextMeshProUGUI micListText;
        [SerializeField]
        private TextMeshProUGUI androidAudioModeText;
        [SerializeField]
        private TextMeshProUGUI androidSpeakerModeText;
        [SerializeField]
        private TextMeshProUGUI androidHeadsetModeText;
        [SerializeField]
        private TextMeshProUGUI androidHeadsetHasMicText;
        [SerializeField]
        private TextMeshProUGUI sound2DButtonText;
        [SerializeField]
        private TextMeshProUGUI audio3DButtonText;
        [SerializeField]
        private TextMeshProUGUI rotateSensitivityXText;
        [SerializeField]
        private TextMeshProUGUI rotateSensitivityYText;

        /// <summary>
        /// Applies the same active state to every assigned root. An empty array does nothing.
        /// </summary>
        public void SetRootsVisible(bool value)
        {
            foreach (GameObject root in roots)
            {
                if (root != null)
                {
                    root.SetActive(value);
                }
            }
        }

        public void SetFpsInfo(int fps)
        {
            // The number is shown as given with no rounding or smoothing, so the caller decides
            // how fps is measured.
            SetText(fpsText, "FPS: " + fps);
        }

        public void UpdateTargetFrameRateText()
        {
            // Shows Unity's current setting as it is. A value of -1 is printed as "-1" and is not
            // translated into a name.
            SetText(targetFrameRateText, "Target frame rate: " + Application.targetFrameRate);
        }

        public void UpdateScreenResolutionText()
        {
            SetText(screenResolutionText, "Screen: " + Screen.width + "x" + Screen.height);
        }

        /// <summary>The anti-aliasing of the main camera's render texture (1 when it draws to the screen).</summary>
        public void UpdateAntiAliasText()
        {
            Camera viewCamera = Camera.main;
            // Falls back to 1 when there is no main camera or when it draws straight to the
            // screen. For example, a target texture with 4 samples shows "Anti-alias: 4".
            int antiAliasing = viewCamera != null && viewCamera.targetTexture != null ? viewCamera.targetTexture.antiAliasing : 1;
            SetText(antiAliasText, "Anti-alias: " + antiAliasing);
        }

        public void UpdateCameraCountText(string value)
        {
            SetText(cameraCountText, "Cameras: " + value);
        }

        public void UpdateTemperatureText(string value)
        {
            SetText(temperatureText, "Temperature: " + value);
        }

        public void UpdateAECText(string value)
        {
            SetText(aecText, "AEC: " + value);
        }

        public void UpdateAGCText(string value)
        {
            SetText(agcText, "AGC: " + value);
        }

        public void UpdateNoiseSuppressionText(string value)
        {
            SetText(noiseSuppressionText, "NS: " + value);
        }

        public void UpdateVoiceDetectThresholdText(float value)
        {
            // Two decimals, so 0.5f shows "Voice detect threshold: 0.50".
            SetText(voiceDetectThresholdText, "Voice detect threshold: " + value.ToString("0.00"));
        }

        public void UpdateMicListText(string value)
        {
            // The list is shown exactly as passed, with no label prefix, so the caller supplies
            // any heading and line breaks.
            SetText(micListText, value);
        }

        public void UpdateAndroidAudioModeText(int mode)
        {
            // The mode is printed as its raw integer. No mapping to a mode name happens here.
            SetText(androidAudioModeText, "Audio mode: " + mode);
        }

        public void UpdateAndroidSpeakerModeText(bool isOn)
        {
            SetText(androidSpeakerModeText, "Speaker: " + (isOn ? "on" : "off"));
        }

        public void UpdateAndroidHeadsetModeText(bool isOn)
        {
            SetText(androidHeadsetModeText, "Headset: " + (isOn ? "on" : "off"));
        }

        public void UpdateAndroidHeadsetHasMicText(bool hasMic)
        {
            SetText(androidHeadsetHasMicText, "Headset mic: " + (hasMic ? "yes" : "no"));
        }

        public void UpdateSound2DButtonText(float volume)
        {
            // The button label carries the current volume with two decimals, so 1f reads "Sound2D
            // 1.00".
            SetText(sound2DButtonText, "Sound2D " + volume.ToString("0.00"));
        }

        public void UpdateAudio3DButtonText(float volume)
        {
            SetText(audio3DButtonText, "Audio3D " + volume.ToString("0.00"));
        }

        public void UpdateRotateSensitivityXValue(float value)
        {
            // Only the number is shown, with one decimal, so 2f shows "2.0". The label's
            // surrounding UI provides the caption.
            SetText(rotateSensitivityXText, value.ToString("0.0"));
        }

        public void UpdateRotateSensitivityYValue(float value)
        {
            SetText(rotateSensitivityYText, value.ToString("0.0"));
        }

        /// <summary>
        /// The null check lets any label stay unassigned in the inspector without breaking the
        /// other updates.
        /// </summary>
        private static void SetText(TextMeshProUGUI text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}

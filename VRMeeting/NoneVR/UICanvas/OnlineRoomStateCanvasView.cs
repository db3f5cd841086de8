/*
 * Drives the in-room toolbar of the non-VR client: callers push mute, stand/sit, visibility and
 * interactable state in through the public setters, and the view turns each into text, sprite,
 * raycast and active-state changes on serialized scene references. Label text comes from cached
 * localized strings that ChangeLanguage refreshes and then re-applies through the remembered mute
 * and stand/sit states, so a language switch redraws whatever state is showing. ShowIcon and
 * HideIcon share the timer and targetBottom fields with the IconAnim coroutine, which eases the
 * icon row's bottom padding and the overlay alpha over about two seconds. A separate half-second
 * coroutine fades in a shader wave behind the player's own speaking indicator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    public class OnlineRoomStateCanvasView : MenuView
    {
        [SerializeField]
        private Button muteButton;
        [SerializeField]
        private Button switchCameraButton;
        [SerializeField]
        private Button quitButton;
        [SerializeField]
        private Button standSitButton;
        [SerializeField]
        private Button actionTutorialButton;
        [SerializeField]
        private Button sendLogButton;
        [SerializeField]
        private Button bluetoothButton;
        [SerializeField]
        private Button bluetoothWarningButton;
        [SerializeField]
        private Button emojiButton;
        [SerializeField]
        private Button settingsButton;
        [SerializeField]
        private Button contentWindowsButton;

        [SerializeField]
        private TextMeshProUGUI muteTextUGUI;
        [SerializeField]
        private TextMeshProUGUI switchCameraTextUGUI;
        [SerializeField]
        private TextMeshProUGUI quitTextUGUI;
        [SerializeField]
        private TextMeshProUGUI standSitTextUGUI;
        [SerializeField]
        private TextMeshProUGUI sendLogTextUGUI;
        [SerializeField]
        private TextMeshProUGUI actionTutorialTextUGUI;
        [SerializeField]
        private TextMeshProUGUI bluetoothTextUGUI;
        [SerializeField]
        private TextMeshProUGUI emojiTextUGUI;
        [SerializeField]
        private TextMeshProUGUI settingsTextUGUI;
        [SerializeField]
        private TextMeshProUGUI contentWindowsIconTextUGUI;
        [SerializeField]
        private GameObject leftUpperCornerGroup;

        [SerializeField]
        private GameObject meetingMinutesWarningObject;
        [SerializeField]
        private TextMeshProUGUI meetingMinutesWarningText;

        [SerializeField]
        private GameObject powerSaveMaskObject;
        [SerializeField]
        private TextMeshProUGUI powerSaveDescriptionText;

        [SerializeField]
        private RectTransform micButtonRec;
        [SerializeField]
        private Vector2 micButtonMutePos;
        [SerializeField]
        private Vector2 micButtonUnMutePos;
        [SerializeField]
        private Vector2 micButtonMuteSize;
        [SerializeField]
        private Vector2 micButtonUnMuteSize;
        [SerializeField]
        private Animator micButtonAnimator;
        [SerializeField]
        private RuntimeAnimatorController muteButtonAnimatorController;
        [SerializeField]
        private RuntimeAnimatorController unmuteButtonAnimatorController;
        [SerializeField]
        private Sprite muteButtonSprite;
        [SerializeField]
        private Sprite unmuteButtonSprite;
        [SerializeField]
        private GameObject muteRedLineObject;

        /// <summary>
        /// Which label the mute button shows; None reaches only the error branch of
        /// SetMuteButtonText.
        /// </summary>
        private enum MuteTextType
        {
            None,       // Default
            Unmute,
            Mute
        }
        /// <summary>
        /// Remembered so ChangeLanguage can re-apply the right localized label; it starts at
        /// Unmute, so a language change before any mute call shows the unmute string.
        /// </summary>
        private MuteTextType currentMuteTextType = MuteTextType.Unmute;
        /// <summary>
        /// English fallbacks, replaced by ChangeLanguage only in PC mode.
        /// </summary>
        private string muteString = "Mute";
        private string unmuteString = "Unmute";

        [SerializeField]
        private RectTransform standSitButtonRec;
        [SerializeField]
        private Vector2 standSitButtonStandSize;
        [SerializeField]
        private Vector2 standSitButtonSitSize;
        [SerializeField]
        private Vector2 standSitButtonDeactiveSize;
        [SerializeField]
        private Animator standSitButtonAnimator;
        [SerializeField]
        private RuntimeAnimatorController standButtonAnimatorController;
        [SerializeField]
        private RuntimeAnimatorController sitButtonAnimatorController;
        [SerializeField]
        private Sprite standButtonSprite;
        [SerializeField]
        private Sprite sitButtonSprite;
        [SerializeField]
        private Sprite hostLockSitButtonSprite;

        /// <summary>
        /// Lock is the host-locked state chosen by UpdateStandSitButtonText; None reaches only the
        /// error branch.
        /// </summary>
        private enum StandSitTextType
        {
            None,       // Default
            Stand,
            Sit,
            Lock
        }
        /// <summary>
        /// Starts at Sit, so an early ChangeLanguage shows the sit label.
        /// </summary>
        private StandSitTextType currentStandSitTextType = StandSitTextType.Sit;
        /// <summary>
        /// English fallbacks, replaced on every ChangeLanguage call.
        /// </summary>
        private string standString = "Stand";
        private string sitString = "Sit";
        private string lockString = "Locked";

        [SerializeField]
        private GameObject selfSpeakingBackground;
        [SerializeField]
        private GameObject functionIconLayoutRoot;
        /// <summary>
        /// The two padding values IconAnim moves the icon row between; iconAnimRatio maps them onto
        /// 0 and 1.
        /// </summary>
        [SerializeField]
        private float iconAnimShowHeight = 20;
        [SerializeField]
        private float iconAnimHideHeight = -100;
        [SerializeField]
        private RawImage OverlayBackgroundImage;

        [SerializeField]
        private UnityEngine.UI.Image muteButtonIconUGuiImage;
        [SerializeField]
        private UnityEngine.UI.Image switchCameraButtonIconUGuiImage;
        [SerializeField]
        private UnityEngine.UI.Image standSitButtonIconUGuiImage;

        [SerializeField]
        private UnityEngine.UI.Image switchCameraButtonBackgroundUGuiImage;
        [SerializeField]
        private UnityEngine.UI.Image muteButtonBackgroundUGuiImage;
        [SerializeField]
        private UnityEngine.UI.Image standSitButtonBackgroundUGuiImage;

        [SerializeField]
        private GameObject bluetoothWarningDialog;
        [SerializeField]
        private GameObject emojiListDialog;
        [SerializeField]
        private GameObject[] emojiIconArray;

        /// <summary>
        /// Normalizes targetBottom between the hide and show heights: with the defaults (20 and
        /// -100) the difference is 120, so a shown target gives (20+100)/120 = 1, a hidden target
        /// gives 0, and the starting targetBottom of 0 gives 100/120 ≈ 0.83. It reads the target,
        /// not the current padding, so it jumps to its end value as soon as ShowIcon or HideIcon
        /// runs; a show height equal to the hide height divides by zero.
        /// </summary>
        private float iconAnimRatio
        {
            get
            {
                float difference = iconAnimShowHeight - iconAnimHideHeight;
                return (targetBottom - iconAnimHideHeight) / difference;
            }
        }

        /// <summary>
        /// Cached on the first visible call of SetSelfSpeakingBackgroundVisible and reused
        /// afterwards.
        /// </summary>
        private Material speakingWaveMaterial = null;
        /// <summary>
        /// Seconds elapsed in the current IconAnim run; ShowIcon and HideIcon reset it before
        /// starting a new run.
        /// </summary>
        private float timer;
        /// <summary>
        /// Bottom padding IconAnim eases toward; also the input to iconAnimRatio.
        /// </summary>
        private float targetBottom;
        /// <summary>
        /// Looked up lazily from functionIconLayoutRoot by IconAnim or GetHintTextAlphaValue.
        /// </summary>
        private HorizontalLayoutGroup layoutPanel;
        /// <summary>
        /// Handle of the running IconAnim so a new show or hide can stop it first.
        /// </summary>
        private Coroutine iconAnimCoroutine;

        public void ChangeLanguage()
        {
            // The button hint labels below are only localized in PC mode; stand/sit/lock strings
            // and the status texts are localized in every mode.
            if (NoneVRPlayerUtils.IsPcMode())
            {
                switchCameraTextUGUI.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_SwitchCamera");
                quitTextUGUI.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_LeaveRoom");
                muteString = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_Mute");
                unmuteString = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_Unmute");
                sendLogTextUGUI.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_SettingMenu_Btn_SendLog");
                settingsTextUGUI.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_Settings");
                contentWindowsIconTextUGUI.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_ContentWindows");
                // The action tutorial label is optional and may be unassigned.
                if (actionTutorialTextUGUI != null)
                {
                    actionTutorialTextUGUI.text = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_ActionTutorial");
                }
            }

            // Only the cached strings change here; the two Set calls below copy them into the
            // visible labels using the remembered states.
            standString = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_Stand");
            sitString = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_Sit");
            lockString = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_BtnHint_Locked");

            SetStandSitButtonText(currentStandSitTextType);
            SetMuteButtonText(currentMuteTextType);
            // SetText skips unassigned targets, so scenes without these warnings still localize.
            SetText(meetingMinutesWarningText, SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_InRoom_StatusInfo_MeetingMinutes"));
            SetText(powerSaveDescriptionText, SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Viewer_PowerSaveMode_Hint_TapToWake"));
        }

        private void SetStandSitButtonText(StandSitTextType textType)
        {
            // Stored before the switch so ChangeLanguage can redraw it later, even for an
            // unexpected value.
            currentStandSitTextType = textType;
            switch (textType)
            {
                case StandSitTextType.Stand:
                    standSitTextUGUI.text = standString;
                    break;
                case StandSitTextType.Sit:
                    standSitTextUGUI.text = sitString;
                    break;
                case StandSitTextType.Lock:
                    standSitTextUGUI.text = lockString;
                    break;
                default:
                    Debug.LogError("[OnlineRoomStateCanvasView::SetStandSitButtonText] Unexcept type:" + textType);
                    break;
            }
        }

        private void SetMuteButtonText(MuteTextType textType)
        {
            currentMuteTextType = textType;
            switch (textType)
            {
                case MuteTextType.Unmute:
                    muteTextUGUI.text = unmuteString;
                    break;
                case MuteTextType.Mute:
                    muteTextUGUI.text = muteString;
                    break;
                default:
                    Debug.LogError("[OnlineRoomStateCanvasView::SetMuteButtonText] Unexcept type:" + textType);
                    break;
            }
        }

        /// <summary>
        /// Applies the Mute state: mute label, red line hidden, icon image shown; SetButtonUnmute
        /// does the reverse on all three.
        /// </summary>
        public void SetButtonMute()
        {
            SetMuteButtonText(MuteTextType.Mute);
            SetGaemObjectActive(muteRedLineObject, false);
            SetUGuiImageEnable(muteButtonIconUGuiImage, true);
        }

        public void SetButtonUnmute()
        {
            SetMuteButtonText(MuteTextType.Unmute);
            SetGaemObjectActive(muteRedLineObject, true);
            SetUGuiImageEnable(muteButtonIconUGuiImage, false);
        }

        /// <summary>
        /// Sets both the label and the icon sprite, unlike UpdateStandSitButtonText, which changes
        /// only the label.
        /// </summary>
        public void SetButtonStand()
        {
            SetStandSitButtonText(StandSitTextType.Stand);
            UpdateUGuiImageSprite(standSitButtonIconUGuiImage, standButtonSprite);
        }

        public void SetButtonSit()
        {
            SetStandSitButtonText(StandSitTextType.Sit);
            UpdateUGuiImageSprite(standSitButtonIconUGuiImage, sitButtonSprite);
        }

        /// <summary>
        /// A host lock wins over isStand: isHostLock true always gives the Locked label, whatever
        /// isStand is. Only the text changes; the sprite follows SetButtonStand, SetButtonSit or
        /// SetStandSitButtonInteractable.
        /// </summary>
        public void UpdateStandSitButtonText(bool isHostLock, bool isStand)
        {
            if (isHostLock == true)
            {
                SetStandSitButtonText(StandSitTextType.Lock);
            }
            else
            {
                StandSitTextType textType = isStand ? StandSitTextType.Stand : StandSitTextType.Sit;
                SetStandSitButtonText(textType);
            }
        }

        /// <summary>
        /// These text visibility setters have no null check, so their labels must be assigned in
        /// the scene.
        /// </summary>
        public void SetMuteButtonTextVisible(bool value)
        {
            muteTextUGUI.gameObject.SetActive(value);
        }

        public void SetQuitButtonTextVisible(bool value)
        {
            quitTextUGUI.gameObject.SetActive(value);
        }

        public void SetSwitchCameraButtonTextVisible(bool value)
        {
            switchCameraTextUGUI.gameObject.SetActive(value);
        }

        public void SetSendLogButtonTextVisible(bool value)
        {
            sendLogTextUGUI.gameObject.SetActive(value);
        }
        public void SetSendLogButtonVisible(bool value)
        {
            // Null-tolerant so the button may be absent from a layout; the activeSelf check skips
            // a SetActive call when nothing would change.
            if (sendLogButton != null && sendLogButton.gameObject.activeSelf != value)
            {
                sendLogButton.gameObject.SetActive(value);
            }
        }

        public void SetStandSitButtonTextVisible(bool value)
        {
            standSitTextUGUI.gameObject.SetActive(value);
        }

        public void SetContentWindowButtonTextVisible(bool value)
        {
            contentWindowsIconTextUGUI.gameObject.SetActive(value);
        }

        public void SetSettingsButtonTextVisible(bool value)
        {
            settingsTextUGUI.gameObject.SetActive(value);
        }

        public void SetActionTutorialButtonVisible(bool value)
        {
            if (actionTutorialButton != null && actionTutorialButton.gameObject.activeSelf != value)
            {
                actionTutorialButton.gameObject.SetActive(value);
            }
        }

        public void SetActionTutorialButtonTextVisible(bool value)
        {
            if (actionTutorialTextUGUI != null)
            {
                actionTutorialTextUGUI.gameObject.SetActive(value);
            }
        }

        public void SetPowerSaveMaskVisible(bool value)
        {
            if (powerSaveMaskObject != null && powerSaveMaskObject.activeSelf != value)
            {
                powerSaveMaskObject.SetActive(value);
            }
        }

        public void SetSelfSpeakingBackgroundVisible(bool value)
        {
            // Hiding only deactivates the object; any running wave coroutine is left to run out on
            // its own.
            selfSpeakingBackground.SetActive(value);
            if (value == true)
            {
                if (speakingWaveMaterial == null)
                {
                    speakingWaveMaterial = selfSpeakingBackground.GetComponent<RawImage>().material;
                }

                // Without a material the background is shown with no wave animation.
                if (speakingWaveMaterial == null)
                {
                    return;
                }

                // Reset to the start values (_RoiV 1, _AlphaScale 0) before the fade-in so each
                // show plays from the beginning.
                speakingWaveMaterial.SetFloat("_RoiV", 1f);
                speakingWaveMaterial.SetFloat("_AlphaScale", 0f);
                StartCoroutine(SpeakingWaveAnim(speakingWaveMaterial));
            }
        }

        public void SetMuteButtonInteractable(bool value)
        {
            muteButton.interactable = value;
            // The icon's raycast target follows the button state, so a non-interactable button's
            // icon stops catching pointer events.
            EnableUGuiImageRaycastTarget(muteButtonIconUGuiImage, value);
        }

        public void SetSwitchCameraButtonVisible(bool value)
        {
            if (switchCameraButton != null && switchCameraButton.gameObject.activeSelf != value)
            {
                switchCameraButton.gameObject.SetActive(value);
            }
        }

        public void SetSwitchCameraButtonInteractable(bool value)
        {
            switchCameraButton.interactable = value;
            EnableUGuiImageRaycastTarget(switchCameraButtonIconUGuiImage, value);
            // Icon and background get opposite raycast flags, so exactly one of the two images
            // receives pointer events at any time.
            EnableUGuiImageRaycastTarget(switchCameraButtonBackgroundUGuiImage, !value);
        }

        public void SetStandSitButtonInteractable(bool value)
        {
            standSitButton.interactable = value;
            EnableUGuiImageRaycastTarget(standSitButtonIconUGuiImage, value);
            EnableUGuiImageRaycastTarget(standSitButtonBackgroundUGuiImage, !value);
            // Disabling also swaps in the host-lock sprite; enabling again does not restore a
            // sprite, which SetButtonStand or SetButtonSit must do.
            if (value == false)
            {
                UpdateUGuiImageSprite(standSitButtonIconUGuiImage, hostLockSitButtonSprite);
            }
        }

        public void SetBluetoothWarningButtonVisible(bool value)
        {
            if (bluetoothWarningButton != null && bluetoothWarningButton.gameObject.activeSelf != value)
            {
                bluetoothWarningButton.gameObject.SetActive(value);
            }
        }

        public void SetBluetoothButtonVisible(bool value)
        {
            if (bluetoothButton != null && bluetoothButton.gameObject.activeSelf != value)
            {
                bluetoothButton.gameObject.SetActive(value);
            }
        }

        public void SetBluetoothButtonInteractable(bool value)
        {
            if (bluetoothButton != null)
            {
                bluetoothButton.interactable = value;
            }

            if (bluetoothTextUGUI != null)
            {
                bluetoothTextUGUI.color = Color.gray;
            }
        }

        /// <summary>
        /// Text color marks the Bluetooth state: blue while working, white otherwise.
        /// </summary>
        public void SetBluetoothButtonWorking(bool value)
        {
            if (bluetoothTextUGUI != null)
            {
                bluetoothTextUGUI.color = value ? Color.blue : Color.white;
            }
        }

        public void SetBluetoothWarningDialogVisible(bool value)
        {
            if (bluetoothWarningDialog != null && bluetoothWarningDialog.activeSelf != value)
            {
                bluetoothWarningDialog.SetActive(value);
            }
        }

        public void SetEmojiListActive(bool value)
        {
            if (emojiListDialog != null && emojiListDialog.activeSelf != value)
            {
                emojiListDialog.SetActive(value);
            }
        }

        /// <summary>
        /// An unassigned dialog counts as inactive.
        /// </summary>
        public bool IsEmojiListActive()
        {
            return emojiListDialog != null && emojiListDialog.activeSelf == true;
        }

        public void SetEmojiButtonVisible(bool value)
        {
            if (emojiButton != null && emojiButton.gameObject.activeSelf != value)
            {
                emojiButton.gameObject.SetActive(value);
            }
        }

        public void SetSettingsButtonVisible(bool value)
        {
            if (settingsButton != null && settingsButton.gameObject.activeSelf != value)
            {
                settingsButton.gameObject.SetActive(value);
            }
        }

        public void SetContentWindowsButtonVisible(bool value)
        {
            if (contentWindowsButton != null && contentWindowsButton.gameObject.activeSelf != value)
            {
                contentWindowsButton.gameObject.SetActive(value);
            }
        }

        public void SetContentWindowsButtonInteractable(bool value)
        {
            if (contentWindowsButton != null)
            {
                contentWindowsButton.interactable = value;
            }
        }

        public void SetLeftUpperCornerGroupVisible(bool value)
        {
            if (leftUpperCornerGroup != null && leftUpperCornerGroup.activeSelf != value)
            {
                leftUpperCornerGroup.SetActive(value);
            }
        }

        /// <summary>
        /// Returns the normalized target position of the icon row (0 hidden, 1 shown), taken from
        /// targetBottom rather than from the current padding.
        /// </summary>
        public float GetHintTextAlphaValue()
        {
            if (layoutPanel == null)
            {
                layoutPanel = functionIconLayoutRoot.GetComponent<HorizontalLayoutGroup>();
            }
            return iconAnimRatio;
        }

        /// <summary>
        /// Stopping the previous run first keeps two coroutines from easing the same padding toward
        /// different targets; the timer reset restarts the two-second window.
        /// </summary>
        public void HideIcon()
        {
            if (iconAnimCoroutine != null)
            {
                StopCoroutine(iconAnimCoroutine);
            }
            timer = 0;
            targetBottom = iconAnimHideHeight;
            iconAnimCoroutine = StartCoroutine(IconAnim());
        }

        public void ShowIcon()
        {
            if (iconAnimCoroutine != null)
            {
                StopCoroutine(iconAnimCoroutine);
            }
            timer = 0;
            targetBottom = iconAnimShowHeight;
            iconAnimCoroutine = StartCoroutine(IconAnim());
        }

        /// <summary>
        /// Unlike the other setters this calls SetActive even when the state is unchanged.
        /// </summary>
        public void SetMeetingMinutesDialogVisible(bool value)
        {
            if (meetingMinutesWarningObject != null)
            {
                meetingMinutesWarningObject.SetActive(value);
            }
        }

        private void EnableRawImageRaycastTarget(RawImage target, bool value)
        {
            if (target != null)
            {
                target.raycastTarget = value;
            }
        }

        private void EnableUGuiImageRaycastTarget(UnityEngine.UI.Image target, bool value)
        {
            if (target != null)
            {
                target.raycastTarget = value;
            }
        }

        public void SetUGuiImageEnable(UnityEngine.UI.Image target, bool value)
        {
            if (target != null)
            {
                target.enabled = value;
            }
        }

        private void UpdateUGuiImageSprite(UnityEngine.UI.Image target, Sprite sTexture)
        {
            if (target != null)
            {
                target.sprite = sTexture;
            }
        }

        /// <summary>
        /// Null-tolerant so optional texts can be left unassigned.
        /// </summary>
        private void SetText(TextMeshProUGUI textPro, string value)
        {
            if (textPro != null)
            {
                textPro.SetText(value);
            }
        }

        /// <summary>
        /// Eases the row's bottom padding toward targetBottom for a little over two seconds. Each
        /// frame lerps from the current padding with t = timer/2, so the motion slows as it nears
        /// the target; once timer passes 2, t clamps to 1 and the final step lands on targetBottom.
        /// Example going from -100 to 20 with a 1/60 s frame: t ≈ 0.0083, padding = ceil(-100 +
        /// 120·0.0083) = -99.
        /// </summary>
        IEnumerator IconAnim()
        {
            if (layoutPanel == null)
            {
                layoutPanel = functionIconLayoutRoot.GetComponent<HorizontalLayoutGroup>();
            }
            while (timer <= 2f) 
            {
                yield return null;
                timer += Time.deltaTime;
                // CeilToInt is needed because the padding is an int.
                layoutPanel.padding.bottom = Mathf.CeilToInt(Mathf.Lerp(layoutPanel.padding.bottom, targetBottom, timer / 2));
                if (OverlayBackgroundImage != null)
                {
                    // The overlay stays black while its alpha eases toward iconAnimRatio, so it
                    // darkens fully when the icons show and clears when they hide.
                    OverlayBackgroundImage.color = new Color(0, 0, 0, Mathf.Lerp(OverlayBackgroundImage.color.a, iconAnimRatio, timer / 2));
                }
                // The padding was written directly, so the layout is recalculated and applied here
                // so the row moves in this same frame.
                layoutPanel.CalculateLayoutInputVertical();
                layoutPanel.SetLayoutVertical();
            }
        }

        /// <summary>
        /// Runs for about half a second: value climbs from 0 to 1 while _AlphaScale follows it and
        /// _RoiV falls from 1 to 0.5. At 0.25 s, value is 0.5, _AlphaScale 0.5 and _RoiV 0.75;
        /// Mathf.Min keeps the last frame at exactly 1 and 0.5.
        /// </summary>
        IEnumerator SpeakingWaveAnim(Material mat)
        {
            float speakingWaveTimer = 0f;
            while (speakingWaveTimer <= 0.5f)
            {
                yield return null;
                speakingWaveTimer += Time.deltaTime;
                float value = Mathf.Min(1f, speakingWaveTimer / 0.5f);
                mat.SetFloat("_AlphaScale", value);
                mat.SetFloat("_RoiV", 1f - (value / 2));
            }
        }

        /// <summary>
        /// Null-tolerant; it only calls SetActive when the state actually changes.
        /// </summary>
        private void SetGaemObjectActive(GameObject obj, bool value)
        {
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}

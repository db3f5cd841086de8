/*
 * Drives the camera option bar. When the bar is shown it localizes the title, restores the last
 * chosen zoom and capture mode, and starts listening for language changes. Each frame it shows the
 * image preview only while the user points at the bar, and it refreshes the resolution text.
 * Button presses change the view at once and broadcast events for the capture device and the
 * settings menu. The zoom step is kept in a static index, so it survives the bar being closed and
 * opened again.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.PDS;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Events.UI;
using VRMeeting.ScreenCapture;
using VRMeeting.SavedData;

namespace VRMeeting.Menu.ScreenCapture
{
    /// <summary>
    /// 长按截图按钮出现的整个操作栏的总控脚本
    /// 用来根据用户操作触发相应动作,获取相应的数据等
    /// </summary>
    public class ScreenCaptureOptionMenuController : MenuController
    {
        private ScreenCaptureOptionMenuView screenCaptureOptionMenuView;
        private ScreenCaptureDevice screenCaptureDevice;

        /// <summary>
        /// Field of view in degrees for each zoom step, paired by index with the labels below. A
        /// narrower view is a larger zoom, so index 0 is 30 degrees shown as 2x and index 4 is 98
        /// degrees shown as 0.5x.
        /// </summary>
        private int[] fovDegrees = { 30, 40, 60, 75, 98 };
        private string[] fovLabels = { "2x", "1.5x", "1x", "0.75x", "0.5x" };
        /// <summary>
        /// Shared by all instances and starts at 2 (60 degrees, 1x); both arrays must keep the same
        /// length for this index to be valid in each.
        /// </summary>
        private static int currentFovIndex = 2;

        void Start()
        {
            // On the first activation OnEnable runs before Start, so the device is also looked up
            // there.
            screenCaptureDevice = FindObjectOfType<ScreenCaptureDevice>();
        }

        private void OnEnable()
        {
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));

            // Requires the view to be set through SetMenuView before the bar is enabled.
            screenCaptureOptionMenuView.ChangeLanguage();
            screenCaptureOptionMenuView.SetFovDegreeText(fovLabels[currentFovIndex]);
            screenCaptureOptionMenuView.SetPreviewCameraFov(fovDegrees[currentFovIndex]);
            InitCaptureModeButtonSelection();
            // Subscribed here and removed in OnDisable, so language changes are handled only while
            // the bar is visible.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private void OnDisable()
        {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));

            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        void Update()
        {
            if (UiAwareTool.PointingAtScreenCaptureOptionMenu)
            {
                ShowImagePreview();
            }
            else
            {
                HideImagePreview();
            }
        
            // Polled every frame, so a resolution chosen in the settings menu shows without
            // another event.
            UpdateResolutionText();
        }


        protected override void CreateMenuModel()
        {
        }

        protected override void SetMenuView(MenuView view)
        {
            screenCaptureOptionMenuView = view as ScreenCaptureOptionMenuView;
        }

        private void UpdateResolutionText()
        {
            // Any other resolution value leaves the text as it was.
            switch (PDSSettingsUtils.GetScreenshotResolution())
            {
                case ScreenshotResolutionType._1080P:
                    screenCaptureOptionMenuView.SetResolutionText("1080P");
                    break;
                case ScreenshotResolutionType._2K:
                    screenCaptureOptionMenuView.SetResolutionText("1440P");
                    break;
                case ScreenshotResolutionType._4K:
                    screenCaptureOptionMenuView.SetResolutionText("2160P (4K)");
                    break;
            }
        }

        /// <summary>
        /// 在界面显示时自动恢复用户上次选择内容
        /// </summary>
        private void InitCaptureModeButtonSelection()
        {
            // The device found in Start can be lost, so it is searched for again. With no device,
            // the mode button and the preview keep their current state.
            if (null == screenCaptureDevice)
            {
                screenCaptureDevice = FindObjectOfType<ScreenCaptureDevice>(); //重连会丢失
            }

            if (null != screenCaptureDevice)
            {
                screenCaptureOptionMenuView.ChangeCaptureModeButton(screenCaptureDevice.CurrentScreenCaptureMode);
                screenCaptureOptionMenuView.SetPreviewCameraMode(screenCaptureDevice.CurrentScreenCaptureMode);
            }
        }

        private void ShowImagePreview()
        {
            screenCaptureOptionMenuView.SetImagePreviewVisible(true);
        }

        private void HideImagePreview()
        {
            screenCaptureOptionMenuView.SetImagePreviewVisible(false);
        }

        private void OnLanguageSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                screenCaptureOptionMenuView.ChangeLanguage();
            }
        }

        /// <summary>
        /// 返回按钮的点击事件处理函数
        /// </summary>
        public void OnBackButtonPress()
        {
            Debug.Log("[ScreenCaptureOptionMenuController::OnBackButtonPress]");

            // Closing happens only through events: one destroys the right-hand option menu, the
            // other reports that the camera option menu closed.
            EventBus.TriggerEvent(new DestroyScreenCaptureOptionMenuEvent(Hand.RIGHT));
            EventBus.TriggerEvent(new PDSCloseOptionMenuEvent(PDSCloseOptionMenuEvent.CameraOptionMenuName));
        }

        /// <summary>
        /// 模式切换按钮的点击事件处理函数
        /// </summary>
        public void OnCameraModeButtonPress()
        {
            Debug.Log("[ScreenCaptureOptionMenuController::OnCameraModeButtonPress]");
            // Toggles from the device's current mode and updates the view at once; the device
            // itself changes only through the broadcast event. A device must have been found
            // before this button is pressed.
            switch (screenCaptureDevice.CurrentScreenCaptureMode)
            {
                case ScreenCaptureMode.NormalMode:
                    screenCaptureOptionMenuView.ChangeCaptureModeButton(ScreenCaptureMode.SelfieMode);
                    screenCaptureOptionMenuView.SetPreviewCameraMode(ScreenCaptureMode.SelfieMode);
                    EventBus.TriggerEvent(new ChangeScreenCaptureModeEvent(ScreenCaptureMode.SelfieMode));
                    break;
                case ScreenCaptureMode.SelfieMode:
                    screenCaptureOptionMenuView.ChangeCaptureModeButton(ScreenCaptureMode.NormalMode);
                    screenCaptureOptionMenuView.SetPreviewCameraMode(ScreenCaptureMode.NormalMode);
                    EventBus.TriggerEvent(new ChangeScreenCaptureModeEvent(ScreenCaptureMode.NormalMode));
                    break;
            }
        }

        /// <summary>
        /// FOV+按钮的点击事件处理函数
        /// </summary>
        public void OnFovPlusButtonPress()
        {
            Debug.Log("[ScreenCaptureOptionMenuController::OnFovPlusButtonPress]");

            // Zooming in moves toward index 0. At 0 the index stays and the same 30-degree value
            // is sent again. From the default 2, one press gives 40 degrees, shown as 1.5x.
            if (currentFovIndex > 0)
            {
                currentFovIndex--;
            }
            EventBus.TriggerEvent(new ChangeScreenCaptureFovEvent(fovDegrees[currentFovIndex]));
            screenCaptureOptionMenuView.SetFovDegreeText(fovLabels[currentFovIndex]);
            screenCaptureOptionMenuView.SetPreviewCameraFov(fovDegrees[currentFovIndex]);
        }

        /// <summary>
        /// FOV-按钮的点击事件处理函数
        /// </summary>
        public void OnFovMinusButtonPress()
        {
            Debug.Log("[ScreenCaptureOptionMenuController::OnFovMinusButtonPress]");
            // Zooming out moves toward the last index. At index 4 it stays at 98 degrees (0.5x),
            // and the event is still sent.
            if (currentFovIndex < fovDegrees.Length - 1)
            {
                currentFovIndex++;
            }
            EventBus.TriggerEvent(new ChangeScreenCaptureFovEvent(fovDegrees[currentFovIndex]));
            screenCaptureOptionMenuView.SetFovDegreeText(fovLabels[currentFovIndex]);
            screenCaptureOptionMenuView.SetPreviewCameraFov(fovDegrees[currentFovIndex]);
        }

        /// <summary>
        /// 触发跳转设置面板写真清晰度页面
        /// </summary>
        public void OnSettingsMenuButtonPress()
        {
            Debug.Log("[ScreenCaptureOptionMenuController::OnSettingsMenuButtonPress]");
            PDSSettingsMenuHelper.OpenSettingsMenuSection(PDSSettingsMenuHelper.SettingsSection.ScreenshotResolution, LaunchSettingsMenuMethod.ShortcutScreenshotResolution);
        }
    }
}

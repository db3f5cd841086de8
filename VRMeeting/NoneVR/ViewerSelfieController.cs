/*
 * Runs the selfie item in viewer mode. It shows the local user's name and avatar, and passes taps
 * to whatever Action is set in callback. The avatar is rebuilt from the current user data when a
 * ViewerModeSelfieRefreshEvent arrives on the EventBus or RefreshSelfie is called, using
 * defaultAvatarIcon as the fallback texture. The text area's width is set for phone orientation,
 * and the bus subscription lasts only while the component is enabled.
 */
using System;
using UnityEngine;
using VRMeeting.Users;
using CommonComponent;
using VRMeeting.Events.ViewerMode;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// Control the behavior of selfie view.
    /// </summary>
    public class ViewerSelfieController : Menu.MenuController
    {
        [SerializeField] private Texture2D defaultAvatarIcon;

        /// <summary>
        /// Widths in RectTransform units, applied only on the mobile phone platform: 280 in
        /// portrait, 140 in landscape.
        /// </summary>
        [SerializeField] private int mobileTextRootWidthPortrait = 280;
        [SerializeField] private int mobileTextRootWidthLandscape = 140;

        [SerializeField] private RectTransform textRootRectTrans;

        private ViewerSelfieView viewerSelfieView;
        
        /// <summary>
        /// Set from outside; if it is left null, a tap does nothing.
        /// </summary>
        public Action callback;

        protected override void CreateMenuModel()
        {
        }

        protected override void SetMenuView(Menu.MenuView view)
        {
            viewerSelfieView = view as ViewerSelfieView;
        }

        private void OnEnable()
        {
            // Unity calls OnEnable before Start, so this can run before SetMenuView has assigned a
            // view; OnLanguageChange logs a warning in that case.
            OnLanguageChange();
            EventBus.StartListeningEvent<ViewerModeSelfieRefreshEvent>(OnViewerModeSelfieRefreshEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<ViewerModeSelfieRefreshEvent>(OnViewerModeSelfieRefreshEvent);
        }

        private void Start()
        {
            SetUserNameAndImage();
            // The item accepts taps only when the system is in non-VR mode.
            viewerSelfieView.SetItemInteractable(VRSystem.instance.IsNonVRMode);
        }

        private void SetUserNameAndImage()
        {
            var me = VRMeetingDataManager.instance.UsersData.Me;
            viewerSelfieView.SetUserNameText(me.Profile.Name);
            
            viewerSelfieView.SetupAvatarTexture(me, defaultAvatarIcon);
        }

        /// <summary>
        /// When take photo button be clicked, this function will be called.
        /// </summary>
        public void OnSelfieItemClick()
        {
            Debug.Log("[ViewerSelfieController::OnSelfieItemClick]");
            callback?.Invoke();
        }
        
        public void OnLanguageChange()
        {
            if (viewerSelfieView != null)
            {
                viewerSelfieView.OnLanguageChange();
            }
            else
            {
                Debug.LogWarning($"[ViewerSelfieController::OnLanguageChange] Can't find view.");
            }
        }

        public void RefreshSelfie()
        {
            Debug.Log($"[ViewerSelfieController::RefreshSelfie]");
            
            var me = VRMeetingDataManager.instance.UsersData.Me;
            
            // Rebuilds only the avatar; the name text set in Start is not refreshed.
            viewerSelfieView.SetupAvatarTexture(me, defaultAvatarIcon);
        }
        
        private void OnViewerModeSelfieRefreshEvent(ViewerModeSelfieRefreshEvent theEvent)
        {
            Debug.Log("[ViewerSelfieController::OnViewerModeSelfieRefreshEvent]");

            var me = VRMeetingDataManager.instance.UsersData.Me;

            viewerSelfieView.SetupAvatarTexture(me, defaultAvatarIcon);
        }

        public void HandleUiOrientationChange()
        {
            if (textRootRectTrans == null)
            {
                return;
            }
            
            // Other platforms keep the width from the layout. In portrait the root becomes 280
            // wide; only x changes, so the height is preserved.
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.MobilePhone)
            {
                bool isPortrait = VRMeeting2DMenuManager.UiOrientation == ViewerModeUiOrientation.Portrait;
                Vector2 newSizeDelta = textRootRectTrans.sizeDelta;
                newSizeDelta.x = isPortrait ? mobileTextRootWidthPortrait : mobileTextRootWidthLandscape;
                textRootRectTrans.sizeDelta = newSizeDelta;
            }
        }
    }
}

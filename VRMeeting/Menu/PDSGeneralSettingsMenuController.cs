/*
 * Runs the general settings page of a PDS menu: it fills four dropdowns and a set of toggles from
 * a PDSGeneralSettingsMenuModel and writes user changes back into that model. The model is created
 * in CreateMenuModel and the view is set in SetMenuView, and both must exist before OnEnable runs,
 * because every handler goes through them. On each enable the view is refreshed from the model,
 * dropdown options are rebuilt in the current language, and a PDSSettingsChangedEvent listener is
 * added; OnDisable removes that listener and closes any open dropdown. Toggle handlers flip a
 * model flag and then push the new value to the view, so the view always shows what the model
 * holds.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using SmartLocalization;
using UnityEngine.UI;
using VRMeeting.Events.NameCard;
using VRMeeting.Events.PDS;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Telemetry;
using VRMeeting.SyncUiObj;

namespace VRMeeting.Menu
{

    public class PDSGeneralSettingsMenuController : MenuController
    {
        /// <summary>
        /// Holds the view passed to SetMenuView, cast with 'as', so it is null if the view has
        /// another type. It is only ever assigned there, and every later access assumes it is set.
        /// </summary>
        private PDSGeneralSettingsMenuView generalSettingsMenuView;
        /// <summary>
        /// Created in CreateMenuModel. All displayed values are read from this model and all user
        /// choices are written back to it.
        /// </summary>
        private PDSGeneralSettingsMenuModel generalSettingsMenuModel;
        
        /// <summary>
        /// Option order is the selection index: index i is cast to
        /// NameCardController.VisibilityMode, both when showing the saved value and when the user
        /// picks an option.
        /// </summary>
        private string[] nameCardDropDownOptionLocalizationKeys = new[]
        {
            "STRING_SettingsMenu_General_NameCard_AlwaysDisplay",
            "STRING_SettingsMenu_General_NameCard_Dynamic",
            "STRING_SettingsMenu_General_NameCard_Hide",
        };
        /// <summary>
        /// Shown as Low, Mid, High; the chosen index is cast straight to VisualQuality, so this
        /// order has to match that enum's order.
        /// </summary>
        private string[] visualQualityDropDownOptionLocalizationKeys = new[]
        {
            "STRING_Setting_VisualQuality_Low",
            "STRING_Setting_VisualQuality_Mid",
            "STRING_Setting_VisualQuality_High",
        };

        /// <summary>
        /// Index 0 means high sensitivity and index 1 means low, both in OnEnable and in
        /// OnWhiteboardSensitivityChanged.
        /// </summary>
        private string[] whiteboardSensitivityDropDownOptionLocalizationKeys = new[]
        {
            "STRING_Setting_VisualQuality_High",
            "STRING_Setting_VisualQuality_Low",
        };

        /// <summary>
        /// Each row pairs a localization key (column 0) with fallback text (column 1), which is
        /// used when the localized lookup returns null or empty. These rows are always listed.
        /// </summary>
        private string[,] screenshotResolutionDropDownOptionLocalizationKeys = new string[,]
        {
            { "STRING_SettingsMenu_General_Resolution_1080P", "1080P" },
            { "STRING_SettingsMenu_General_Resolution_2K", "2K" },
        };
        
        /// <summary>
        /// Same two-column layout as the base resolution table, but these rows are appended only
        /// for the headset devices checked in OnEnable, so they take the indices after the base
        /// rows.
        /// </summary>
        private string[,] screenshotResolutionDropDownOptionHighPerformanceLocalizationKeys = new string[,]
        {
            { "STRING_SettingsMenu_General_Resolution_4K", "4K" },
        };

        /// <summary>
        /// Each dropdown is optional; every use in this class is guarded by a null check, so a
        /// missing one is skipped.
        /// </summary>
        public PDSUGUIDropDownHelper nameCardDropDown;
        public PDSUGUIDropDownHelper visualQualityDropDown;
        public PDSUGUIDropDownHelper whiteboardSensitivityDropDown;
        public PDSUGUIDropDownHelper screenshotResolutionDropDown;
        
        protected override void Awake()
        {
            base.Awake();
       
            // Reads the headset device from the current user's data at Awake time only, so
            // device-specific settings are set once per component and are not recomputed on later
            // enables.
            generalSettingsMenuView.EnableDeviceSpecificSettings(VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice);
        }
        
        protected void OnDestroy()
        {
        }
        
        public override void Open(Action openCompleteCallback = null)
        {
            base.Open(openCompleteCallback);
        }
            
        public override void Close(Action closeCompleteCallback = null)
        {
            base.Close(closeCompleteCallback);
        }

        protected override void SetMenuView(MenuView view)
        {
            generalSettingsMenuView = view as PDSGeneralSettingsMenuView;
        }

        protected override void CreateMenuModel()
        {
            generalSettingsMenuModel = new PDSGeneralSettingsMenuModel();
        }
        
        protected virtual void OnEnable()
        {
            // Sent on every enable and matched by the MenuLeaveFocusEvent sent in OnDisable, so
            // focus enter and leave always come in pairs named after this GameObject.
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));

            generalSettingsMenuView.ChangeLanguage();
            
            // Called before any value is read or changed, each time the page is enabled.
            generalSettingsMenuModel.SaveDataBeforeChanged();
            
            // Pushes every toggle state from the model to the view, so edits made elsewhere while
            // the page was hidden show up when it reopens.
            generalSettingsMenuView.ToggleParticipantActivityNotification(generalSettingsMenuModel.ParticipantActivityNotification);
            generalSettingsMenuView.ToggleAlwaysAskWhenLeaveMeeting(generalSettingsMenuModel.AlwaysAskWhenLeaveMeeting);
            generalSettingsMenuView.ToggleAlwaysAskWhenQuittingApp(generalSettingsMenuModel.AlwaysAskWhenQuittingApp);
            generalSettingsMenuView.ToggleAlwaysAskWhenDetectDifferentHeight(generalSettingsMenuModel.AlwaysAskWhenDetectDifferentHeight);
            generalSettingsMenuView.ToggleFacialTracking(generalSettingsMenuModel.FacialTracking);
            generalSettingsMenuView.ToggleAlwaysAskVersionCheck(generalSettingsMenuModel.AlwaysAskVersionCheck);
            generalSettingsMenuView.ToggleAlwaysAskWhenClearWhiteboardCanvas(generalSettingsMenuModel.AlwaysAskWhenClearWhiteboardCanvas);
            generalSettingsMenuView.ToggleAlwaysAskWhenDeleteWhiteboard(generalSettingsMenuModel.AlwaysAskWhenDeleteWhiteboard);
            generalSettingsMenuView.ToggleHandTracking(generalSettingsMenuModel.HandTracking);
            generalSettingsMenuView.TogglePod(generalSettingsMenuModel.Pod);

            if (nameCardDropDown != null)
            {
                // Options are cleared and rebuilt on each enable from the localization keys, so a
                // language change made while the page was hidden is picked up; without
                // ClearOptions the options would pile up on each enable.
                nameCardDropDown.ClearOptions();
                
                List<string> optionList = new List<string>();
                
                for (int i = 0; i < nameCardDropDownOptionLocalizationKeys.Length; ++i)
                {
                    optionList.Add(LanguageManager.Instance.GetTextValue(nameCardDropDownOptionLocalizationKeys[i]));
                }
                
                nameCardDropDown.AddOptions(optionList);

                // The saved enum value is cast to an index; for example, a setting whose
                // underlying value is 2 selects the third option, the one built from the Hide key.
                nameCardDropDown.SetValueWithoutNotify((int)generalSettingsMenuModel.NameplateCardSetting);
            }

            if (visualQualityDropDown != null)
            {
                visualQualityDropDown.ClearOptions();
                
                List<string> optionList = new List<string>();
                
                for (int i = 0; i < visualQualityDropDownOptionLocalizationKeys.Length; ++i)
                {
                    optionList.Add(LanguageManager.Instance.GetTextValue(visualQualityDropDownOptionLocalizationKeys[i]));
                }
                
                visualQualityDropDown.AddOptions(optionList);

                visualQualityDropDown.SetValueWithoutNotify((int)generalSettingsMenuModel.VisualQualitySetting);
            }
            
            if (whiteboardSensitivityDropDown != null)
            {
                whiteboardSensitivityDropDown.ClearOptions();
                
                List<string> optionList = new List<string>();
                
                for (int i = 0; i < whiteboardSensitivityDropDownOptionLocalizationKeys.Length; ++i)
                {
                    optionList.Add(LanguageManager.Instance.GetTextValue(whiteboardSensitivityDropDownOptionLocalizationKeys[i]));
                }
                
                whiteboardSensitivityDropDown.AddOptions(optionList);

                // Maps the boolean model value onto the two options: true selects index 0 and
                // false selects index 1, the reverse of the mapping in
                // OnWhiteboardSensitivityChanged.
                if (generalSettingsMenuModel.WhiteboardHighSensitivity)
                {
                    whiteboardSensitivityDropDown.SetValueWithoutNotify(0);
                }
                else
                {
                    whiteboardSensitivityDropDown.SetValueWithoutNotify(1);
                }
            }
            
            if (screenshotResolutionDropDown != null)
            {
                screenshotResolutionDropDown.ClearOptions();
                
                List<string> optionList = new List<string>();

                for (int i = 0; i < screenshotResolutionDropDownOptionLocalizationKeys.GetLength(0); ++i)
                {
                    // Guards the [i, 1] fallback access; a table with fewer than two columns adds
                    // no options at all.
                    if (screenshotResolutionDropDownOptionLocalizationKeys.GetLength(1) >= 2)
                    {
                        string localizedStr = LanguageManager.Instance.GetTextValue(screenshotResolutionDropDownOptionLocalizationKeys[i, 0]);

                        // Falls back to the plain label in column 1 when no localized text comes
                        // back, so the option is never blank.
                        if (string.IsNullOrEmpty(localizedStr))
                        {
                            optionList.Add(screenshotResolutionDropDownOptionLocalizationKeys[i, 1]);
                        }
                        else
                        {
                            optionList.Add(localizedStr);
                        }
                    }
                }

                // Only these five devices get the extra high-performance rows and the detail text.
                // For example, on Vive the options become 1080P, 2K, 4K (indices 0 to 2); on any
                // other device only 1080P and 2K (indices 0 and 1) are listed.
                if (VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Sunrise
                 || VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Vive
                 || VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.VivePro
                 || VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.VivePro2
                 || VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Horus)
                {
                    for (int i = 0; i < screenshotResolutionDropDownOptionHighPerformanceLocalizationKeys.GetLength(0); ++i)
                    {
                        if (screenshotResolutionDropDownOptionHighPerformanceLocalizationKeys.GetLength(1) >= 2)
                        {
                            string localizedStr = LanguageManager.Instance.GetTextValue(screenshotResolutionDropDownOptionHighPerformanceLocalizationKeys[i, 0]);

                            if (string.IsNullOrEmpty(localizedStr))
                            {
                                optionList.Add(screenshotResolutionDropDownOptionHighPerformanceLocalizationKeys[i, 1]);
                            }
                            else
                            {
                                optionList.Add(localizedStr);
                            }
                        }
                    }
                    
                    generalSettingsMenuView.DisplayScreenshotResolutionDetailText(true);
                }
                else
                {
                    generalSettingsMenuView.DisplayScreenshotResolutionDetailText(false);
                }
                
                // Options are added only after both tables are handled, so the base rows always
                // come before the high-performance rows.
                screenshotResolutionDropDown.AddOptions(optionList);

                // The saved ScreenshotResolutionType is cast to an index into the combined list,
                // so its enum order must follow the base-then-high-performance order built above.
                screenshotResolutionDropDown.SetValueWithoutNotify((int)generalSettingsMenuModel.ScreenshotResolutionSetting);
            }
            
            // Added on every enable and removed in OnDisable, so exactly one handler is active
            // while the page is visible.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
            
            // Telemetry
            EventBus.TriggerEvent(new TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel.VR_Page_Menu_Settings_General));
        }

        protected virtual void OnDisable()
        {
            // Removing the listener first stops settings events from updating the view while it is
            // being disabled.
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);

            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));

            // Each open dropdown is closed on disable without checking IsExpanded, unlike
            // OnPageScrolled and HideAllDropDown, so none stays open over a hidden page.
            if (nameCardDropDown != null)
            {
                nameCardDropDown.HideDropDown();
            }
            
            if (visualQualityDropDown != null)
            {
                visualQualityDropDown.HideDropDown();
            }
            
            if (whiteboardSensitivityDropDown != null)
            {
                whiteboardSensitivityDropDown.HideDropDown();
            }
            
            if (screenshotResolutionDropDown != null)
            {
                screenshotResolutionDropDown.HideDropDown();
            }
        }

        /// <summary>
        /// Refreshes only three toggles when a setting changes from outside this page; the view is
        /// updated from the model's current value, not from data in the event, and all other
        /// setting ids are ignored.
        /// </summary>
        private void OnPDSSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.AlwaysAskWhenLeaveMeeting)
            {
                generalSettingsMenuView.ToggleAlwaysAskWhenLeaveMeeting(generalSettingsMenuModel.AlwaysAskWhenLeaveMeeting);
            }
            else if (theEvent.settingItemId == SettingsItemId.AlwaysAskWhenQuittingApp)
            {
                generalSettingsMenuView.ToggleAlwaysAskWhenQuittingApp(generalSettingsMenuModel.AlwaysAskWhenQuittingApp);
            }
            else if (theEvent.settingItemId == SettingsItemId.VersionCheck)
            {
                generalSettingsMenuView.ToggleAlwaysAskVersionCheck(generalSettingsMenuModel.AlwaysAskVersionCheck);
            }
        }
        
        #region Message Methods
        
        public void OnSyncMenuAutoClosePressed()
        {
        }

        public void OnPanelDefaultSizeSelected(int percentage)
        {
        }
        
        public void OnAutoClosePanelPressed()
        {
        }

        public void OnNameplateCardSettingChanged(int index)
        {
            // The dropdown index is cast straight to the enum, following the order of
            // nameCardDropDownOptionLocalizationKeys; telemetry records the same mode.
            generalSettingsMenuModel.NameplateCardSetting = (NameCardController.VisibilityMode)index;
            
            // Telemetry
            EventBus.TriggerEvent(new TelemetrySetNameCardModeEvent((NameCardController.VisibilityMode)index));
        }
        
        public void OnVisualQualityChanged(int index)
        {
            // Compares first so that picking the current quality again does not call
            // QualityUtils.SetVisualQuality; for example, choosing index 1 while the setting is
            // already the value 1 does nothing.
            if ((VisualQuality)index != generalSettingsMenuModel.VisualQualitySetting)
            {
                generalSettingsMenuModel.VisualQualitySetting = (VisualQuality)index;
                
                // Applied right after the model is updated, so the stored value and the active
                // quality change together.
                QualityUtils.SetVisualQuality((VisualQuality)index);
            }
        }
        
        public void OnLowQualityModePressed()
        {
        }
        
        public void OnScreenshotResolutionChanged(int index)
        {
            // The index follows the combined option list built in OnEnable, so a 4K choice (index
            // 2) can only come from devices that listed it.
            generalSettingsMenuModel.ScreenshotResolutionSetting = (SavedData.ScreenshotResolutionType)index;
        }
        
        public void OnAlwaysAskWhenLeaveMeetingPressed()
        {
            // Every toggle handler follows this pattern: flip the model flag, then show the new
            // value in the view so both stay in step.
            generalSettingsMenuModel.AlwaysAskWhenLeaveMeeting = !generalSettingsMenuModel.AlwaysAskWhenLeaveMeeting;
            // The view reads back from the model rather than flipping its own state, so it shows
            // the stored value even if the model setter changes it.
            generalSettingsMenuView.ToggleAlwaysAskWhenLeaveMeeting(generalSettingsMenuModel.AlwaysAskWhenLeaveMeeting);
        }
        
        public void OnAlwaysAskWhenQuittingAppPressed()
        {
            generalSettingsMenuModel.AlwaysAskWhenQuittingApp = !generalSettingsMenuModel.AlwaysAskWhenQuittingApp;
            generalSettingsMenuView.ToggleAlwaysAskWhenQuittingApp(generalSettingsMenuModel.AlwaysAskWhenQuittingApp);
        }
        
        public void OnParticipantActivityNotificationPressed()
        {
            // Same flip-then-show pattern, so one press inverts the stored flag exactly once.
            generalSettingsMenuModel.ParticipantActivityNotification = !generalSettingsMenuModel.ParticipantActivityNotification;
            generalSettingsMenuView.ToggleParticipantActivityNotification(generalSettingsMenuModel.ParticipantActivityNotification);
        }
        
        public void OnAlwaysAskWhenDetectDifferentHeightPressed()
        {
            generalSettingsMenuModel.AlwaysAskWhenDetectDifferentHeight = !generalSettingsMenuModel.AlwaysAskWhenDetectDifferentHeight;
            generalSettingsMenuView.ToggleAlwaysAskWhenDetectDifferentHeight(generalSettingsMenuModel.AlwaysAskWhenDetectDifferentHeight);
        }
        
        public void OnFacialTrackingPressed()
        {
            // The new facial tracking value is read back from the model after flipping, not
            // computed locally.
            generalSettingsMenuModel.FacialTracking = !generalSettingsMenuModel.FacialTracking;
            generalSettingsMenuView.ToggleFacialTracking(generalSettingsMenuModel.FacialTracking);
        }
        
        public void OnAlwaysAskVersionCheckPressed()
        {
            // Matches the VersionCheck case in OnPDSSettingsChanged, which refreshes this toggle
            // when the setting changes from outside.
            generalSettingsMenuModel.AlwaysAskVersionCheck = !generalSettingsMenuModel.AlwaysAskVersionCheck;
            generalSettingsMenuView.ToggleAlwaysAskVersionCheck(generalSettingsMenuModel.AlwaysAskVersionCheck);
        }
        
        public void OnAlwaysAskWhenClearWhiteboardCanvasPressed()
        {
            // Flips the stored flag and shows the result.
            generalSettingsMenuModel.AlwaysAskWhenClearWhiteboardCanvas = !generalSettingsMenuModel.AlwaysAskWhenClearWhiteboardCanvas;
            generalSettingsMenuView.ToggleAlwaysAskWhenClearWhiteboardCanvas(generalSettingsMenuModel.AlwaysAskWhenClearWhiteboardCanvas);
        }
        
        public void OnAlwaysAskWhenDeleteWhiteboardPressed()
        {
            generalSettingsMenuModel.AlwaysAskWhenDeleteWhiteboard = !generalSettingsMenuModel.AlwaysAskWhenDeleteWhiteboard;
            generalSettingsMenuView.ToggleAlwaysAskWhenDeleteWhiteboard(generalSettingsMenuModel.AlwaysAskWhenDeleteWhiteboard);
        }
        
        public void OnHandTrackingressed()
        {
            // Flips the hand tracking flag in the model and mirrors it in the view.
            generalSettingsMenuModel.HandTracking = !generalSettingsMenuModel.HandTracking;
            generalSettingsMenuView.ToggleHandTracking(generalSettingsMenuModel.HandTracking);
        }
        
        public void OnWhiteboardSensitivityChanged(int index)
        {
            // Only indices 0 and 1 change the setting: 0 sets high sensitivity and 1 sets low. Any
            // other index leaves the model unchanged.
            if (index == 0)
            {
                generalSettingsMenuModel.WhiteboardHighSensitivity = true;
            }
            else if (index == 1)
            {
                generalSettingsMenuModel.WhiteboardHighSensitivity = false;
            }
        }

        /// <summary>
        /// Closes only the dropdowns that are currently expanded, so an expanded list does not stay
        /// open while the page content moves under it.
        /// </summary>
        public void OnPageScrolled()
        {
            if (nameCardDropDown != null)
            {
                if (nameCardDropDown.IsExpanded())
                {
                    nameCardDropDown.HideDropDown();
                }
            }
            
            if (visualQualityDropDown != null)
            {
                if (visualQualityDropDown.IsExpanded())
                {
                    visualQualityDropDown.HideDropDown();
                }
            }
            
            if (whiteboardSensitivityDropDown != null)
            {
                if (whiteboardSensitivityDropDown.IsExpanded())
                {
                    whiteboardSensitivityDropDown.HideDropDown();
                }
            }
            
            if (screenshotResolutionDropDown != null)
            {
                if (screenshotResolutionDropDown.IsExpanded())
                {
                    screenshotResolutionDropDown.HideDropDown();
                }
            }
        }

        /// <summary>
        /// Does the same checks as OnPageScrolled and can be called from outside to close every
        /// open dropdown on this page.
        /// </summary>
        public void HideAllDropDown()
        {
            if (nameCardDropDown != null)
            {
                if (nameCardDropDown.IsExpanded())
                {
                    nameCardDropDown.HideDropDown();
                }
            }
            
            if (visualQualityDropDown != null)
            {
                if (visualQualityDropDown.IsExpanded())
                {
                    visualQualityDropDown.HideDropDown();
                }
            }
            
            if (whiteboardSensitivityDropDown != null)
            {
                if (whiteboardSensitivityDropDown.IsExpanded())
                {
                    whiteboardSensitivityDropDown.HideDropDown();
                }
            }
            
            if (screenshotResolutionDropDown != null)
            {
                if (screenshotResolutionDropDown.IsExpanded())
                {
                    screenshotResolutionDropDown.HideDropDown();
                }
            }
        }

        public void GoToScreenshotResolutionSection()
        {
            // Passes the call on to the view, which owns the scroll position.
            generalSettingsMenuView.GoToScreenshotResolutionSection();
        }

        public void OnPodressed()
        {
            // Flips the Pod flag in the model and mirrors it in the view, like the other toggle
            // handlers.
            generalSettingsMenuModel.Pod = !generalSettingsMenuModel.Pod;
            generalSettingsMenuView.TogglePod(generalSettingsMenuModel.Pod);
        }
        #endregion
    }
}

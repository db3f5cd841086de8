/*
 * Backs the general settings menu. Most properties pass straight through to PDSSettingsUtils
 * getters and savers, so their values persist. SyncMenuAutoClose, PanelDefaultSizePercentage,
 * AutoClosePanel and LowQualityMode are kept only in fields. Changing visual quality or facial
 * tracking raises a RestartAppEvent. Its boolean is computed against the snapshot that
 * SaveDataBeforeChanged takes, so that method must run before the menu edits those settings.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Settings;
using VRMeeting.SavedData;

namespace VRMeeting.Menu
{
    public class PDSGeneralSettingsMenuModel
    {
        /// <summary>
        /// Snapshot from SaveDataBeforeChanged; it is false until that method runs.
        /// </summary>
        private bool originalFacialTracking;
        /// <summary>
        /// Snapshot from SaveDataBeforeChanged; it holds the enum's default value until that method
        /// runs.
        /// </summary>
        private VisualQuality originalVisualQuality;
        private bool syncMenuAutoClose;
        /// <summary>
        /// Accepts any int; no percentage range is checked here.
        /// </summary>
        private int panelDefaultSizePercentage;
        private bool autoClosePanel;
        private bool lowQualityMode;

        public bool SyncMenuAutoClose
        {
            get
            {
                return syncMenuAutoClose;
            }
            set
            {
                syncMenuAutoClose = value;
            }
        }

        public int PanelDefaultSizePercentage
        {
            get
            {
                return panelDefaultSizePercentage;
            }
            set
            {
                panelDefaultSizePercentage = value;
            }
        }

        public bool AutoClosePanel
        {
            get
            {
                return autoClosePanel;
            }
            set
            {
                autoClosePanel = value;
            }
        }
        public NameCardController.VisibilityMode NameplateCardSetting
        {
            get
            {
                return PDSSettingsUtils.GetNameplateCard();
            }
            set
            {
                PDSSettingsUtils.SaveNameplateCard(value, true);
            }
        }

        public VisualQuality VisualQualitySetting
        {
            get
            {
                return PDSSettingsUtils.GetVisualQuality();
            }
            set
            {
                // The value is saved before any restart event is raised, so listeners read the new
                // setting.
                PDSSettingsUtils.SaveVisualQuality(value, true);

                // On every other headset the new quality is saved and no RestartAppEvent is raised
                // at all.
                if (IsDeviceAIO())
                {
                    // The event's flag is true only when the choice crosses the LOW boundary
                    // relative to the snapshot. LOW to LOW gives false, LOW to non-LOW gives true,
                    // and non-LOW to LOW gives true. Moving between two non-LOW qualities gives
                    // false.
                    if (value == VisualQuality.LOW)
                    {
                        if (originalVisualQuality == VisualQuality.LOW)
                        {
                            EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(RestartAppEvent.RestartAppReason.ChangeVisualQuality, false));
                        }
                        else
                        {
                            EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(RestartAppEvent.RestartAppReason.ChangeVisualQuality, true));
                        }
                    }
                    else
                    {
                        if (originalVisualQuality == VisualQuality.LOW)
                        {
                            EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(RestartAppEvent.RestartAppReason.ChangeVisualQuality, true));
                        }
                        else
                        {
                            EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(RestartAppEvent.RestartAppReason.ChangeVisualQuality, false));
                        }
                    }
                }
            }
        }

        public ScreenshotResolutionType ScreenshotResolutionSetting
        {
            get
            {
                return PDSSettingsUtils.GetScreenshotResolution();
            }
            set
            {
                PDSSettingsUtils.SaveScreenshotResolution(value, true);
            }
        }

        public bool LowQualityMode
        {
            get
            {
                return lowQualityMode;
            }
            set
            {
                lowQualityMode = value;
            }
        }

        public bool ParticipantActivityNotification
        {
            get
            {
                return PDSSettingsUtils.GetParticipantActivityNotification();
            }
            set
            {
                PDSSettingsUtils.SaveParticipantActivityNotification(value, true);
            }
        }

        public bool AlwaysAskWhenLeaveMeeting
        {
            get
            {
                return PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting();
            }
            set
            {
                PDSSettingsUtils.SaveAlwaysAskWhenLeaveMeeting(value, true);
            }
        }

        public bool AlwaysAskWhenQuittingApp
        {
            get
            {
                return PDSSettingsUtils.GetAlwaysAskWhenQuittingApp();
            }
            set
            {
                PDSSettingsUtils.SaveAlwaysAskWhenQuittingApp(value, true);
            }
        }

        public bool AlwaysAskWhenDetectDifferentHeight
        {
            get
            {
                return PDSSettingsUtils.GetAlwaysAskWhenDetectDifferentHeight();
            }
            set
            {
                PDSSettingsUtils.SaveAlwaysAskWhenDetectDifferentHeight(value, true);
            }
        }

        public bool FacialTracking
        {
            get
            {
                return PDSSettingsUtils.GetFacialTracking();
            }
            set
            {
                // An event is raised on every set, even when the value is unchanged. Example with
                // snapshot true: setting false raises flag true, and setting true again raises
                // flag false.
                PDSSettingsUtils.SaveFacialTracking(value, true);

                if (originalFacialTracking == value)
                {
                    EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(RestartAppEvent.RestartAppReason.ChangeFacialTracking, false));
                }
                else
                {
                    EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(RestartAppEvent.RestartAppReason.ChangeFacialTracking, true));
                }
            }
        }

        public bool AlwaysAskVersionCheck
        {
            get
            {
                return PDSSettingsUtils.GetAlwaysAskVersionCheck();
            }
            set
            {
                PDSSettingsUtils.SaveAlwaysAskVersionCheck(value, true);
            }
        }

        public bool AlwaysAskWhenClearWhiteboardCanvas
        {
            get
            {
                return PDSSettingsUtils.GetAlwaysAskWhenClearWhiteboardCanvas();
            }
            set
            {
                PDSSettingsUtils.SaveAlwaysAskWhenClearWhiteboardCanvas(value, true);
            }
        }

        public bool AlwaysAskWhenDeleteWhiteboard
        {
            get
            {
                return PDSSettingsUtils.GetAlwaysAskWhenDeleteWhiteboard();
            }
            set
            {
                PDSSettingsUtils.SaveAlwaysAskWhenDeleteWhiteboard(value, true);
            }
        }

        public bool WhiteboardHighSensitivity
        {
            get
            {
                return PDSSettingsUtils.GetWhiteboardHighSensitivity();
            }
            set
            {
                PDSSettingsUtils.SaveWhiteboardHighSensitivity(value, true);
            }
        }

        public bool HandTracking
        {
            get
            {
                return PDSSettingsUtils.GetHandTracking();
            }
            set
            {
                PDSSettingsUtils.SaveHandTracking(value, true);
            }
        }

        public bool Pod
        {
            get
            {
                return PDSSettingsUtils.GetPod();
            }
            set
            {
                PDSSettingsUtils.SavePod(value, true);
            }
        }

        /// <summary>
        /// Reads through the properties, so the snapshot comes from stored settings and not from
        /// fields. Call it when the menu opens, before any edit; otherwise the comparisons run
        /// against stale or default values.
        /// </summary>
        public void SaveDataBeforeChanged()
        {
            originalFacialTracking = FacialTracking;
            originalVisualQuality = VisualQualitySetting;
        }

        /// <summary>
        /// Only Focus, Sunrise and Hubble return true; every other VRHeadSetDevice value returns
        /// false.
        /// </summary>
        private bool IsDeviceAIO()
        {
            VRHeadSetDevice device = VRSystem.instance.CurrentHeadSetDevice;
            switch (device)
            {
                case VRHeadSetDevice.Focus:
                case VRHeadSetDevice.Sunrise:
                case VRHeadSetDevice.Hubble:
                    return true;
                default:
                    return false;
            }
        }

        public PDSGeneralSettingsMenuModel()
        {
        }

        ~PDSGeneralSettingsMenuModel()
        {
        }
    }
}

/*
 * Toggles one serialized root object and reports each real show or hide through a callback. The
 * two extra buttons only raise viewer-mode events on the EventBus and do not touch the panel
 * themselves.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.ViewerMode;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The 2D viewer's settings panel: opened by the settings button, closed by its back button or by the canvas;
    /// tells the canvas when it shows or hides (the view camera stops while it covers the screen). Its send log and
    /// tutorial buttons ask the canvas for its send-log page and its action tutorial (the canvas then closes the panel).
    /// </summary>
    public class ViewerSettingsPanelController : MonoBehaviour
    {
        /// <summary>
        /// Called with the new state only when the panel actually changes visibility.
        /// </summary>
        public Action<bool> uiActiveCallback;

        [SerializeField]
        private GameObject panelRoot;

        public bool IsSettingsUiVisible
        {
            // Uses activeSelf, so it reports the root's own flag even if a parent is inactive.
            get { return panelRoot != null && panelRoot.activeSelf; }
        }

        public void SetPanelActive(bool value)
        {
            // A missing root or an unchanged state returns early, so repeated calls never fire
            // uiActiveCallback twice for the same state.
            if (panelRoot == null || panelRoot.activeSelf == value)
            {
                return;
            }
            panelRoot.SetActive(value);
            if (uiActiveCallback != null)
            {
                uiActiveCallback(value);
            }
        }

        public void OnBackButtonClick()
        {
            SetPanelActive(false);
        }

        public void OnSendLogButtonClick()
        {
            // Only raises the event; this panel stays open until SetPanelActive(false) is called.
            EventBus.TriggerEvent(new ViewerModeOpenSendLogEvent());
        }

        public void OnTutorialButtonClick()
        {
            EventBus.TriggerEvent(new ViewerModeOpenTutorialEvent());
        }
    }
}

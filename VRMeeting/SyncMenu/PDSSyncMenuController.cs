/*
 * Menu controller that turns its view to face the head before the base open, toggles its two wedge
 * objects, and raises an event bus event for each panel button. A wedge toggle announces its new
 * state with an open or a close event. A panel button first reports a telemetry opening when no
 * controller of that panel exists, then raises the panel's open event with the pressing hand and
 * this menu's object.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;
using VRMeeting.PDS.UI.Panel;

namespace VRMeeting.SyncMenu
{
    /// <summary>
    /// The sync menu (the in-room main menu): opens facing the user's head and closes with its close animation. Its left
    /// wedge holds the tool buttons, its right wedge the panel buttons; each wedge's button opens or closes it.
    /// </summary>
    public class PDSSyncMenuController : MenuController
    {
        public bool useAudio = true;
        public AudioUiController.AudioType audioType = AudioUiController.AudioType.SyncMenu;

        [SerializeField] private GameObject leftWedge;
        [SerializeField] private GameObject rightWedge;

        private PDSSyncMenuView syncMenuView;

        protected override void SetMenuView(MenuView view)
        {
            // A view of any other type leaves this null, and Open then skips facing the head.
            syncMenuView = view as PDSSyncMenuView;
        }

        protected override void CreateMenuModel()
        {
        }

        public override void Open(Action openCompleteCallback = null)
        {
            if (syncMenuView != null)
            {
                // Turned before the base Open so the menu is already facing the head when it
                // opens.
                syncMenuView.FaceHmd();
            }
            base.Open(openCompleteCallback);
        }

        public void OpenCloseLeftWedge(Hand hand, InputInfo info)
        {
            OpenCloseWedge<PDSOpenLeftWedgeEvent, PDSCloseLeftWedgeEvent>(leftWedge);
        }

        public void OpenCloseRightWedge(Hand hand, InputInfo info)
        {
            OpenCloseWedge<PDSOpenRightWedgeEvent, PDSCloseRightWedgeEvent>(rightWedge);
        }

        private static void OpenCloseWedge<TOpen, TClose>(GameObject wedge) where TOpen : new() where TClose : new()
        {
            // Toggles the wedge and picks the event from its new state: an inactive wedge becomes
            // active and raises TOpen, and an active one is hidden and raises TClose. activeSelf
            // is the wedge's own flag, so this holds even under an inactive parent.
            wedge.SetActive(!wedge.activeSelf);
            if (wedge.activeSelf)
            {
                EventBus.TriggerEvent(new TOpen());
            }
            else
            {
                EventBus.TriggerEvent(new TClose());
            }
        }

        // The right wedge's panel buttons: the panel opens (or closes) beside the sync menu.
        public void OpenFileBrowserPanel(Hand hand, InputInfo info)
        {
            // The count is taken before the open event is raised, so it sees the panels as they
            // were before the press.
            CountOpening<PDSPanelFileBrowserController>(TelemetryOpenPanelFromSyncMenuEvent.PanelType.File);
            EventBus.TriggerEvent(new PDSOpenFileBrowserPanelEvent(hand, gameObject));
        }

        public void OpenVirtualDesktopPanel(Hand hand, InputInfo info)
        {
            CountOpening<PDSPanelVirtualDesktopController>(TelemetryOpenPanelFromSyncMenuEvent.PanelType.VirtualDesktop);
            EventBus.TriggerEvent(new PDSOpenVirtualDesktopPanelEvent(hand, gameObject));
        }

        public void OpenHostControlPanel(Hand hand, InputInfo info)
        {
            // The telemetry counts the host control panel's opening under RoomInfo (its "Enable host control" data point).
            CountOpening<PDSPanelHostControlController>(TelemetryOpenPanelFromSyncMenuEvent.PanelType.RoomInfo);
            EventBus.TriggerEvent(new PDSOpenHostControlPanelEvent(hand, gameObject));
        }

        public void OpenWhiteboardPanel(Hand hand, InputInfo info)
        {
            CountOpening<PDSPanelWhiteboardController>(TelemetryOpenPanelFromSyncMenuEvent.PanelType.Whiteboard);
            EventBus.TriggerEvent(new PDSOpenWhiteboardPanelEvent(hand, gameObject));
        }

        // A press opening its panel (not closing the one open) is reported to the telemetry.
        private static void CountOpening<TPanel>(TelemetryOpenPanelFromSyncMenuEvent.PanelType panel) where TPanel : PDSPanelBaseController
        {
            // FindObjectOfType only finds active objects, so an inactive panel counts as closed
            // and its opening is reported.
            if (FindObjectOfType<TPanel>() == null)
            {
                EventBus.TriggerEvent(new TelemetryOpenPanelFromSyncMenuEvent(panel));
            }
        }
    }
}

/*
 * Builds the virtual desktop panel by creating its controller, adding a conference-call view and
 * controller to its ConferenceCall child, wiring their fields and button clicks by name, and
 * adding the panel to the prefab manager's templates. The conference-call controller is wired only
 * after the view and the panel controller exist, because it references both.
 */
using UnityEngine;
using VRMeeting.PDS.UI.Panel;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The virtual desktop panel of the content-window system (the stack UI device's panel factory instantiates it when
    /// the sync menu's virtual desktop button is pressed): the panel with its status bar and its conference call part
    /// (the Teams and Zoom buttons, the dialog shown when every monitor is published), which knows its panel.
    /// </summary>
    internal static class VirtualDesktopPanelPrefab
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            // Panel creates the controller for the named panel and is given the controller's close
            // handler. The controller's game object is the root that every later child lookup
            // searches.
            PDSPanelVirtualDesktopController controller = Panel<PDSPanelVirtualDesktopController>("PDSPanelVirtualDesktop", c => c.OnCloseBtnPressUp);
            GameObject panel = controller.gameObject;

            GameObject conCall = Child(panel, "ConferenceCall");
            PDSPanelConferenceCallView view = conCall.AddComponent<PDSPanelConferenceCallView>();
            VRMeetingStart.Wire(view, "teamsBtnGo", Child(conCall, "TeamsBtn"));
            VRMeetingStart.Wire(view, "zoomBtnGo", Child(conCall, "ZoomBtn"));
            GameObject dialog = Child(conCall, "WarningDialog");
            // The warning dialog is deactivated here so it starts closed until the view shows it.
            dialog.SetActive(false);
            VRMeetingStart.Wire(view, "warningDialogGo", dialog);
            PDSPanelConferenceCallController conCallController = conCall.AddComponent<PDSPanelConferenceCallController>();
            VRMeetingStart.Wire(conCallController, "panelView", view);
            VRMeetingStart.Wire(conCallController, "virtualDesktopController", controller);
            // Both buttons are set up through Button before WireClicks attaches the controller's
            // handlers to them by child name.
            VRMeetingStart.Button(view.transform.Find("TeamsBtn").gameObject);
            VRMeetingStart.Button(view.transform.Find("ZoomBtn").gameObject);
            VRMeetingStart.WireClicks(conCall.transform, ("TeamsBtn", conCallController.OnTeamsBtnClick), ("ZoomBtn", conCallController.OnZoomBtnClick));
            // The dialog's yes button starts the call on a published monitor's window, its "not right now" button closes it.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(dialog, "YesBtn", "NotRightNowBtn"), ("YesBtn", conCallController.OnDialogYesBtnClick), ("NotRightNowBtn", conCallController.OnDialogNotRightNowBtnClick));

            // The panel factory's templates get the virtual desktop panel.
            HostControlPanelPrefab.AddPanelTemplate(prefabManager, panel);
        }
    }
}

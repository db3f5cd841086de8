/*
 * Lets the user choose between VR and non-VR viewing. On start it announces that the UI is ready,
 * and on enable it refreshes the texts. Each choice raises SelectVRNonVRModeEvent and then hides
 * the UI root through the base class. Hover and exit calls go straight to the view to toggle the
 * button highlights.
 */
using CommonComponent;
using static CommonComponent.EventBus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
//using VRMeeting.Audio;
//using VRMeeting.DataStructure;
//using VRMeeting.Devices;
//using VRMeeting.Devices.HTCCMV2NonVRMode;
//using VRMeeting.Events.Device;
//using VRMeeting.Events.Meeting;
using VRMeeting.Events.PDS;
//using VRMeeting.Events.Pro;
//using VRMeeting.Events.RTVW;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
//using VRMeeting.Pro;
//using VRMeeting.Room;
//using VRMeeting.Settings;
using VRMeeting.UserRole;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Controller for the VR / non-VR mode selection UI
    /// </summary>
    public class SelectVRNonVRModeStateCanvasController : ViewerModeCanvasController
    {
        private SelectVRNonVRModeStateCanvasView selectModeCanvasView;

        protected override void SetMenuView(MenuView view)
        {
            selectModeCanvasView = view as SelectVRNonVRModeStateCanvasView;
            // uiId belongs to the base class and is set here together with the view; its value is
            // used as it stands.
            uiId = 1;
        }

        protected override void CreateMenuModel()
        {
        }

        private void Start()
        {
            // Unity runs Start once, after the first OnEnable, so the ready event is raised after
            // the texts were first localized.
            EventBus.TriggerEvent(new VRNonVRModeUIReadyEvent());
        }

        private void OnDestroy()
        {
        }

        private void OnEnable()
        {
            selectModeCanvasView.ChangeLanguage();
        }

        public void OnVRClick()
        {
            Debug.Log("[SelectVRNonVRModeStateCanvasController::OnVRClick]");
            // The event's flag is false for VR and true for non-VR; the root is hidden only after
            // the event has been raised.
            EventBus.TriggerEvent(new SelectVRNonVRModeEvent(false));
            SetUiRootActive(false);
        }

        public void OnNonVRClick()
        {
            Debug.Log("[SelectVRNonVRModeStateCanvasController::OnNonVRClick]");
            // Same order as the VR choice: raise the event with true, then hide the root.
            EventBus.TriggerEvent(new SelectVRNonVRModeEvent(true));
            SetUiRootActive(false);
        }

        public void OnVRHover()
        {
            selectModeCanvasView.OnVRHover();
        }

        public void OnVRExit()
        {
            selectModeCanvasView.OnVRExit();
        }

        public void OnNonVRHover()
        {
            selectModeCanvasView.OnNonVRHover();
        }

        public void OnNonVRExit()
        {
            selectModeCanvasView.OnNonVRExit();
        }
    }
}

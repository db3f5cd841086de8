/*
 * Adds a PersonalOffice object under the landing prefab. Its NewLobbyPersonalOfficeController is
 * wired to a root object, the root's canvas group and a button, and the button's click calls the
 * controller's join handler. The controller sits on the parent of the root it controls, so hiding
 * or deactivating the root does not deactivate the controller.
 */
using UnityEngine;
using VRMeeting.NewLobby;

namespace VRMeeting.Start
{
    /// <summary>
    /// The landing menu's own-office part (NewLobbyPersonalOfficeController, a landing menu beside the meeting list):
    /// its root with the canvas group and the office button.
    /// </summary>
    public static class PersonalOfficeButtonPrefab
    {
        public static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject office = new GameObject("PersonalOffice");
            // Passing false keeps the new object's local transform at its defaults under the
            // landing prefab.
            office.transform.SetParent(prefabManager.NewLobbyMenuPrefabsCategory.landingPrefab.transform, false);
            NewLobbyPersonalOfficeController controller = office.AddComponent<NewLobbyPersonalOfficeController>();
            GameObject root = new GameObject("PersonalOfficeRoot");
            root.transform.SetParent(office.transform, false);
            GameObject button = new GameObject("PersonalOfficeBtn");
            button.transform.SetParent(root.transform, false);
            VRMeetingStart.Wire(controller, "personalOfficeRoot", root);
            VRMeetingStart.Wire(controller, "personalOfficeCanvasGroup", root.AddComponent<CanvasGroup>());
            // The field holds the component that Button returns for the new object.
            VRMeetingStart.Wire(controller, "personalOfficeBtn", VRMeetingStart.Button(button));
            // Clicks are matched by name under root, so PersonalOfficeBtn here must match the name
            // given to the button above.
            VRMeetingStart.WireClicks(root.transform, ("PersonalOfficeBtn", controller.OnJoinPersonalOfficeBtnClicked));
        }
    }
}

/*
 * Completes two in-meeting menu templates in place: the request card held by the prefab manager,
 * and the waiting card from the in-meeting prefab settings loaded from Resources. The request
 * card's view comes from CardView, which builds the requester's name, prompt text and avatar icon
 * parts for any subclass of the request view. Each card's controller is then tied to its buttons
 * by child name.
 */
using TMPro;
using UnityEngine;
using VRMeeting.InMeetingPrefabs;
using VRMeeting.PDS.UI;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The request-control panels of the content windows: the one shown to a window's owner when someone asks for
    /// control (requester's name and avatar icon, accept and reject), and the one the asker waits behind.
    /// </summary>
    internal static class RequestControlPrefabs
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject request = prefabManager.MenuPrefabsCategory.requestWindowControlUiPrefab;
            PDSRequestWindowControlUiView view = CardView<PDSRequestWindowControlUiView>(request);
            PDSRequestWindowControlUiController controller = request.AddComponent<PDSRequestWindowControlUiController>();
            VRMeetingStart.Wire(controller, "menuView", view);
            // The child named cancelBtn calls OnRejectBtnClick, so cancel on the owner's card
            // rejects the request.
            VRMeetingStart.WireClicks(request.transform, ("acceptBtn", controller.OnAcceptBtnClick), ("cancelBtn", controller.OnRejectBtnClick));

            // Resources.Load returns null when no asset of that type is at the path, and the next
            // line then throws before the waiting card is touched.
            InMeetingPrefabSettings inMeeting = Resources.Load<InMeetingPrefabSettings>("PrefabSettings/InMeetingPrefabSettings");
            GameObject waiting = inMeeting.MenuPrefabsCategory.waitingRequestWindowControlUiPrefab;
            PDSWaitingRequestWindowControlUiView waitingView = waiting.AddComponent<PDSWaitingRequestWindowControlUiView>();
            VRMeetingStart.Wire(waitingView, "descText", Child(waiting, "DescText").AddComponent<TextMeshPro>());
            PDSWaitingRequestWindowControlUiController waitingController = waiting.AddComponent<PDSWaitingRequestWindowControlUiController>();
            // Its cancel button (the view's cancel text is its label) takes the request back.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(waiting, "cancelBtn"), ("cancelBtn", waitingController.OnCancelBtnClick));
        }

        /// <summary>The request card's view (a window's or a 3D model's): the requester's name and avatar icon.</summary>
        internal static T CardView<T>(GameObject request) where T : PDSRequestWindowControlUiView
        {
            // T only narrows the return type. The same named fields are linked on any subclass of
            // the request view.
            T view = request.AddComponent<T>();
            VRMeetingStart.Wire(view, "requesterName", Child(request, "RequesterName").AddComponent<TextMeshPro>());
            VRMeetingStart.Wire(view, "someoneRequestControlText", Child(request, "SomeoneRequestControlText").AddComponent<TextMeshPro>());
            GameObject avatarIcon = Child(request, "AvatarIcon");
            SpriteRenderer iconRenderer = avatarIcon.AddComponent<SpriteRenderer>();
            // Each call makes a new material set as sharedMaterial, so each card template holds
            // its own AvatarIconMaterial instance.
            iconRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "AvatarIconMaterial" };
            VRMeetingStart.Wire(view, "avatarIcon", iconRenderer);
            // Both the icon object and the DefaultAvatarIcon child are handed to the view,
            // alongside the icon's renderer.
            VRMeetingStart.Wire(view, "avatarIconGo", avatarIcon);
            VRMeetingStart.Wire(view, "defaultAvatarIconGo", Child(request, "DefaultAvatarIcon"));
            return view;
        }
    }
}

/*
 * Builds three menu prefabs from empty objects and hands each to the component that shows it. The
 * interaction menu goes to a new interaction menu manager on the root, and the private talk menu
 * to a new private talk manager on the root. When the room state canvas loads from Resources, a
 * viewer menu goes to that canvas's controller. The interaction menu's controller sits on its
 * root, while its hit box and hover events sit on a child view. Its private talk button feeds both
 * its own hover look and the menu's hover logic. MenuWithAvatarIcon builds a menu-plus-view pair
 * with an avatar sprite, used here for the private talk menu.
 */
using UnityEngine;
using VRMeeting.InteractionMenu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Menu.PrivateTalk;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.PrivateTalk;

namespace VRMeeting.Start
{
    /// <summary>
    /// The private talk managers of the app root with their menu prefabs: the interaction menu shown when pointing at
    /// another avatar (its private talk button invites) and the private talk menu (invite, accept or decline, hold, end).
    /// The private talk menu shows the other user's avatar snapshot (the snapshot manager of the root, AvatarSnapshots).
    /// The viewer's in-room canvas hands out its 2D private talk menu in non-VR mode.
    /// </summary>
    internal static class PrivateTalkPrefabs
    {
        public static void AddTo(GameObject root)
        {
            GameObject interactionMenu = UnityHost.NewPrefab("InteractionMenu");
            GameObject interactionView = new GameObject("InteractionMenuView");
            interactionView.transform.SetParent(interactionMenu.transform, false);
            interactionView.AddComponent<InteractionMenuView>();
            InteractionMenuController interaction = interactionMenu.AddComponent<InteractionMenuController>();
            // privateTalkButton is looked up by name under the menu root, both here and below
            // where its InteractButton is taken.
            VRMeetingStart.WireClicks(interactionMenu.transform, ("privateTalkButton", interaction.ShowPrivateTalkMenu));
            // What the laser pointers hit of the menu (on the UI layer): while one is on it the menu stays open, when it
            // leaves the menu closes a moment later.
            interactionView.layer = LayerMask.NameToLayer("UI");
            // The box is 0.4 wide, 0.3 high and 0.01 deep around the view's origin.
            interactionView.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.01f);
            CommonComponent.HoverInteractable menuHover = interactionView.AddComponent<CommonComponent.HoverInteractable>();
            // Enter, stay and exit each go to a separate controller method, so the controller is
            // called on every stay event as well as on entry and exit.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(menuHover.everySingleHandHoverEnterEvents, interaction.OnHoverEnterMenu);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(menuHover.everySingleHandHoverStayEvents, interaction.OnHoverStayMenu);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(menuHover.everySingleHandHoverExitEvents, interaction.OnHoverExitMenu);
            // Its private talk button, low on the menu just in front of it (towards the user): a UI-layer box (off while the
            // button is disabled) whose hover shows the button hovered and keeps the menu open, and whose trigger press
            // presses the button for the pressing hand.
            InteractButton privateTalk = interactionMenu.transform.Find("privateTalkButton").GetComponent<InteractButton>();
            // At y −0.08 and z −0.01 the button sits below the menu's centre and just in front of
            // it. Its 0.16 by 0.06 box is handed to the button as btnCollider.
            privateTalk.transform.localPosition = new Vector3(0f, -0.08f, -0.01f);
            BoxCollider privateTalkBox = privateTalk.gameObject.AddComponent<BoxCollider>();
            privateTalkBox.size = new Vector3(0.16f, 0.06f, 0.01f);
            VRMeetingStart.Wire(privateTalk, "btnCollider", privateTalkBox);
            (CommonComponent.HoverInteractable buttonHover, CommonComponent.PressInteractable buttonPress) = VRMeetingStart.Pointable(privateTalk.gameObject);
            // The button's enter and exit events each get two listeners. Persistent listeners run
            // in the order added, so the button's own handler runs before the controller's.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(buttonHover.everySingleHandHoverEnterEvents, privateTalk.OnEverySingleHandHoverEnter);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(buttonHover.everySingleHandHoverExitEvents, privateTalk.OnEverySingleHandHoverExit);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(buttonHover.everySingleHandHoverEnterEvents, interaction.OnHoverEnterButton);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(buttonHover.everySingleHandHoverStayEvents, interaction.OnHoverStayButton);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(buttonHover.everySingleHandHoverExitEvents, interaction.OnHoverExitButton);
            // Only the trigger press down is handed to the button.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(buttonPress.triggerPressDownEvents, privateTalk.OnPressDown);
            // The manager is added to the root and holds the menu as its prefab, not as an
            // instance.
            VRMeetingStart.Wire(root.AddComponent<VRMeetingInteractionMenuManager>(), "interactionMenuPrefab", interactionMenu);

            // MenuWithAvatarIcon names the view child PrivateTalkMenuView, which is where the
            // three buttons are looked up next.
            GameObject privateTalkMenu = MenuWithAvatarIcon<PrivateTalkMenuView>("PrivateTalkMenu");
            PrivateTalkMenuController talk = privateTalkMenu.AddComponent<PrivateTalkMenuController>();
            // Both cancel buttons share one handler that takes no argument, so it cannot tell
            // which of them was pressed.
            VRMeetingStart.WireClicks(privateTalkMenu.transform.Find("PrivateTalkMenuView"), ("confirmButton", talk.OnConfirmButtonClicked),
                ("cancelButton", talk.OnCancelButtonClicked), ("cancelOnlyButton", talk.OnCancelButtonClicked));
            VRMeetingStart.Wire(root.AddComponent<VRMeetingPrivateTalkManager>(), "privateTalkMenuPrefab", privateTalkMenu);

            // When the canvas is not found, the whole viewer menu is skipped and nothing is
            // logged.
            GameObject canvas = Resources.Load<GameObject>("UIPrefab/OnlineRoomStateCanvas");
            if (canvas != null)
            {
                GameObject viewerMenu = UnityHost.NewPrefab("ViewerPrivateTalkMenu");
                GameObject viewerView = new GameObject("ViewerPrivateTalkMenuView");
                viewerView.transform.SetParent(viewerMenu.transform, false);
                viewerView.AddComponent<ViewerPrivateTalkMenuView>();
                ViewerPrivateTalkMenuController viewerTalk = viewerMenu.AddComponent<ViewerPrivateTalkMenuController>();
                // Its accept/hold, decline/end and cancel buttons, as the prefab's inspector wires them, each holding its label.
                foreach (string button in new[] { "confirmButton", "cancelButton", "cancelOnlyButton" })
                {
                    // Each button child gets a uGUI Button. Its label child, named as the button
                    // plus Text (confirmButton gives confirmButtonText), gets a TextMeshProUGUI
                    // linked to the view's field of that same name.
                    GameObject buttonObject = viewerView.transform.Find(button).gameObject;
                    buttonObject.AddComponent<UnityEngine.UI.Button>();
                    VRMeetingStart.Wire(viewerView.GetComponent<ViewerPrivateTalkMenuView>(), button + "Text", WindowsPrefabs.Child(buttonObject, button + "Text").AddComponent<TMPro.TextMeshProUGUI>());
                }
                VRMeetingStart.WireClicks(viewerView.transform, ("confirmButton", viewerTalk.OnConfirmButtonClicked),
                    ("cancelButton", viewerTalk.OnCancelButtonClicked), ("cancelOnlyButton", viewerTalk.OnCancelButtonClicked));
                // Its minimized view (phones and tablets) holds the other user's name and icon, hidden with it.
                GameObject minimum = VRMeetingStart.WireHidden(viewerTalk, "minimumViewRoot", viewerMenu);
                VRMeetingStart.Wire(viewerView.GetComponent<ViewerPrivateTalkMenuView>(), "minimumNameText", WindowsPrefabs.Child(minimum, "minimumNameText").AddComponent<TMPro.TextMeshProUGUI>());
                VRMeetingStart.Wire(viewerView.GetComponent<ViewerPrivateTalkMenuView>(), "minimumAvatarIconImage", WindowsPrefabs.Child(minimum, "minimumAvatarIconImage").AddComponent<UnityEngine.UI.Image>());
                // The viewer menu goes to the canvas's controller rather than to a manager on the
                // root.
                VRMeetingStart.Wire(canvas.GetComponent<OnlineRoomStateCanvasController>(), "viewerPrivateTalkMenuPrefab", viewerMenu);
            }
        }

        /// <summary>A menu prefab whose view shows the other user's avatar icon (a sprite with its material).</summary>
        internal static GameObject MenuWithAvatarIcon<TView>(string name) where TView : Component
        {
            GameObject menu = UnityHost.NewPrefab(name);
            GameObject view = new GameObject(name + "View");
            view.transform.SetParent(menu.transform, false);
            // The sprite renderer sits on its own AvatarIcon child of the view and gets a new
            // material with the Unlit/Transparent shader.
            SpriteRenderer avatarIcon = new GameObject("AvatarIcon").AddComponent<SpriteRenderer>();
            avatarIcon.transform.SetParent(view.transform, false);
            avatarIcon.material = new Material(Shader.Find("Unlit/Transparent"));
            // TView must have a member named avatarIconRenderer, since the renderer is linked by
            // that name.
            VRMeetingStart.Wire(view.AddComponent<TView>(), "avatarIconRenderer", avatarIcon);
            return menu;
        }
    }
}

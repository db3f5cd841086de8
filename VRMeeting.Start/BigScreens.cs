/*
 * Builds two big screens and a teleport floor when the online room state is about to be entered,
 * and destroys them when that state is left. It also fills the content window templates with a
 * cast sub menu. FillCastMenus works on prefab templates: for each of seven window templates it
 * adds the sub menu's view, controller and hidden cast and uncast button templates to the status
 * bar, and wires them together. The component listens for app state events only while enabled. Its
 * screens field holds the one built root, so entering the room twice builds nothing new.
 */
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDSBigScreen;
using VRMeeting.Teleport;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The big screens a window is cast to. In Unity the room scene holds a big screen controller per screen (its
    /// presenter name and the index preview animators), which register with the big screen device the online room state
    /// creates. The room states here enter the online room without loading a room scene, so this script on the app root
    /// builds the screens as the online room state is entered and takes them away when it is left, and with them the
    /// room's floor that the teleport arc (TeleporterIdleState) and the viewer's double click (NoneLanneVoMoveController)
    /// land on: a teleport area on the teleport layer, its top at the ground. FillCastMenus gives
    /// the picture, PDF, PPT, movie, desktop, web page and whiteboard windows' status bars the cast sub menu: a cast and an uncast button per screen.
    /// </summary>
    public class BigScreens : MonoBehaviour
    {
        // Two screens on the room's front wall.
        private static readonly Vector3[] ScreenPositions = { new Vector3(-2.5f, 2f, 6f), new Vector3(2.5f, 2f, 6f) };

        /// <summary>
        /// Each template must carry a PDSContentWindowBaseController, or GetComponent gives null
        /// and the next line throws; running this twice adds a second set of components to the same
        /// templates.
        /// </summary>
        internal static void FillCastMenus(VRMeetingPrefabManager prefabManager)
        {
            VRMeetingPrefabManager.PDSStackUiPrefabs windows = prefabManager.PDSStackUiPrefabsCategory;
            foreach (GameObject window in new[] { windows.pdsStackUiCntWinPicTemplate, windows.pdsStackUiCntWinPdfTemplate, windows.pdsStackUiCntWinPptTemplate, windows.pdsStackUiCntWinMovTemplate, windows.pdsStackUiCntWinVirtualDesktopTemplate, windows.pdsStackUiCntWinWebPageTemplate, windows.pdsStackUiCntWinWhiteboardTemplate })
            {
                PDSContentWindowBaseController windowController = window.GetComponent<PDSContentWindowBaseController>();
                PDSStatusBarBaseView barView = windowController.StatusBar.StatusBarView;
                GameObject subMenu = Child(barView.gameObject, "CastToScreenSubMenu");
                // The sub menu starts hidden; the status bar view reaches it through its
                // controller, which is wired last.
                subMenu.SetActive(false);
                PDSSelectCastScreenSubMenuView menuView = subMenu.AddComponent<PDSSelectCastScreenSubMenuView>();
                PDSSelectCastScreenSubMenuController controller = subMenu.AddComponent<PDSSelectCastScreenSubMenuController>();
                VRMeetingStart.Wire(controller, "parentContenWindow", windowController);
                VRMeetingStart.Wire(controller, "statusBarView", barView);
                VRMeetingStart.Wire(controller, "menuView", menuView);
                PDSCastScreenBtn castBtn = Child(subMenu, "CastScreenBtn").AddComponent<PDSCastScreenBtn>();
                // The button part the cast button enables and disables (a screen another window is cast to).
                VRMeetingStart.Button(castBtn.gameObject);
                VRMeetingStart.Wire(castBtn, "subMenuController", controller);
                PDSUnCastScreenBtn unCastBtn = Child(subMenu, "UnCastScreenBtn").AddComponent<PDSUnCastScreenBtn>();
                VRMeetingStart.Button(unCastBtn.gameObject);
                VRMeetingStart.Wire(unCastBtn, "subMenuController", controller);
                // Each button shows its screen's number (the number the screen's preview shows).
                VRMeetingStart.Wire(castBtn, "screenIndexTexts", new[] { Child(castBtn.gameObject, "IndexText").AddComponent<TextMeshProUGUI>() });
                VRMeetingStart.Wire(unCastBtn, "screenIndexTexts", new[] { Child(unCastBtn.gameObject, "IndexText").AddComponent<TextMeshProUGUI>() });
                // A press casts to the button's screen, or uncasts from it.
                VRMeetingStart.WireClicks(subMenu.transform, ("CastScreenBtn", castBtn.OnCastToScreenBtnClick), ("UnCastScreenBtn", unCastBtn.OnUnCastToScreenBtnClick));
                // The templates stay hidden; the sub menu shows their copies.
                castBtn.gameObject.SetActive(false);
                unCastBtn.gameObject.SetActive(false);
                // The view is given the two hidden buttons as the templates it copies per screen.
                VRMeetingStart.Wire(menuView, "castBtnTemplate", castBtn);
                VRMeetingStart.Wire(menuView, "unCastBtnTemplate", unCastBtn);
                VRMeetingStart.Wire(barView, "castToScreenSubMenu", controller);
            }
        }

        /// <summary>
        /// Root of the built screens and floor; it is null outside the online room, which is what
        /// lets the next entry build them again.
        /// </summary>
        private GameObject screens;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<GoingToEnterAppStateEvent>(OnGoingToEnterAppState);
            EventBus.StartListeningEvent<ExitedAppStateEvent>(OnExitedAppState);
        }

        /// <summary>
        /// Stops both handlers, so a disabled component neither builds nor destroys screens.
        /// </summary>
        private void OnDisable()
        {
            EventBus.StopListeningEvent<GoingToEnterAppStateEvent>(OnGoingToEnterAppState);
            EventBus.StopListeningEvent<ExitedAppStateEvent>(OnExitedAppState);
        }

        private void OnExitedAppState(ExitedAppStateEvent theEvent)
        {
            if (theEvent.stateJustExited == (int)VRMeetingStateEnum.OnlineRoomState && screens != null)
            {
                // Destroy takes effect at the end of the frame; clearing the field now lets the
                // next entry build a new set at once.
                Destroy(screens);
                screens = null;
            }
        }

        private void OnGoingToEnterAppState(GoingToEnterAppStateEvent theEvent)
        {
            // Skips every other state, and skips the online room when a set already exists.
            if (theEvent.stateToEnter != (int)VRMeetingStateEnum.OnlineRoomState || screens != null)
            {
                return;
            }

            GameObject root = new GameObject("BigScreens");
            // The root stays inactive while its parts are added and wired, so components on it run
            // Awake and OnEnable only once it is activated at the end, with their fields already
            // set.
            root.SetActive(false);
            PDSBigScreenAnimationHandler previews = root.AddComponent<PDSBigScreenAnimationHandler>();
            Animator[] previewAnimators = new Animator[ScreenPositions.Length];
            for (int i = 0; i < ScreenPositions.Length; i++)
            {
                // Names count from 1 while screenIndex counts from 0: i = 0 gives BigScreen1 at
                // (-2.5, 2, 6) with index 0.
                GameObject screen = Child(root, "BigScreen" + (i + 1));
                screen.transform.position = ScreenPositions[i];
                // Bigger than a window, and none of the sizes a window's scale menu gives, so a window cast there counts as cast.
                screen.transform.localScale = Vector3.one * 3f;
                PDSBigScreenController controller = screen.AddComponent<PDSBigScreenController>();
                VRMeetingStart.Wire(controller, "screenIndex", i);
                VRMeetingStart.Wire(controller, "bsAnimationHandler", previews);
                PDSBigScreenView view = Child(screen, "View").AddComponent<PDSBigScreenView>();
                VRMeetingStart.Wire(view, "presenterNameText", Child(view.gameObject, "PresenterName").AddComponent<TextMeshPro>());
                previewAnimators[i] = Child(screen, "IndexPreview").AddComponent<Animator>();
                previewAnimators[i].runtimeAnimatorController = new RuntimeAnimatorController();
            }
            // The animation handler gets one preview animator per screen, in screen index order.
            VRMeetingStart.Wire(previews, "previewAnimators", previewAnimators);
            GameObject floor = Child(root, "RoomFloor");
            // NameToLayer gives -1 when no layer is named Teleport, so the project must define
            // that layer.
            floor.layer = LayerMask.NameToLayer("Teleport");
            floor.transform.position = Vector3.down * 0.05f;
            // The box is 0.1 tall around a centre 0.05 below the origin, so it spans y = -0.1 to
            // 0, with its top at the ground, over a 40 by 40 area.
            floor.AddComponent<BoxCollider>().size = new Vector3(40f, 0.1f, 40f);
            // Marks the floor as a valid teleport target.
            floor.AddComponent<TeleportableObject>().CurrentTeleportingTag = TeleportingTag.Valid;
            root.SetActive(true);
            // The field is set only after a complete build, so it never refers to a half-built
            // set.
            screens = root;
        }
    }
}
